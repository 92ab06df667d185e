using UnityEngine;

/* DESCRIPTION
 * Shows a tutorial or dialog text over the game, which waits until OK or ENTER.
 */

public class TutorialManager : MonoBehaviour {

	public GUISkin DQSkin;

	// Texts, by event parameter
	public string[] TutorialText;

	private bool showTutorial;
	private int currentTutorial;
	private GameModeOption resumeGameMode;

	// Scripts
	InGameGUI inGameGUIScript;
	Utils utilsScript;

	// Use this for initialization
	void Start () {
		GameObject inGameGUIObject = GameObject.Find("In-Game GUI");
		if (inGameGUIObject != null) {
			inGameGUIScript = inGameGUIObject.GetComponent<InGameGUI>();
		}

		GameObject gameDataObject = GameObject.Find("GameDataManager");
		if (gameDataObject != null) {
			utilsScript = gameDataObject.GetComponent<Utils>();
		}
	}

	// Update is called once per frame
	void Update () {

		// The game waits while the text shows (combat may start behind it).
		if (showTutorial && (inGameGUIScript.GameMode == GameModeOption.play || inGameGUIScript.GameMode == GameModeOption.playerturn || inGameGUIScript.GameMode == GameModeOption.monsterturn)) {
			resumeGameMode = inGameGUIScript.GameMode;
			inGameGUIScript.SetGameMode(GameModeOption.paused);
		}
	}

	public void ShowTutorial(int tutorialNumber) {
		currentTutorial = tutorialNumber;
		showTutorial = true;

		// Pause game.
		resumeGameMode = inGameGUIScript.GameMode;
		inGameGUIScript.SetGameMode(GameModeOption.paused);
	}

	// Render GUI.
	void OnGUI() {
		if (showTutorial) {
			GUI.skin = DQSkin;

			// Close when the OK button is clicked or ENTER is pressed.
			if (utilsScript.DisplayIntroText(TutorialText[currentTutorial], false)) {
				showTutorial = false;

				// Resume game.
				if (inGameGUIScript.GameMode == GameModeOption.paused) {
					inGameGUIScript.SetGameMode(resumeGameMode);
				}
			}
		}
	}
}
