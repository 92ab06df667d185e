/*
 * Runs the in-level interface of a turn-based dungeon game and switches between its modes. Update
 * mirrors player and monster stats and recomputes pixel layout, while OnGUI draws the status bar,
 * menu, map, inventory and shop screens and routes button presses and keys into SetGameMode.
 * SetGameMode first undoes the mode being left (black background camera, minimap), then records it
 * in PreviousGameMode and sets up the new one. CheckForMonsters turns combat on or off depending
 * on whether any active "Monster"-tagged object is alive; monster turns walk the Monsters array
 * through ActivateMonster and EndMonsterTurn before control returns to the player. Other scripts
 * report what is in reach through the SetTarget methods, and OnGUI offers actions for those
 * targets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Start fetches ActionGUI, Inventory, BattleCards and MusicManager from this same GameObject, and
/// finds scene objects by name ("Main Camera", "Dwarf", "GameDataManager", "Fade To Black Plane"),
/// so all of them must exist when the scene loads.
/// </summary>
public class InGameGUI : MonoBehaviour {
	public GUISkin DQSkin;
	
	/// <summary>
	/// OnGUI rebuilds these skin style names on every call; some have the current guiScale
	/// appended, so the skin needs one style for each scale value, e.g. "Back Button 2" when
	/// guiScale is 2.
	/// </summary>
	private string mainMenuButtonStyle;
	
	private string menuButtonStyle;
	private string mapButtonStyle;	
	private string inventoryButtonStyle;
	private string backButtonStyle;
	private string cleanLabelStyle;
	private string creditsHeaderStyle;
	private string battleCardStyle;	
	private string battleCardEffectStyle;
	private string itemCounterStyle;

	public bool Music;
	
	// Combat variables
	public bool CombatMode;
	
	// Game mode variables
	public GameModeOption GameMode;
	/// <summary>
	/// Holds the mode that SetGameMode last left; the Back and Resume handlers return to it.
	/// </summary>
	public GameModeOption PreviousGameMode;
	public GameModeOption NewGameMode;
	
	// Monster object
	public GameObject MonsterObject;
	/// <summary>
	/// Cached Monster component of MonsterObject. SetTargetMonster and the play branch of
	/// SetGameMode keep it in step and null it when the target is cleared.
	/// </summary>
	private Monster monsterScript;	
	/// <summary>
	/// Refilled by CheckForMonsters; during a monster turn activeMonster indexes into it.
	/// </summary>
	private GameObject[] Monsters;
	/// <summary>
	/// Index into Monsters of the monster whose turn is running; it is reset to 0 when a monster
	/// turn starts.
	/// </summary>
	private int activeMonster;
	public GameObject ActiveMonsterObject;
	private Monster activeMonsterScript;
	
	public GameObject TreasureChestObject;
	private TreasureChest treasureChestScript;	
	
	public GameObject AltarObject;
	private Altar altarScript;		

	public GameObject SwitchObject;
	private Lever switchScript;	
	
	// Breakable object
	public GameObject BreakableObject;
	private Breakable breakableScript;
	
	// GUI Texture objects
	public GameObject PlayerSelectionCircle;
	public GameObject ActiveMonsterCircle;
	public GameObject TargetSelectionCircle;
	/// <summary>
	/// Set from outside through SetTargetPlayer and cleared when the player's turn ends.
	/// </summary>
	private bool playerSelected;

	// Main Camera reference
	private GameObject mainCamera;

	// GUI Texture file references, drag into GUI script
	public Texture2D TopBarGradientTexture;
	
	public Texture2D PortraitTexture;
	public Texture2D HealthIconTexture;
	public Texture2D ActionIconTexture;
	public Texture2D GoldIconTexture;
	
	public Texture2D BarBGTexture;
	
	public Texture2D HealthbarFillTexture;
	public Texture2D ActionBarFillTexture;
	
	public Texture2D InGameMenuPlayTexture;
	public Texture2D InGameMenuPauseTexture;
	
	public Texture2D EndPlayerTurnTexture;
	public Texture2D MonsterTurnTexture;
	
	public Texture2D BlackBGTexture;
	
	public GameObject FadeToBlackObject;
	/// <summary>
	/// Seconds since the fade-in began; Update turns it into the plane's alpha as 1 minus the
	/// timer.
	/// </summary>
	private float fadeToBlackTimer;
	private bool fadeToBlackActive = true;
	
	public GameObject BlackBGCamera;

	public GameObject MinimapObject;
	
	private float introTime = 20f;
	
	// Battle Cards & Inventory variables
	public Texture2D BattleCardBackground;
	public bool NoteView;
	/// <summary>
	/// Index into the player's inventory lists of the note that is open, used to look up its
	/// parameter while NoteView is true.
	/// </summary>
	private int noteItem;

	// Player object & script references
	private GameObject playerObject;
	private PlayerControls playerScript;
	
	// Player action lists
	public List<PlayerAction> PlayerActions;	
	private int currentPlayerAction;
	
	// Gold object particle system, sound object
	public ParticleEmitter goldParticles;
	public AudioClip[] GoldSounds;	
	
	public ParticleEmitter itemParticle;
	
	public AudioSource[] audioSource;
	// Input variables
	private float lastKeyPressTime;
	
	// GUI layout variables
	private float screenScale;
	private float guiScale;
	
	private Utils utilsScript;
	
	// *** GUI variables ***
	private int portraitWidth;
	private int portraitHeight;
	private int portraitLeft;
	private int portraitTop;

	private int healthIconWidth;
	private int healthIconHeight;
	private int healthIconLeft;
	private int healthIconTop;
	
	private int healthbarBGWidth;
	private int healthbarBGHeight;
	private int healthbarBGLeft;
	private int healthbarBGTop;
	
	private int healthbarFillWidth;
	private int healthbarFillHeight;
	private int healthbarFillLeft;
	private int healthbarFillTop;

	private int actionIconWidth;
	private int actionIconHeight;
	private int actionIconLeft;
	private int actionIconTop;
	
	private int actionWidth;
	private int actionHeight;
	private int actionLeft;
	private int actionTop;
	
	private int actionBarBGWidth;
	private int actionBarBGHeight;
	private int actionBarBGLeft;
	private int actionBarBGTop;
	
	private int actionBarFillWidth;
	private int actionBarFillHeight;
	private int actionBarFillLeft;
	private int actionBarFillTop;
	
	private int goldIconWidth;
	private int goldIconHeight;
	private int goldIconLeft;
	private int goldIconTop;

	private int goldCounterWidth;
	private int goldCounterHeight;
	private int goldCounterLeft;
	private int goldCounterTop;
	
	private int inGameMenuWidth;
	private int inGameMenuHeight;
	private int inGameMenuLeft;
	private int inGameMenuTop;

	private int inGameMenuButtonWidth;
	private int inGameMenuButtonHeight;
	private int inGameMenuButtonLeft;
	private int inGameMenuButtonTop;

	private int combatMenuWidth;
	private int combatMenuHeight;
	private int combatMenuLeft;
	private int combatMenuTop;
	
	private int battleCardWidth;
	private int battleCardHeight;
	private int battleCardLeft;
	private int battleCardTop;	
	private int battleCardCenterLeft;
	private int battleCardCenterTop;

	private int inventoryItemWidth;
	private int inventoryItemHeight;
	private int inventoryItemLeft;
	private int inventoryItemTop;
	private int inventoryItemCenterLeft;
	private int inventoryItemCenterTop;

	private int invCounterWidth;
	private int invCounterHeight;
	// *** End of GUI variables ***
	
	// Character attributes
	public float health;
	/// <summary>
	/// Copied from the player and monster scripts each frame so that OnGUI draws values from a
	/// single snapshot.
	/// </summary>
	private float playerHealthPoints, maxPlayerHealthPoints;
	private float playerActionPoints, maxPlayerActionPoints;
	private float monsterHealthPoints, maxMonsterHealthPoints;
	public float monsterActionPoints, maxMonsterActionPoints;
	
	/// <summary>
	/// Set in the inspector. While true, the fade-in waits and OnGUI shows the dungeon's intro text
	/// until DisplayIntroText reports it is done.
	/// </summary>
	public bool showIntro;
	private float introTimer;
	
	// Action GUI variables
	private Rect actionGUIRect;
	private ActionGUI actionGUIScript;
    private Inventory inventoryScript;
	private BattleCards battleCardScript;
	
	private MusicManager musicManagerScript;
	private GameDataManager gameDataManagerScript;
	private DungeonManager dungeonManagerScript;
	
	public bool SavingDisabled;
	/// <summary>
	/// Seconds spent in this level, counted in every mode and added to the stored total by
	/// SaveSessionData.
	/// </summary>
	private float levelPlaytime;
	private int totalPlayTime;
	
	private int menuLevel;		//	0 - In-game menu, 1 - Restart level confirmation

	public GameObject FloorHighlight;

	
	/// <summary>
	/// Chooses a camera offset from the exact screen width: 2048 and 1024 share one position, and
	/// 960 and 480 share a closer one. Any other width keeps the camera where the scene placed it.
	/// </summary>
	void Awake() {
		mainCamera = GameObject.Find("Main Camera");

		switch (Screen.width) {
			case 2048: {
				mainCamera.transform.localPosition = new Vector3(0.0f, 5.5f, -10.8f);
				break;
			}
			case 1024: {
				mainCamera.transform.localPosition = new Vector3(0.0f, 5.5f, -10.8f);
				break;
			}
			case 960: {
				mainCamera.transform.localPosition = new Vector3(0.0f, 5.1f, -10.0f);
				break;
			}
			case 480: {
				mainCamera.transform.localPosition = new Vector3(0.0f, 5.1f, -10.0f);
				break;
			}
		}
	}
	// Called at the start of the game
	void Start() {
		// With GUILayout off, Unity skips the Layout event for OnGUI, so all controls here use
		// explicit Rects.
		useGUILayout = false;
		
		MinimapObject.SetActiveRecursively(false);

		BlackBGCamera.active = false;

		// Look for the player object
		playerObject = GameObject.Find("Dwarf");
		// Update reads playerScript and playerObject on every frame, so the scene must contain
		// this object.
		if (playerObject) {
			playerScript = playerObject.GetComponent<PlayerControls>();
			maxPlayerHealthPoints = playerScript.MaxHealthPoints;
			maxPlayerActionPoints = playerScript.MaxActionPoints;
		}
		
		// Connect to the game data manager in the scene
		GameObject gameDataManagerObject = GameObject.Find("GameDataManager");
		if (gameDataManagerObject) {
			gameDataManagerScript = gameDataManagerObject.GetComponent<GameDataManager>();
			utilsScript = gameDataManagerObject.GetComponent<Utils>();			
		}
		
		// The intro pauses the game and looks up the dungeon manager whose IntroText OnGUI
		// displays. dungeonManagerScript is only fetched here when showIntro is set, and OnGUI
		// reads it only under the same condition.
		if (showIntro) {
			SetGameMode(GameModeOption.paused);
			
			GameObject dungeonManagerObject = GameObject.Find("Dungeon Manager");
			if (dungeonManagerObject) {
				dungeonManagerScript = dungeonManagerObject.GetComponent<DungeonManager>();
				if (dungeonManagerScript != null) {
					if (dungeonManagerScript.ActiveRoomObject != dungeonManagerScript.StartRoom) {
					}
				}
			}			
		}
		
		
		actionGUIScript = gameObject.GetComponent<ActionGUI>();
        inventoryScript = gameObject.GetComponent<Inventory>();		
		battleCardScript = gameObject.GetComponent<BattleCards>();
		
		musicManagerScript = gameObject.GetComponent<MusicManager>();
		// MusicManager is a sibling component, so it has to be present before this call.
		musicManagerScript.CheckForMusic();
			
		// All three ground markers start hidden; the SetTarget methods and the turn logic show
		// them later.
		PlayerSelectionCircle.active = false;
		TargetSelectionCircle.active = false;
		ActiveMonsterCircle.active = false;
		
		// This assigns GameMode directly, after any SetGameMode(paused) above, so no mode's enter
		// or exit steps run. The intro still blocks play because OnGUI checks showIntro on its
		// own.
		GameMode = GameModeOption.play;
		PreviousGameMode = GameMode;

		fadeToBlackActive = true;
		FadeToBlackObject = GameObject.Find("Fade To Black Plane");
		// The plane starts fully opaque black, and Update fades it out once the intro is done and
		// no level is loading.
		FadeToBlackObject.renderer.material.color = new Vector4(0f, 0f, 0f, 1f);

		// PlayerPrefs.GetInt returns 0 when the key has never been saved, so the first session
		// starts from zero.
		totalPlayTime = PlayerPrefs.GetInt("Total Play Time");
		
		Resources.UnloadUnusedAssets();
	}

	// Called once per frame
	void Update() {
		levelPlaytime += Time.deltaTime;
		
		// Alpha falls linearly over one second: after 0.25 s it is 0.75, and at the 1 s mark the
		// timer stops. The last frame can overshoot slightly below zero (timer 1.02 gives alpha
		// -0.02). OnGUI treats any alpha of 0.01 or less as finished.
		if (fadeToBlackActive == true && showIntro == false && Application.isLoadingLevel != true) {
			fadeToBlackTimer += Time.deltaTime;
			FadeToBlackObject.renderer.material.color = new Vector4(0f, 0f, 0f, 1f - 1f * fadeToBlackTimer);
			if (fadeToBlackTimer >= 1f) {
				fadeToBlackActive = false;
			}
		}
		
		if (showIntro == true) {
			introTimer += Time.deltaTime;
		}
		
		// The player's stats are mirrored every frame so that DrawCharacterGUI can use plain
		// fields.
		playerHealthPoints = playerScript.HealthPoints;
		playerActionPoints = playerScript.ActionPoints;
		
		PlayerSelectionCircle.transform.position = playerObject.transform.position + new Vector3(0f, 0.05f, 0f);
		
		// During the player's turn, the monster stats and the target marker follow the selected
		// MonsterObject.
		if (GameMode == GameModeOption.playerturn && MonsterObject != null) {
			monsterHealthPoints = monsterScript.HealthPoints;
			monsterActionPoints = monsterScript.ActionPoints;
			
			TargetSelectionCircle.transform.position = MonsterObject.transform.position + new Vector3(0f, 0.05f, 0f);
		}
		
		// During a monster turn, the stats and the active marker follow whichever monster
		// ActivateMonster picked, and the marker is switched on the first time it is needed.
		if (GameMode == GameModeOption.monsterturn && ActiveMonsterObject != null) {
			monsterHealthPoints = activeMonsterScript.HealthPoints;
			monsterActionPoints = activeMonsterScript.ActionPoints;
			
			ActiveMonsterCircle.transform.position = ActiveMonsterObject.transform.position + new Vector3(0f, 0.05f, 0f);
			if (!ActiveMonsterCircle.active) {
				ActiveMonsterCircle.active = true;
			}
		}

		// Layout is rebuilt each frame so it follows resolution changes. With guiScale 1 on a
		// 1024-wide screen, the menu button is 80x80 with its left edge at 1024 - 80 - 32 = 912.
		inGameMenuWidth = Mathf.RoundToInt(320.0f * guiScale);
		inGameMenuHeight = Mathf.RoundToInt(86.0f * guiScale);
		inGameMenuLeft = Mathf.RoundToInt(0.5f * Screen.width - 0.5f * inGameMenuWidth);
		inGameMenuTop = Mathf.RoundToInt(0.5f * Screen.height);
		
		inGameMenuButtonWidth = Mathf.RoundToInt(guiScale * 80);
		inGameMenuButtonHeight = Mathf.RoundToInt(guiScale * 80);
		inGameMenuButtonLeft = Mathf.RoundToInt(Screen.width - inGameMenuButtonWidth - 32.0f * guiScale);
		inGameMenuButtonTop = Mathf.RoundToInt(26.0f * guiScale);

		combatMenuWidth = Mathf.RoundToInt(guiScale * 64);
		combatMenuHeight = Mathf.RoundToInt(guiScale * 64);
		combatMenuLeft = Mathf.RoundToInt(Screen.width - combatMenuWidth * 2 * screenScale);
		combatMenuTop = Mathf.RoundToInt(Screen.height - combatMenuHeight * 2 * screenScale);
		
		// Icons are drawn at half their texture size times guiScale; for example, a 64-pixel
		// texture at guiScale 2 is drawn at 64 pixels.
		healthIconWidth = Mathf.RoundToInt(0.5f * HealthIconTexture.width * guiScale);
		healthIconHeight = Mathf.RoundToInt(0.5f * HealthIconTexture.height * guiScale);
		healthIconLeft = Mathf.RoundToInt(45.0f * guiScale);
		healthIconTop = Mathf.RoundToInt(39.0f * guiScale);

		healthbarBGWidth = Mathf.RoundToInt(0.5f * BarBGTexture.width * guiScale);
		healthbarBGHeight = Mathf.RoundToInt(0.5f * BarBGTexture.height * guiScale);
		// The health bar background sits 20 scaled pixels to the right of the health icon. The
		// fill is inset 12 by 7.5 scaled pixels inside the background.
		healthbarBGLeft = Mathf.RoundToInt(healthIconLeft + healthIconWidth + 20.0f * guiScale);
		healthbarBGTop = Mathf.RoundToInt(healthIconTop + 2.0f * guiScale);
		
		healthbarFillHeight = Mathf.RoundToInt(0.5f * HealthbarFillTexture.height * guiScale);
		healthbarFillLeft = Mathf.RoundToInt(healthbarBGLeft + 12.0f * guiScale);
		healthbarFillTop = Mathf.RoundToInt(healthbarBGTop + 7.5f * guiScale);

		// The gold icon and then the gold counter follow the health bar background from left to
		// right, with fixed scaled gaps between them.
		goldIconLeft = Mathf.RoundToInt(healthbarBGLeft + healthbarBGWidth + 36.0f * guiScale);
		goldIconTop = Mathf.RoundToInt(44.0f * guiScale);
		goldIconWidth = Mathf.RoundToInt(0.5f * GoldIconTexture.width * guiScale);
		goldIconHeight = Mathf.RoundToInt(0.5f * GoldIconTexture.height * guiScale);

		goldCounterLeft = Mathf.RoundToInt(goldIconLeft + goldIconWidth + 19.0f * guiScale);
		goldCounterTop = Mathf.RoundToInt(20f * guiScale);
		goldCounterWidth = Mathf.RoundToInt(128f * guiScale);
		goldCounterHeight = Mathf.RoundToInt(48f * guiScale);
		
		

		switch (GameMode) {
			case GameModeOption.play: {
				break;
			}
			
			
			
			case GameModeOption.playerturn: {
				break;			
			}

			case GameModeOption.monsterturn: {

				break;			
			}
		}
	}

	/// <summary>
	/// Works in two passes. First the mode being left undoes its extras, then PreviousGameMode and
	/// GameMode are updated, and finally the new mode sets up its own extras. Entering a menu mode
	/// and leaving it therefore toggle the same objects in matching pairs.
	/// </summary>
	public void SetGameMode(GameModeOption newGameMode) {

		// Every overlay mode (menu, map, inventory, shop) hides the black background camera on
		// exit; the map also hides the minimap.
		switch (GameMode) {
			case GameModeOption.playerturn: {
				break;
			}
			
			case GameModeOption.ingamemenu: {
				if (BlackBGCamera != null) {
					BlackBGCamera.active = false;
				}
				break;
			}
			
			case GameModeOption.map: {
				MinimapObject.SetActiveRecursively(false);
				BlackBGCamera.active = false;
				break;
			}

			case GameModeOption.inventory: {
				BlackBGCamera.active = false;
				break;
			}
			
			case GameModeOption.shop: {
				BlackBGCamera.active = false;
				break;
			}
		}
		
		PreviousGameMode = GameMode;
		GameMode = newGameMode;
		
		switch (GameMode) {
			case GameModeOption.play: {
				// A destroyed monster compares equal to null in Unity. Returning to play then
				// drops the stale script reference and hides both monster markers.
				if (MonsterObject == null) {
					monsterScript = null;
					if (TargetSelectionCircle != null) {
						TargetSelectionCircle.active = false;
					}
					if (ActiveMonsterCircle != null) {
						ActiveMonsterCircle.active = false;
					}
				}
				break;
			}
			
			
			
			case GameModeOption.playerturn: {
				// Turn setup only runs when the turn is entered from gameplay. Coming back from
				// the pause, menu, map or inventory screens just resumes the turn, so BeginTurn is
				// not called twice. CheckForMonsters can call SetGameMode again through
				// SetCombatMode, so GameMode may already differ when it returns.
				if (PreviousGameMode != GameModeOption.paused && PreviousGameMode != GameModeOption.ingamemenu && PreviousGameMode != GameModeOption.map && PreviousGameMode != GameModeOption.inventory) {
					CheckForMonsters();
					
					if (MonsterObject != null) {
						TargetSelectionCircle.transform.position = MonsterObject.transform.position + new Vector3(0f, 0.05f, 0f);
						TargetSelectionCircle.transform.localScale = new Vector3(1f, 1f, 1f);
						
						TargetSelectionCircle.active = true;
					}

					ActiveMonsterCircle.active = false;
					playerScript.BeginTurn();
				}
				break;
			}
	
			
			
			case GameModeOption.monsterturn: {
				if (PreviousGameMode != GameModeOption.paused && PreviousGameMode != GameModeOption.ingamemenu && PreviousGameMode != GameModeOption.map && PreviousGameMode != GameModeOption.inventory) {
					CheckForMonsters();
	
					// The monster turn starts at index 0. ActivateMonster moves past dead entries
					// and hands control back to the player if none are left.
					if (Monsters.Length > 0) {
						TargetSelectionCircle.active = false;
						PlayerSelectionCircle.active = false;
						activeMonster = 0;
						ActivateMonster();
					}
				}
				
				break;			
			}
			
			// The overlay modes show the black background camera behind their screens.
			case GameModeOption.ingamemenu: {
				BlackBGCamera.active = true;
				break;
			}
			
			case GameModeOption.map: {
				MinimapObject.SetActiveRecursively(true);
				BlackBGCamera.active = true;
				break;
			}

			case GameModeOption.inventory: {
				BlackBGCamera.active = true;
				break;
			}
			
			case GameModeOption.shop: {
				BlackBGCamera.active = true;
				break;
			}
		}
	}
	
	/// <summary>
	/// Each call moves every "Arrow"-tagged object 10 units up or down along its own up axis.
	/// CheckForMonsters only calls this on a real change of combat state, which keeps the ups and
	/// downs paired. Entering combat starts with the player's turn.
	/// </summary>
	void SetCombatMode(bool newCombatMode) {
		CombatMode = newCombatMode;	
		
		if (CombatMode) {
			SetGameMode(GameModeOption.playerturn);
			playerScript.BeginCombatMode();

			GameObject[] arrowArray = GameObject.FindGameObjectsWithTag("Arrow");
			foreach (GameObject arrowObject in arrowArray) {
				arrowObject.transform.Translate(new Vector3(0f, 10f, 0f));
			}
		}	
		else {
			SetGameMode(GameModeOption.play);
			playerScript.EndCombatMode();
			
			if (MonsterObject == null) {
				if (TargetSelectionCircle != null) {
					TargetSelectionCircle.active = false;
				}
			}

			GameObject[] arrowArray = GameObject.FindGameObjectsWithTag("Arrow");
			foreach (GameObject arrowObject in arrowArray) {
				arrowObject.transform.Translate(new Vector3(0f, -10f, 0f));
			}
		}
	}
	
	/// <summary>
	/// Returns the screen rect where action icons would appear for the current target, or a zero
	/// rect if nothing is in reach. Later checks overwrite earlier ones, so the order of precedence
	/// is breakable, then chest, then dead monster, then the monster being fought, then the player.
	/// Reach is 1.05 world units.
	/// </summary>
	public Rect ActioGUIRect() {
		int iconCount = PlayerActions.Count;
		
		actionGUIRect = new Rect(0, 0, 0, 0);
		
		if (playerSelected) {
			actionGUIRect = calculateRect(playerObject, 1.2f, iconCount);
		}
		
		if (GameMode == GameModeOption.playerturn && playerScript.State == PlayerState.combatstance && MonsterObject != null) {
			float distance = Vector3.Distance(playerObject.transform.position, MonsterObject.transform.position);
			
			if (distance < 1.05f) {
				actionGUIRect = calculateRect(MonsterObject, monsterScript.BarHeightOffset, iconCount);
			}
		}

		if (GameMode == GameModeOption.play && MonsterObject != null && monsterScript.State == MonsterState.dead) {
			float distance = Vector3.Distance(playerObject.transform.position, MonsterObject.transform.position);
			
			if (distance < 1.05f) {
				actionGUIRect = calculateRect(MonsterObject, 1.0f, iconCount);
			}
		}
		
		if (TreasureChestObject != null) {
			float distanceTreasure = Vector3.Distance(playerObject.transform.position, TreasureChestObject.transform.position);
			
			if (distanceTreasure < 1.05f) {
				actionGUIRect = calculateRect(TreasureChestObject, 1.2f, iconCount);
			}
		
		}
		
		if (BreakableObject != null) {
			float distanceBreakable = Vector3.Distance(playerObject.transform.position, BreakableObject.transform.position);
			
			if (distanceBreakable < 1.05f) {
				actionGUIRect = calculateRect(BreakableObject, 1.2f, iconCount);
			}
		}

		return actionGUIRect;
	}
	
	/// <summary>
	/// WorldToScreenPoint measures y from the bottom of the screen and GUI from the top, hence the
	/// subtraction from Screen.height. Example: point (500, 300), Screen.height 768, two icons,
	/// screenScale 1 gives Rect(436, 404, 128, 64), centred over the object and one icon row above
	/// it.
	/// </summary>
	Rect calculateRect(GameObject parentObject, float hOffset, int maxIcons) {
		Vector3 parentScreenPoint = Camera.main.WorldToScreenPoint(parentObject.transform.position + new Vector3(0, hOffset, 0));
	
		return new Rect (
		parentScreenPoint.x - 32 * maxIcons * screenScale, 
		Screen.height - parentScreenPoint.y - 64 * screenScale, 
		64 * maxIcons * screenScale,
		64 * screenScale);
	}
	
	// Called for rendering and handling GUI events
	void OnGUI() {
		// The skin must be set before each pass because GUI.skin does not carry over between OnGUI
		// calls.
		GUI.skin = DQSkin;
		
		screenScale = utilsScript.ScreenScale();
		guiScale = utilsScript.GUIScale();
			
		menuButtonStyle = "Menu Button";		
		mapButtonStyle = "Map Button";		
		inventoryButtonStyle = "Inventory Button";		
		// Appending the float gives names such as "Back Button 1.5"; the skin has to contain
		// exactly these strings.
		backButtonStyle = "Back Button " + guiScale;
		cleanLabelStyle = "Clean Label " + guiScale;
		
		mainMenuButtonStyle = "Main Menu Button " + guiScale;
		creditsHeaderStyle = "Credits Header " + guiScale;

		battleCardStyle = "Battle Card " + guiScale;
		battleCardEffectStyle = "Battle Card Effect " + guiScale;
		itemCounterStyle = "Item Counter " + guiScale;
		
		// A zero-size inset at the screen centre; the camera's own enabled state decides whether
		// the black background shows.
		BlackBGCamera.camera.guiTexture.pixelInset = new Rect (0.5f * Screen.width, 0.5f * Screen.height, 0f, 0f);
		
		GUI.DrawTexture(new Rect(0f, -32f * screenScale, Screen.width, 150f * screenScale), TopBarGradientTexture);
	
		// While the fade is still running, only loading or intro text is drawn and the HUD and
		// input stay hidden. When DisplayIntroText reports it is finished, showIntro is cleared
		// and play starts, which lets Update begin the fade.
		if (fadeToBlackActive || FadeToBlackObject.renderer.material.color.a > 0.01f) {
		
			if (Application.isLoadingLevel) {
				utilsScript.DisplayLoadingText();
			}
			if (showIntro && dungeonManagerScript.IntroText != string.Empty) {
				if (utilsScript.DisplayIntroText(dungeonManagerScript.IntroText, false)) {
					showIntro = false;
					SetGameMode(GameModeOption.play);
				}
			}
			
		}
		else {
		
			DrawCharacterGUI(playerHealthPoints, maxPlayerHealthPoints);
				
			// These are the gameplay modes: HUD buttons, hotkeys and context actions. The else
			// branch draws the full-screen menu, map and inventory screens instead.
			if (GameMode != GameModeOption.ingamemenu && GameMode != GameModeOption.map && GameMode != GameModeOption.inventory && GameMode != GameModeOption.shop && showIntro != true) {
				// Because && binds tighter than ||, a click always counts, and the key only counts
				// if it has not already been handled this frame.
				if (GUI.Button(new Rect(inGameMenuButtonLeft, inGameMenuButtonTop, inGameMenuButtonWidth, inGameMenuButtonHeight), string.Empty, menuButtonStyle) || Input.GetButtonDown("Menu / Close") && lastKeyPressTime != Time.time) {
					lastKeyPressTime = Time.time;
					audioSource[0].Play();

					PreviousGameMode = GameMode;
					SetGameMode(GameModeOption.ingamemenu);
				}

				// The map button sits one button width plus 16 scaled pixels to the left of the
				// menu button, and the inventory button sits two such steps to the left.
				if (GUI.Button(new Rect(inGameMenuButtonLeft - inGameMenuButtonWidth - 16f * guiScale, inGameMenuButtonTop, inGameMenuButtonWidth, inGameMenuButtonHeight), string.Empty, mapButtonStyle) || Input.GetButtonDown("Map") && lastKeyPressTime != Time.time) {
					lastKeyPressTime = Time.time;
					audioSource[0].Play();
					
					PreviousGameMode = GameMode;
					SetGameMode(GameModeOption.map);
				}

				if (GUI.Button(new Rect(inGameMenuButtonLeft - 2f * (inGameMenuButtonWidth + 16f * guiScale), inGameMenuButtonTop, inGameMenuButtonWidth, inGameMenuButtonHeight), string.Empty, inventoryButtonStyle) || Input.GetButtonDown("Inventory") && lastKeyPressTime != Time.time) {
					lastKeyPressTime = Time.time;
					audioSource[0].Play();
					
					PreviousGameMode = GameMode;
					SetGameMode(GameModeOption.inventory);
				}


				if (playerSelected) {
					PlayerActions.Clear();
					if (playerScript.State == PlayerState.combatstance || playerScript.State == PlayerState.idle) {
					
						if (PlayerActions.Count > 0) {
						}
					}
				}
				
				
				// The combat action list is rebuilt on every OnGUI pass. An attack is offered only
				// to an adjacent, living target when the player has at least AttackCost points,
				// and the loadout decides between a single and a dual attack.
				if (GameMode == GameModeOption.playerturn && playerScript.State == PlayerState.combatstance && MonsterObject != null && monsterScript.State != MonsterState.dead) {
					PlayerActions.Clear();
					currentPlayerAction = -1;
					
					float distance = Vector3.Distance(playerObject.transform.position, MonsterObject.transform.position);
					
					if (distance < 1.05f) {
						if (playerScript.LoadOut == PlayerLoadOut.axeshield || playerScript.LoadOut == PlayerLoadOut.fists) {
							if (playerActionPoints >= playerScript.AttackCost) {
								PlayerActions.Add(PlayerAction.attack);
							}
						}
						if (playerScript.LoadOut == PlayerLoadOut.dualaxe) {
							if (playerActionPoints >= playerScript.AttackCost) {
								PlayerActions.Add(PlayerAction.dualattack);
							}
						}
					}
					else {
						if (playerActionPoints >= playerScript.RangedAttackCost) {
						}
					}
													
					if (PlayerActions.Count > 0) {
						actionGUIScript.DrawActionGUI(MonsterObject, monsterScript.BarHeightOffset, PlayerActions.Count, PlayerActions);
					}
				}
				
				
				// A dead monster within reach offers one pickup action for each entry in its
				// inventory list, drawn just above the corpse.
				if (GameMode == GameModeOption.play && MonsterObject != null && monsterScript.State == MonsterState.dead) {
					PlayerActions.Clear();
					currentPlayerAction = -1;
					
					float distance = Vector3.Distance(playerObject.transform.position, MonsterObject.transform.position);
					
					if (distance < 1.05f) {
						foreach (InventoryItem item in monsterScript.InventoryList) {
							PlayerActions.Add(PlayerAction.pickupitem);
						}
					}

					if (PlayerActions.Count > 0) {
						actionGUIScript.DrawActionGUI(MonsterObject, 1.0f, PlayerActions.Count, PlayerActions);
					}
				}
				
				
				
				// Treasure chest opening
				// Check if player is somewhere close or within the opening radius to open the chest
				if (TreasureChestObject != null) {
					PlayerActions.Clear();
					currentPlayerAction = -1;
					
					float distance = Vector3.Distance(playerObject.transform.position, TreasureChestObject.transform.position);
					
					// Large chests have a 1.55 reach instead of 1.05. Only closed chests offer
					// actions, and Nothing entries do not add a pickup.
					if (distance < (treasureChestScript.LargeObject ? 1.55f : 1.05f) && treasureChestScript.State == TreasureChestState.closed) {
						
						foreach (InventoryItem item in treasureChestScript.InventoryList) {
							if (item != InventoryItem.Nothing) {
								PlayerActions.Add(PlayerAction.pickupitem);
							}
						}
					}
					
					if (PlayerActions.Count > 0) {
						actionGUIScript.DrawActionGUI(TreasureChestObject, 1.2f, PlayerActions.Count, PlayerActions);
					}
				}
				
			 	
				// Breakable object interaction
				// Check if player is close enough to break the object
				if (BreakableObject != null) {
					PlayerActions.Clear();
					currentPlayerAction = -1;
					
					float distance = Vector3.Distance(playerObject.transform.position, BreakableObject.transform.position);
					
					if (distance < 1.05f) {
						
						PlayerActions.Add(PlayerAction.breakobject);

					}
					
					if (PlayerActions.Count > 0) {
						actionGUIScript.DrawActionGUI(BreakableObject, 1.2f, PlayerActions.Count, PlayerActions);
					}
				}
			}
			else {
				if (GameMode == GameModeOption.ingamemenu) {
					if (menuLevel == 0) {
						// Stacks three buttons 1.1 heights apart, centred vertically. For example,
						// with height 86 on a 768-pixel screen the top is 384 - 1.65 × 86 ≈ 242.
						inGameMenuTop = Mathf.RoundToInt(Screen.height * 0.5f - 1.1f * (1.5f * inGameMenuHeight));
						
						if (GUI.Button(new Rect(inGameMenuLeft, inGameMenuTop, inGameMenuWidth, inGameMenuHeight), "Main Menu", mainMenuButtonStyle)) {
							audioSource[0].Play();
							
							// Game and session data are saved only outside combat before returning
							// to the main menu.
							if (!CombatMode && gameDataManagerScript != null) {
								gameDataManagerScript.SaveGameData();
								SaveSessionData();
							}
							
							// The "MusicSource" object is removed before the main menu loads.
							GameObject musicObject = GameObject.Find("MusicSource");
							if (musicObject != null) {
								Destroy(musicObject);
							}
							Application.LoadLevel("MainMenu");
						}
						
						if (GUI.Button(new Rect(inGameMenuLeft, inGameMenuTop + 1.1f * inGameMenuHeight, inGameMenuWidth, inGameMenuHeight), "Restart Level", mainMenuButtonStyle)) {
							audioSource[0].Play();
							// menuLevel 1 replaces the three buttons with a Confirm/Back pair on
							// the next pass.
							menuLevel = 1;			
						}

						if (GUI.Button(new Rect(inGameMenuLeft, inGameMenuTop + 2.2f * inGameMenuHeight, inGameMenuWidth, inGameMenuHeight), "Resume", mainMenuButtonStyle) || Input.GetButtonDown("Menu / Close") && lastKeyPressTime != Time.time) {
							lastKeyPressTime = Time.time;
							audioSource[0].Play();
							
							SetGameMode(PreviousGameMode);
						}
					}
					
					if (menuLevel == 1) {
						if (Application.isLoadingLevel) {
							utilsScript.DisplayLoadingText();
						}
						else {
							inGameMenuTop = Mathf.RoundToInt(Screen.height * 0.5f - 1.1f * (1f * inGameMenuHeight));
							
							if (GUI.Button(new Rect(inGameMenuLeft, inGameMenuTop, inGameMenuWidth, inGameMenuHeight), "Confirm", mainMenuButtonStyle)) {
								audioSource[0].Play();
								
								GameObject dungeonManagerObject = GameObject.Find("Dungeon Manager");
								if (dungeonManagerObject) {
									dungeonManagerScript = dungeonManagerObject.GetComponent<DungeonManager>();
									if (dungeonManagerScript != null) {
										// Stored dungeon data is cleared first, and then the build
										// index held in dungeonManagerScript.Level is reloaded.
										dungeonManagerScript.ClearDungeonData();
										
										int level = dungeonManagerScript.Level;
										// For levels 5 and 9, the music object survives the reload
										// only while its track number is at or below a threshold
										// (0 or 1) and its volume is at least 0.5; otherwise it is
										// destroyed.
										if (level == 5) {
											GameObject musicObject = GameObject.Find("MusicSource");
											if (musicObject != null) {
												if (musicObject.GetComponent<MusicSource>().currentTrackNumber > 0 || musicObject.GetComponent<AudioSource>().volume < .5f) {
													Destroy(musicObject);
												}
											}
										}
						
										if (level == 9) {
											GameObject musicObject = GameObject.Find("MusicSource");
											if (musicObject != null) {
												if (musicObject.GetComponent<MusicSource>().currentTrackNumber > 1 || musicObject.GetComponent<AudioSource>().volume < .5f) {
													Destroy(musicObject);
												}
											}
										}
										
										Application.LoadLevel (level);
									}
								}
							}
							
							if (GUI.Button(new Rect(inGameMenuLeft, inGameMenuTop + 1.1f * inGameMenuHeight, inGameMenuWidth, inGameMenuHeight), "Back", mainMenuButtonStyle)) {
								audioSource[0].Play();
								menuLevel = 0;
							}
						}
					}
				}

				if (GameMode == GameModeOption.map) {
					// The map closes on the Back button, the Map key or the Menu / Close key, and
					// returns to the mode it was opened from.
					if (GUI.Button(new Rect(inGameMenuButtonLeft, inGameMenuButtonTop, inGameMenuButtonWidth, inGameMenuButtonHeight), "Back", backButtonStyle) || (Input.GetButtonDown("Map") && lastKeyPressTime != Time.time || Input.GetButtonDown("Menu / Close") && lastKeyPressTime != Time.time)) {
						lastKeyPressTime = Time.time;
						audioSource[0].Play();

						SetGameMode(PreviousGameMode);
					}
				}	
				
				
				if (GameMode == GameModeOption.inventory) {
					if (GUI.Button(new Rect(inGameMenuButtonLeft, inGameMenuButtonTop, inGameMenuButtonWidth, inGameMenuButtonHeight), "Back", backButtonStyle) || (Input.GetButtonDown("Inventory") && lastKeyPressTime != Time.time || Input.GetButtonDown("Menu / Close") && lastKeyPressTime != Time.time)) {
						lastKeyPressTime = Time.time;
						audioSource[0].Play();
						
						// Leaving the inventory also leaves note view, so it reopens on the card
						// and item grid.
						NoteView = false;
						
						SetGameMode(PreviousGameMode);
					}
				
					if (NoteView == false) {
						// Cards are 128x192 scaled pixels. The row is centred on the screen with
						// each slot 1.1 card widths wide.
						battleCardWidth = Mathf.RoundToInt(128 * guiScale);
						battleCardHeight = Mathf.RoundToInt(192 * guiScale);
						
						int battleCardMenuWidth = Mathf.RoundToInt(playerScript.BattleCardList.Count * battleCardWidth * 1.1f + 0.25f * battleCardWidth);
						int battleCardMenuHeight = Mathf.RoundToInt(battleCardHeight * 1.4f);
						
						int battleCardMenuLeft = Mathf.RoundToInt(0.5f * Screen.width - 0.5f * battleCardMenuWidth);
						int battleCardMenuTop = Mathf.RoundToInt(0.5f * Screen.height + 0.25f * battleCardMenuHeight);
						
						battleCardTop = battleCardMenuTop + Mathf.RoundToInt(0.5f * battleCardMenuHeight - 0.5f * battleCardHeight);
						
						GUI.Label(new Rect(0.25f * Screen.width, battleCardTop - 64 * guiScale, 0.5f * Screen.width, 48 * guiScale), "Battle Cards", creditsHeaderStyle);
						
						if (playerScript.BattleCardList.Count > 0) {
							for (int i = 0; i < playerScript.BattleCardList.Count; i++) {
								// Cards with a count of 0 are not drawn, but their slot keeps its
								// place in the row, which leaves a gap.
								if (playerScript.BattleCardListCounter[i] > 0) {
									string battleCardListCounterString = string.Empty + playerScript.BattleCardListCounter[i];
									
									// Left edge of slot i is width/2 + (i - n/2) × 1.1 × cardWidth
									// + 0.05 × cardWidth. For n = 3, cardWidth 128 and a 1024
									// screen, slot 0 starts at about 307.
									battleCardLeft = Mathf.RoundToInt(0.5f * Screen.width + (-0.5f * playerScript.BattleCardList.Count + i) * (1.1f * battleCardWidth) + 0.05f * battleCardWidth);
									
									battleCardCenterLeft = battleCardLeft + Mathf.RoundToInt(0.5f * battleCardWidth);
									battleCardCenterTop = battleCardTop + Mathf.RoundToInt(0.5f * battleCardHeight);
	
									// GUI.Button returns true only on the click event, so the
									// icon, effect text and counter are drawn in the else branch
									// on the other events. Enum values are cast to int to index
									// the BattleCards arrays, so their order has to match.
									if (GUI.Button(new Rect(battleCardLeft, battleCardTop, battleCardWidth, battleCardHeight), battleCardScript.CardName[(int) playerScript.BattleCardList[i]], battleCardStyle)) {
										if (playerScript.BattleCardListCounter[i] > 0) {
											switch(playerScript.BattleCardList[i]) {
												case BattleCard.restoration: {
													playerScript.ActivateRevival();
													break;
												}
												case BattleCard.focus: {
													playerScript.ActivateFocus();
													break;
												}
												case BattleCard.warcry: {
													playerScript.ActivateWarcry();
													break;
												}
												case BattleCard.stoneskin: {
													playerScript.ActivateStoneskin();
													break;
												}
												case BattleCard.deflect: {
													playerScript.ActivateDeflect();
													break;
												}
											}
										}
									}
									else {
										// A count badge appears in the top-right corner only when
										// more than one copy is held.
										if (playerScript.BattleCardListCounter[i] > 1) {
											GUI.Label(new Rect(battleCardLeft + battleCardWidth - invCounterWidth, battleCardTop, invCounterWidth, invCounterHeight), battleCardListCounterString, itemCounterStyle);
										}
										GUI.DrawTexture(new Rect(battleCardCenterLeft - Mathf.RoundToInt(0.25f * battleCardWidth), battleCardCenterTop - Mathf.RoundToInt(0.25f * battleCardWidth), Mathf.RoundToInt(0.5f * battleCardWidth), Mathf.RoundToInt(0.5f * battleCardWidth)), battleCardScript.CardTexture[(int) playerScript.BattleCardList[i]]);
										GUI.Label(new Rect(battleCardLeft, battleCardTop + Mathf.RoundToInt(0.8f * battleCardHeight), battleCardWidth, Mathf.RoundToInt (0.25f * battleCardHeight)), battleCardScript.CardEffect[(int) playerScript.BattleCardList[i]], battleCardEffectStyle);
									}
								}
							}
						}

						inventoryItemWidth = Mathf.RoundToInt(128 * guiScale);
						inventoryItemHeight = Mathf.RoundToInt(192 * guiScale);
						invCounterWidth = Mathf.RoundToInt(26 * guiScale);
						invCounterHeight = Mathf.RoundToInt(26 * guiScale);
						
						int inventoryMenuWidth = Mathf.RoundToInt(playerScript.InventoryList.Count * inventoryItemWidth * 1.1f + 0.25f * inventoryItemWidth);
						int inventoryMenuHeight = Mathf.RoundToInt(inventoryItemHeight * 0.85f);
						
						int inventoryMenuLeft = Mathf.RoundToInt(0.5f * Screen.width - 0.5f * inventoryMenuWidth);
						int inventoryMenuTop = Mathf.RoundToInt(0.5f * Screen.height - 0.95f * inventoryMenuHeight);
						
						inventoryItemTop = inventoryMenuTop + Mathf.RoundToInt(0.5f * inventoryMenuHeight - 0.5f * inventoryItemHeight);
						
						GUI.Label(new Rect(0.25f * Screen.width, inventoryItemTop - 64 * guiScale, 0.5f * Screen.width, 48 * guiScale), "Inventory", creditsHeaderStyle);
						
						if (playerScript.InventoryList.Count > 0) {
							GUI.color = new Vector4(1f, 1f, 1f, 1f);			
							for (int i = 0; i < playerScript.InventoryList.Count; i++) {
								// Unlike cards, an item with a counter of 0 is still shown; only
								// -1 hides it.
								if (playerScript.InventoryListCounter[i] > -1) {
									string inventoryListCounterString = string.Empty + playerScript.InventoryListCounter[i];
									
									inventoryItemLeft = Mathf.RoundToInt(0.5f * Screen.width + (-0.5f * playerScript.InventoryList.Count + i) * (1.1f * inventoryItemWidth) + 0.05f * inventoryItemWidth);
								
									inventoryItemCenterLeft = inventoryItemLeft + Mathf.RoundToInt(0.5f * inventoryItemWidth);
									inventoryItemCenterTop = inventoryItemTop + Mathf.RoundToInt(0.5f * inventoryItemHeight);
	
									// A click uses the item: a potion is drunk, the axe or shield
									// switches the loadout, and a note records its index and
									// switches to note view.
									if (GUI.Button(new Rect(inventoryItemLeft, inventoryItemTop, inventoryItemWidth, inventoryItemHeight), inventoryScript.ItemName[(int) playerScript.InventoryList[i]], battleCardStyle)) {
										switch(playerScript.InventoryList[i]) {
											case InventoryItem.healingpotion: {
												playerScript.DrinkPotion();
												break;
											}
											case InventoryItem.axe: {
												playerScript.SwitchToDualAxe();
												break;
											}
											case InventoryItem.shield: {
												playerScript.SwitchToAxeShield();
												break;
											}
											case InventoryItem.note: {
												noteItem = i;
												NoteView = true;
												break;
											}
											
										}
									}
									else {
										if (playerScript.InventoryListCounter[i] > 1) {
											GUI.Label(new Rect(inventoryItemLeft + inventoryItemWidth - invCounterWidth, inventoryItemTop, invCounterWidth, invCounterHeight), inventoryListCounterString, itemCounterStyle);
										}
										GUI.DrawTexture(new Rect(inventoryItemCenterLeft - Mathf.RoundToInt(0.25f * inventoryItemWidth), inventoryItemCenterTop - Mathf.RoundToInt(0.25f * inventoryItemWidth), Mathf.RoundToInt(0.5f * inventoryItemWidth), Mathf.RoundToInt(0.5f * inventoryItemWidth)), inventoryScript.IconTexture[(int) playerScript.InventoryList[i]]);
										GUI.Label(new Rect(inventoryItemLeft, inventoryItemTop + Mathf.RoundToInt(0.8f * inventoryItemHeight), inventoryItemWidth, Mathf.RoundToInt (0.25f * inventoryItemHeight)), inventoryScript.ItemEffect[(int) playerScript.InventoryList[i]], battleCardEffectStyle);
									}
								}
							}
						}
					}
					else {
						// The note's stored parameter selects which text to show. It closes when
						// DisplayIntroText reports completion or when Menu / Close is pressed.
						string noteText = inventoryScript.Note[playerScript.InventoryListParameter[noteItem]];
						if (utilsScript.DisplayIntroText(noteText, true) || Input.GetButtonDown("Menu / Close") && lastKeyPressTime != Time.time) {
							lastKeyPressTime = Time.time;
							NoteView = false;
						}

					}
				}
			}
			
			// Closing the shop clears the altar target, which also hides the ground marker, and
			// then returns to the previous mode.
			if (GameMode == GameModeOption.shop) {
				if (GUI.Button(new Rect(inGameMenuButtonLeft, inGameMenuButtonTop, inGameMenuButtonWidth, inGameMenuButtonHeight), "Back", backButtonStyle) || Input.GetButtonDown("Menu / Close") && lastKeyPressTime != Time.time) {
					lastKeyPressTime = Time.time;
					SetTargetAltar(null);
					
					SetGameMode(PreviousGameMode);
				}
				
				battleCardWidth = Mathf.RoundToInt(128 * guiScale);
				battleCardHeight = Mathf.RoundToInt(192 * guiScale);
				
				// The shop always shows all five cards. Because its menu height is 0, the cards
				// are centred vertically, e.g. top = 384 - 96 = 288 on a 768 screen with 192-pixel
				// cards.
				int battleCardMenuWidth = Mathf.RoundToInt(5 * battleCardWidth * 1.1f + 0.25f * battleCardWidth);
				int battleCardMenuHeight = 0;
				
				int battleCardMenuLeft = Mathf.RoundToInt(0.5f * Screen.width - 0.5f * battleCardMenuWidth);
				int battleCardMenuTop = Mathf.RoundToInt(0.5f * Screen.height + 0.25f * battleCardMenuHeight);
				
				battleCardTop = battleCardMenuTop + Mathf.RoundToInt(0.5f * battleCardMenuHeight - 0.5f * battleCardHeight);
				
				GUI.Label(new Rect(0.25f * Screen.width, battleCardTop - 64 * guiScale, 0.5f * Screen.width, 48 * guiScale), "Choose Your Blessing", creditsHeaderStyle);
				for (int i = 0; i < 5; i++) {
					battleCardLeft = Mathf.RoundToInt(0.5f * Screen.width + (-2.5f + i) * (1.1f * battleCardWidth) + 0.05f * battleCardWidth);
									
					battleCardCenterLeft = battleCardLeft + Mathf.RoundToInt(0.5f * battleCardWidth);
					battleCardCenterTop = battleCardTop + Mathf.RoundToInt(0.5f * battleCardHeight);
					
					if (GUI.Button(new Rect(battleCardLeft, battleCardTop, battleCardWidth, battleCardHeight), battleCardScript.CardName[i], battleCardStyle)) {
						// The loop index is cast to BattleCard, so the first five enum values must
						// match the order of the CardName and CardTexture arrays. Each case passes
						// the altar and the chosen card to the player script.
						switch((BattleCard)i) {
							case BattleCard.restoration: {
								playerScript.BuyBattleCard(AltarObject, BattleCard.restoration);
								break;
							}
			
							case BattleCard.focus: {
								playerScript.BuyBattleCard(AltarObject, BattleCard.focus);
								break;
							}
				
							case BattleCard.warcry: {
								playerScript.BuyBattleCard(AltarObject, BattleCard.warcry);
								break;
							}
								
							case BattleCard.stoneskin: {
								playerScript.BuyBattleCard(AltarObject, BattleCard.stoneskin);
								break;
							}

							case BattleCard.deflect: {
								playerScript.BuyBattleCard(AltarObject, BattleCard.deflect);
								break;
							}
						}
					}
					else {
						GUI.DrawTexture(new Rect(battleCardCenterLeft - Mathf.RoundToInt(0.25f * battleCardWidth), battleCardCenterTop - Mathf.RoundToInt(0.25f * battleCardWidth), Mathf.RoundToInt(0.5f * battleCardWidth), Mathf.RoundToInt(0.5f * battleCardWidth)), battleCardScript.CardTexture[i]);
						GUI.Label(new Rect(battleCardLeft, battleCardTop + Mathf.RoundToInt(0.8f * battleCardHeight), battleCardWidth, Mathf.RoundToInt (0.25f * battleCardHeight)), battleCardScript.CardEffect[i], battleCardEffectStyle);
						
						GUI.Label(new Rect(battleCardLeft, battleCardTop + Mathf.RoundToInt(1.05f * battleCardHeight), battleCardWidth, Mathf.RoundToInt (0.25f * battleCardHeight)), "300 gold", battleCardEffectStyle);

					}
				}
			}
		}
	}
	
	void DrawCharacterGUI(float healthPoints, float maxHealthPoints) {
		// The fill width is the health fraction times 242 scaled pixels; 30 of 60 health at
		// guiScale 1 gives 121. The background is drawn after the fill so that it covers it.
		healthbarFillWidth = Mathf.RoundToInt(healthPoints / maxHealthPoints * 242f * guiScale);
		
		GUI.DrawTexture(new Rect(healthIconLeft, healthIconTop, healthIconWidth, healthIconHeight), HealthIconTexture);
		GUI.DrawTexture(new Rect(healthbarFillLeft, healthbarFillTop, healthbarFillWidth, healthbarFillHeight), HealthbarFillTexture, ScaleMode.StretchToFill, true, 0);

		GUI.DrawTexture(new Rect(healthbarBGLeft, healthbarBGTop, healthbarBGWidth, healthbarBGHeight), BarBGTexture);
		
		
		GUI.DrawTexture(new Rect(goldIconLeft, goldIconTop, goldIconWidth, goldIconHeight), GoldIconTexture);
		GUI.Label(new Rect(goldCounterLeft, goldCounterTop, goldCounterWidth, goldCounterHeight), string.Empty + playerScript.DisplayedGold, cleanLabelStyle);


		// Active effect icons are a quarter of a card width wide and are placed left to right
		// under the health bar, each one shifting the next. battleCardWidth is set by the
		// inventory and shop screens, so the icon size follows the value last set there.
		int battleCardIconLeft = healthbarBGLeft;
		int battleCardIconTop = healthbarBGTop + Mathf.RoundToInt(44f * guiScale);
		int battleCardIconWidth = Mathf.RoundToInt(0.25f * battleCardWidth);
		int battleCardIconHeight = battleCardIconWidth;
		
		
		if (playerScript.FocusActive) {
			GUI.DrawTexture(new Rect(battleCardIconLeft, battleCardIconTop, battleCardIconWidth, battleCardIconHeight), battleCardScript.CardTexture[(int) BattleCard.focus]);
			battleCardIconLeft += battleCardIconWidth;
		}
		if (playerScript.WarcryActive) {
			GUI.DrawTexture(new Rect(battleCardIconLeft, battleCardIconTop, battleCardIconWidth, battleCardIconHeight), battleCardScript.CardTexture[(int) BattleCard.warcry]);
			battleCardIconLeft += battleCardIconWidth;
		}
		if (playerScript.StoneskinActive) {
			GUI.DrawTexture(new Rect(battleCardIconLeft, battleCardIconTop, battleCardIconWidth, battleCardIconHeight), battleCardScript.CardTexture[(int) BattleCard.stoneskin]);
			battleCardIconLeft += battleCardIconWidth;
		}
		if (playerScript.DeflectActive) {
			GUI.DrawTexture(new Rect(battleCardIconLeft, battleCardIconTop, battleCardIconWidth, battleCardIconHeight), battleCardScript.CardTexture[(int) BattleCard.deflect]);
			battleCardIconLeft += battleCardIconWidth;
		}
	}
	
	public void SetTargetPlayer(bool playerSelection) {
		playerSelected = playerSelection;
	}
	
	/// <summary>
	/// A non-null target becomes the monster in focus and its stats are copied at once. Clearing
	/// does nothing when no monster was set, which leaves the shared marker alone for other
	/// targets.
	/// </summary>
	public void SetTargetMonster(GameObject targetMonster) {
		if (targetMonster != null) {
			MonsterObject = targetMonster;
			monsterScript = MonsterObject.GetComponent<Monster>();
			
			monsterHealthPoints = monsterScript.HealthPoints;
			maxMonsterHealthPoints = monsterScript.MaxHealthPoints;
			monsterActionPoints = monsterScript.ActionPoints;
			maxMonsterActionPoints = monsterScript.MaxActionPoints;
			
			TargetSelectionCircle.transform.position = MonsterObject.transform.position + new Vector3(0f, 0.05f, 0f);
			TargetSelectionCircle.transform.localScale = new Vector3(1f, 1f, 1f);
			
			TargetSelectionCircle.active = true;
		}
		else {
			if (MonsterObject != null) {
				MonsterObject = null;
				monsterScript = null;
				
				TargetSelectionCircle.active = false;
			}
		}
	}
	
	// Breakables
	public void SetTargetBreakable(GameObject targetBreakable) {
		if (targetBreakable != null) {
			BreakableObject = targetBreakable;
			breakableScript = BreakableObject.GetComponent<Breakable>();
			
			TargetSelectionCircle.transform.position = BreakableObject.transform.position + new Vector3(0f, 0.05f, 0f);
			TargetSelectionCircle.transform.localScale = new Vector3(1f, 1f, 1f);
			
			TargetSelectionCircle.active = true;
		}
		else {
			BreakableObject = null;
			breakableScript = null;
			
			TargetSelectionCircle.active = false;
		}
	}
	
	// TreasureChest
	public void SetTargetTreasureChest(GameObject targetTreasureChest) {
		if (targetTreasureChest != null) {
			TreasureChestObject = targetTreasureChest;
			treasureChestScript = TreasureChestObject.GetComponent<TreasureChest>();
			
			TargetSelectionCircle.transform.position = TreasureChestObject.transform.position + new Vector3(0f, 0.05f, 0f);
			TargetSelectionCircle.transform.localScale = new Vector3(1f, 1f, 1f);
			
			TargetSelectionCircle.active = true;
		}
		else {
			TreasureChestObject = null;
			treasureChestScript = null;
			
			TargetSelectionCircle.active = false;
		}
	}
	
	
	// Altar
	public void SetTargetAltar(GameObject targetAltar) {
		if (targetAltar != null) {
			if (CombatMode != true) {
				AltarObject = targetAltar;
				altarScript = AltarObject.GetComponent<Altar>();
				
				TargetSelectionCircle.transform.position = AltarObject.transform.position + new Vector3(0f, 0.05f, 0f);
				TargetSelectionCircle.transform.localScale = new Vector3(1.6f, 1f, 1.6f);
				
				TargetSelectionCircle.active = true;
			}
		}
		else {
			AltarObject = null;
			altarScript = null;
			
			TargetSelectionCircle.active = false;
		}
	}
	
	
	// Lever
	public void SetTargetSwitch(GameObject targetSwitch) {
		if (targetSwitch != null) {
			SwitchObject = targetSwitch;
			switchScript = SwitchObject.GetComponent<Lever>();
				
			TargetSelectionCircle.transform.position = SwitchObject.transform.position + new Vector3(0f, 0.05f, 0f);
			TargetSelectionCircle.transform.localScale = new Vector3(1f, 1f, 1f);
				
			TargetSelectionCircle.active = true;
		}
		else {
			SwitchObject = null;
			switchScript = null;
			
			TargetSelectionCircle.active = false;
		}
	}
	
	/// <summary>
	/// CheckForMonsters may end combat here. The monster turn only starts if combat is still on
	/// afterwards.
	/// </summary>
	public void EndPlayerTurn() {
		playerSelected = false;
		PlayerSelectionCircle.active = false;
		
		CheckForMonsters();
		
		if (CombatMode) {
			SetGameMode(GameModeOption.monsterturn);
		}
	}
	
	/// <summary>
	/// Objects that are inactive or dead do not count as alive. The local monsterScript hides the
	/// field of the same name, which stays unchanged. Combat only changes state when the result
	/// differs from CombatMode.
	/// </summary>
	public void CheckForMonsters() {
		bool monstersAlive = false;
		
		Monsters = GameObject.FindGameObjectsWithTag("Monster");
		
		Monster monsterScript;
		foreach (GameObject monster in Monsters) {
			if (monster.active) {
				monsterScript = monster.GetComponent<Monster>();
				
				if (monsterScript.State != MonsterState.dead) {
					monstersAlive = true;
				}
			}
		}
		
		if (CombatMode && !monstersAlive) {
			SetCombatMode(false);
		}
		if (!CombatMode && monstersAlive) {
			SetCombatMode(true);
		}
	}
	
	/// <summary>
	/// Dead monsters are skipped by recursing to the next index. For Monsters = [dead, alive],
	/// index 0 moves on to 1, which begins its turn. If every remaining entry is dead, control
	/// returns to the player.
	/// </summary>
	private void ActivateMonster() {
		ActiveMonsterObject = Monsters[activeMonster];
		activeMonsterScript = ActiveMonsterObject.GetComponent<Monster>();
		
		if (activeMonsterScript.State != MonsterState.dead) {
			activeMonsterScript.BeginTurn();
		}
		else {
			activeMonster++;
			if (activeMonster < Monsters.Length) {
				ActivateMonster();
			}
			else {
				SetGameMode(GameModeOption.playerturn);
			}
		}
	}
	
	/// <summary>
	/// If the player has died, the remaining monsters are skipped and play goes straight back to
	/// the player's turn. Otherwise the next monster in the array acts.
	/// </summary>
	public void EndMonsterTurn() {
		if (playerScript.State == PlayerState.dead) {
			SetGameMode(GameModeOption.playerturn);
		}
		else {
			activeMonster++;
			if (activeMonster < Monsters.Length) {
				ActivateMonster();
			}
			else {
				SetGameMode(GameModeOption.playerturn);
			}
		}
	}


	public void SpawnGold(GameObject spawnObject, int number) {
		goldParticles.transform.position = spawnObject.transform.position + new Vector3(0f, 0.3f, 0f);
		// Random.Range with int bounds excludes the upper bound, so any clip in the array can be
		// picked. GoldSounds must not be empty.
		goldParticles.audio.clip = GoldSounds[Random.Range(0, GoldSounds.Length)];
		goldParticles.audio.Play();
		// One particle is emitted per coin, and the same number is credited to the player.
		goldParticles.Emit(number);
		
		playerScript.PickUpGold(number);
	}
	
	public void SpawnItem(GameObject spawnObject, InventoryItem item, int parameter) {
		// Coins and Nothing are not shown or given here. Other items get a single particle using
		// the item's icon texture.
		if (item != InventoryItem.coin && item != InventoryItem.Nothing) {
			itemParticle.renderer.material.mainTexture = inventoryScript.IconTexture[(int) item];
			itemParticle.transform.position = spawnObject.transform.position + new Vector3(0f, 0.3f, 0f);
			itemParticle.Emit(1);

			playerScript.PickUpItem(spawnObject, item, parameter);
		}
	}
	
	/// <summary>
	/// Re-reads the stored total and adds this level's time rounded to whole seconds; 3600 stored
	/// plus 125.6 gives 3726. Nothing is saved during combat.
	/// </summary>
	public void SaveSessionData() {
		if (!CombatMode) {
			totalPlayTime = PlayerPrefs.GetInt("Total Play Time");
			PlayerPrefs.SetInt("Total Play Time", totalPlayTime + Mathf.RoundToInt(levelPlaytime));
		}
	}
	
	void OnEnable() {
	}
}
