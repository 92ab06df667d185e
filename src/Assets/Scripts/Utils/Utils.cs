using UnityEngine;

/* DESCRIPTION
 * GUI helpers shared by the menus and the level: screen scales, the intro/note text with its OK button
 * and the loading text. The skin's style names carry the GUI scale ("Main Menu Button 1").
 */

public class Utils : MonoBehaviour {

	// Screen height relative to the 768 pixels the GUI was made for.
	public float ScreenScale() {
		return Screen.height / 768.0f;
	}

	// Discrete scale for the skin's styles: 0.5 on small screens, 1 at 768 high, 2 on double-size screens.
	public float GUIScale() {
		if (Screen.height >= 1536) {
			return 2;
		}
		if (Screen.height >= 768) {
			return 1;
		}
		return 0.5f;
	}

	// Draws the text (a note in its own style) with an OK button.
	// Returns true when OK is clicked or ENTER is pressed.
	public bool DisplayIntroText(string introText, bool note) {
		float guiScale = GUIScale();

		int textWidth = Mathf.RoundToInt(640 * guiScale);
		int textHeight = Mathf.RoundToInt(400 * guiScale);
		int textLeft = Mathf.RoundToInt(0.5f * (Screen.width - textWidth));
		int textTop = Mathf.RoundToInt(0.5f * (Screen.height - textHeight) - 48 * guiScale);

		GUI.Label(new Rect(textLeft, textTop, textWidth, textHeight), introText, (note ? "Note Text " : "Intro Text ") + guiScale);

		int buttonWidth = Mathf.RoundToInt(160 * guiScale);
		int buttonHeight = Mathf.RoundToInt(88 * guiScale);

		bool ok = GUI.Button(new Rect(Mathf.RoundToInt(0.5f * (Screen.width - buttonWidth)), textTop + textHeight + Mathf.RoundToInt(16 * guiScale), buttonWidth, buttonHeight), "OK", "Main Menu Button " + guiScale);

		return ok || Input.GetButtonDown("Submit");
	}

	public void DisplayLoadingText() {
		float guiScale = GUIScale();
		GUI.Label(new Rect(Screen.width - 320 * guiScale, Screen.height - 80 * guiScale, 288 * guiScale, 48 * guiScale), "Loading...", "Clean Label " + guiScale);
	}
}
