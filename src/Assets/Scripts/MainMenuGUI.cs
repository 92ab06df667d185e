/*
 * Runs the title screen. It picks a display resolution once per application run, reads saved
 * progress from PlayerPrefs, and draws the menu, a new-game intro and a scrolling credits roll
 * with immediate-mode GUI. Update advances the timers and the credits scroll position. OnGUI reads
 * those same fields on each GUI event to draw and to handle button presses, so the two share
 * creditsTop, alphaLevel, introTimer and the loading flags. Choosing a level goes through
 * LoadLevel, which starts the run animation and the music fade. Update then waits 1.5 seconds,
 * fades a black object in over half a second and loads the scene. OnGUI relies on utilsScript and
 * the credits arrays that Start sets up.
 */
using UnityEngine;
using System.Collections;

public class MainMenuGUI : MonoBehaviour {
	public GUISkin DQSkin;
	
	// Hard coded style names to prevent single-click not working
	string mainMenuButtonStyle;
	string backButtonStyle;
	string creditsHeaderStyle;
	string creditsNameStyle;
	
	public Texture2D SplashTexture;
	public Texture2D LogoTexture;
	public GameObject FadeToBlackObject;
	public Texture2D BlackBackGroundTexture;
	public Texture2D CreditsBackGroundTexture;
	
	/// <summary>
	/// Total scroll distance of the credits in unscaled GUI units. Start sets it to the sum of all
	/// entry offsets plus the screen height minus 400, so any inspector value is overwritten.
	/// </summary>
	public float CreditsDuration;
	/// <summary>
	/// Seconds taken to scroll one CreditsDuration worth of distance. The whole roll also covers
	/// the screen height, so it lasts somewhat longer than this.
	/// </summary>
	public float CreditsTime = 2f;
	
	/// <summary>
	/// Opacity shared by the intro and credits fades. When neither fade branch runs, it keeps its
	/// last computed value.
	/// </summary>
	private float alphaLevel;
	
	public GameDataManager GameDataManagerScript;
	public PlayerControls PlayerScript;
	public GameObject DwarfAnimationParent;
	
	public AudioSource[] audioSource; // [0] = confirm, [1] = cancel
	
	string[] CreditsHeaderText;
	string[] CreditsNameText;
	/// <summary>
	/// Vertical gap in unscaled units between the previous entry's header and this one. Each of the
	/// 50 slots not filled by SetCreditsText stays 0.
	/// </summary>
	int[] CreditsTextOffset;
	
	float screenScale;
	float guiScale;
	
	Utils utilsScript;
	
	// size of splash screen
	float splashScale;
	int splashWidth;
	int splashHeight;
	int splashLeft;
	int splashTop;
	
	// size of buttons
	float buttonScale;
	int buttonWidth;
	int buttonHeight;
	int buttonLeft;
	int buttonTop;
	int numberOfButtons;
	
	// size of logo
	int logoWidth;
	int logoHeight;
	
	/// <summary>
	/// Read from an int preference, where 0 means no saved game. Any non-zero value moves New Game
	/// down and sends it to the confirmation screen, but only a positive value shows Continue.
	/// </summary>
	float totalPlayTime;
	int currentLevel;
	int LevelToLoad;
	
	/// <summary>
	/// Set only by LoadLevel, and it is never cleared here, because the scene is replaced once the
	/// fade finishes.
	/// </summary>
	bool loadingLevel = false;
	float animTimer = 0;
	float fadeToBlackTimer = 0;
	
	MainMenuScreen currentMenuScreen;
	
	public bool ShowCredits = false;
	/// <summary>
	/// Y position of the top of the credits block in screen pixels. It starts 25 scaled units below
	/// the bottom edge and is decreased by Update.
	/// </summary>
	public float creditsTop;
	
	public bool showIntro = false;
	public string IntroText;
	float introTimer = 0;
	float introTime = 20f;
	
	bool iOS = false;
	public bool testingiOS = false;
	
	MusicManager musicSourceManagerScript;
	
	// Use this for initialization
	IEnumerator Start () {
		// Turning off the layout pass means OnGUI can only use fixed-rect GUI calls, never
		// GUILayout.
		useGUILayout = false;
		guiText.material.color = Color.grey;
		currentMenuScreen = MainMenuScreen.main;
		
		// change resolution to highest
		if(!resolutionInit) {
			// Screen.resolutions is used as ordered, and its last entry is taken as the one to
			// apply.
			if (Screen.fullScreen) {
				Resolution[] resolutions;
				resolutions = Screen.resolutions;
				if(resolutions.Length > 0) {
					Screen.SetResolution(resolutions[resolutions.Length-1].width, 
										 resolutions[resolutions.Length-1].height, 
										 true);
					// For widths over 2048, fullscreen is switched off and back on, with a frame
					// yielded after each change so that each switch takes effect separately.
					if(resolutions[resolutions.Length-1].width > 2048) {
						Screen.fullScreen = false;
						yield return null;
						Screen.fullScreen = true;
						yield return null;
					}
				}
			}
			// resolutionInit is static, so returning to this scene later skips the resolution
			// change.
			resolutionInit = true;
		}

		
		// Both keys read 0 when absent, so a fresh install has no play time and Continue would
		// load level 0.
		totalPlayTime = PlayerPrefs.GetInt("Total Play Time");		
		currentLevel = PlayerPrefs.GetInt("Current Level");		
		
		// Check that we can get to the utils script
		GameObject utilsObject = GameObject.Find ("GameDataManager");
		if(utilsObject) {
			utilsScript = utilsObject.GetComponent<Utils>();
		}
		
		// Fixed capacity of 50 entries. SetCreditsText writes indices 0 to 15 directly, with no
		// bounds check.
		CreditsHeaderText = new string[50];
		CreditsNameText = new string[50];
		CreditsTextOffset = new int[50];
		SetCreditsText();
		CreditsDuration = 0;
		for(int i = 0; i < CreditsHeaderText.Length; i++) {
			CreditsDuration += CreditsTextOffset[i];
		}
		// With the offsets set here, the sum is 3005. On a 1080-pixel screen that gives 3005 + 680
		// = 3685.
		CreditsDuration += (Screen.height - 400);
		guiScale = utilsScript.GUIScale();
		// Same start position the Credits button uses, so a roll resumed from preferences begins
		// fully off screen.
		creditsTop = Screen.height + 25*guiScale;
		
		// The saved flag only overrides the inspector value when the key exists.
		if(PlayerPrefs.HasKey("ShowCredits")) {
			if(PlayerPrefs.GetInt("ShowCredits") == 1) {
				ShowCredits = true;
			} else {
				ShowCredits = false;
			}
		}
		
		// Check iPhone
		if(SystemInfo.operatingSystem.Contains("iPhone")) {
			iOS = true;
		}
		
		GameObject GUIObject = GameObject.Find("GUI");
		if(GUIObject != null) {
			musicSourceManagerScript = GUIObject.GetComponent<MusicManager>();
		}
	}
	
	static bool resolutionInit = false;
	
	void Update () {
		if(showIntro) {
			introTimer += Time.deltaTime;
		}
		
		if(loadingLevel) {
			animTimer += Time.deltaTime;
			
			// The first 1.5 seconds let the run animation play before the fade starts.
			if(animTimer >= (1.5f)){			
				fadeToBlackTimer += Time.deltaTime;
				// Alpha rises at twice the elapsed time, so the black overlay is opaque after 0.5
				// seconds.
				FadeToBlackObject.renderer.material.color = new Vector4(0,0,0,2 * fadeToBlackTimer);
				// The scene never loads while the intro is showing. The intro path clears
				// showIntro before calling LoadLevel(1).
				if(fadeToBlackTimer >= (0.5f) && !showIntro) {
					Application.LoadLevel(LevelToLoad);
				}
			}
		}
		
		if(ShowCredits) {
			guiScale = utilsScript.GUIScale();
			// The speed is CreditsDuration*guiScale per CreditsTime seconds. With guiScale 1,
			// CreditsDuration 3685 and CreditsTime 2, that is about 1842 px/s.
			creditsTop -= CreditsDuration * guiScale * Time.deltaTime / CreditsTime;
			// Ends once the block has moved its full scaled length above the top edge. The same
			// value is where the fade-out alpha in OnGUI reaches 0.
			if(creditsTop <= -CreditsDuration*guiScale) {
				ShowCredits = false;
				PlayerPrefs.SetInt("ShowCredits", 0);
				Debug.Log("Setting ShowCredits to false.");
				currentMenuScreen = MainMenuScreen.main;
			}
		}
	}
	
	void OnGUI () {
		// We should ALWAYS set the GUI skin - otherwise
		// we risk using the GUI skin of other objects
		GUI.skin = DQSkin;
		screenScale = utilsScript.ScreenScale();
		guiScale = utilsScript.GUIScale();
		
		// The style name includes the scale value as text, for example "Main Menu Button 1.5". The
		// skin needs a style with exactly that name for each scale value.
		mainMenuButtonStyle = "Main Menu Button "+guiScale;
		backButtonStyle = "Back Button "+guiScale;
		creditsHeaderStyle = "Credits Header "+guiScale;
		creditsNameStyle = "Credits Name "+guiScale;
		
		// The logo is drawn at half its texture size, times the GUI scale.
		logoWidth = Mathf.RoundToInt(0.5f * LogoTexture.width * guiScale);
		logoHeight = Mathf.RoundToInt(0.5f * LogoTexture.height * guiScale);
		
		if(!ShowCredits && !showIntro) {
			// Determine the size of the splash screen (not used)
			splashWidth = Mathf.RoundToInt(Screen.width);
			splashHeight = Mathf.RoundToInt(Screen.height);
			
			splashLeft = Mathf.RoundToInt(0.5f*(Screen.width - splashWidth));
			splashTop = Mathf.RoundToInt(0.5f*(Screen.height - splashHeight));
			
			if(!loadingLevel) {
				GUI.DrawTexture (new Rect((Screen.width - logoWidth)*0.5f, 24*screenScale, logoWidth, logoHeight), LogoTexture, ScaleMode.ScaleToFit, true, 2);
			} 
				
			
			// Draw buttons
			buttonWidth = Mathf.RoundToInt(guiScale * 323);
			buttonHeight = Mathf.RoundToInt(guiScale * 88);
			// Right-aligns the button column so its right edge sits at 95% of the screen width.
			buttonLeft = Mathf.RoundToInt(0.95f * Screen.width - buttonWidth);
			
			if(loadingLevel) {
				utilsScript.DisplayLoadingText();
			} else {
			
			
				switch(currentMenuScreen) {
					case MainMenuScreen.main:
					
						// Counts the buttons used to center the stack vertically: one or two, plus
						// one for Quit when not on iOS.
						numberOfButtons = (totalPlayTime==0 ? 1 : 2);
						if(!iOS) {
							numberOfButtons++;
						}
						// Centers a stack spaced 1.1 button heights apart on 60% of the screen
						// height.
						buttonTop = Mathf.RoundToInt(0.6f*Screen.height - 0.5f * numberOfButtons * (buttonHeight*1.1f));
						if(totalPlayTime > 0) {
							if(GUI.Button(new Rect(buttonLeft,buttonTop,buttonWidth,buttonHeight), "Continue", mainMenuButtonStyle)){
								audioSource[0].Play();
								LoadLevel(currentLevel);
							}
						}
					
						// Slot order by offset is Continue at 0, Credits at 1.1, and New Game at
						// 2.2. With no play time, New Game moves up to 0.
						if(GUI.Button(new Rect(buttonLeft,buttonTop + ( totalPlayTime==0 ? 0 : 2.2f )*buttonHeight,buttonWidth,buttonHeight), "New Game", mainMenuButtonStyle)){
							if(totalPlayTime == 0) {
								GameDataManagerScript.ResetGameData();
								audioSource[0].Play();
								showIntro = true;
							} else {
								// ask for confirmation - reset
								currentMenuScreen = MainMenuScreen.newgame;
							}
						}
						
						// Resets the scroll position so the credits restart from below the screen
						// each time.
						if(GUI.Button(new Rect(buttonLeft,buttonTop + 1.1f*buttonHeight,buttonWidth,buttonHeight), "Credits", mainMenuButtonStyle)){
							creditsTop = Screen.height + 25*guiScale;
							ShowCredits = true;
						}
						if(!iOS) {
							// Quit takes the slot after the last menu button, at 3.3 with a save
							// or 2.2 without one.
							if(GUI.Button(new Rect(buttonLeft,buttonTop + (totalPlayTime==0 ? 2.2f :3.3f)*buttonHeight,buttonWidth,buttonHeight), "Quit", mainMenuButtonStyle)){
								Application.Quit();
							}
						}
						break;
						
					case MainMenuScreen.levelselect:
						// Lays levels out in a 3x3 grid starting 16 scaled units from the left.
						// The column stride is the button width plus a 16-unit gap, and the row
						// stride is 1.1 heights.
						buttonLeft = Mathf.RoundToInt(16 * guiScale);
						buttonTop = Mathf.RoundToInt(0.6f*Screen.height - 1.5f *(buttonHeight*1.1f));
						int buttonOffset = buttonWidth + Mathf.RoundToInt(16 * guiScale);
						if(GUI.Button(new Rect(buttonLeft,buttonTop,buttonWidth,buttonHeight), "Level 1", mainMenuButtonStyle)){
							audioSource[0].Play();
							LoadLevel(1);
						}
						if(GUI.Button(new Rect(buttonLeft + 1*buttonOffset,buttonTop,buttonWidth,buttonHeight), "Level 2", mainMenuButtonStyle)){
							audioSource[0].Play();
							LoadLevel(2);
						}
					
						if(GUI.Button(new Rect(buttonLeft + 2*buttonOffset,buttonTop,buttonWidth,buttonHeight), "Level 3", mainMenuButtonStyle)){
							audioSource[0].Play();
							LoadLevel(3);
						}
					
						if(GUI.Button(new Rect(buttonLeft,buttonTop + 1.1f*buttonHeight,buttonWidth,buttonHeight), "Level 4", mainMenuButtonStyle)){
							audioSource[0].Play();
							LoadLevel(4);
						}
					
						if(GUI.Button(new Rect(buttonLeft + 1*buttonOffset,buttonTop + 1.1f*buttonHeight,buttonWidth,buttonHeight), "Level 5", mainMenuButtonStyle)){
						
							audioSource[0].Play();
							LoadLevel(5);
						}
					
						if(GUI.Button(new Rect(buttonLeft + 2*buttonOffset,buttonTop + 1.1f*buttonHeight,buttonWidth,buttonHeight), "Level 6", mainMenuButtonStyle)){
						
							audioSource[0].Play();
							LoadLevel(6);
						}
					
						if(GUI.Button(new Rect(buttonLeft,buttonTop + 2.2f*buttonHeight,buttonWidth,buttonHeight), "Level 7", mainMenuButtonStyle)){
							audioSource[0].Play();
							LoadLevel(7);
						}
						if(GUI.Button(new Rect(buttonLeft + 1*buttonOffset,buttonTop + 2.2f*buttonHeight,buttonWidth,buttonHeight), "Level 8", mainMenuButtonStyle)){
						
							audioSource[0].Play();
							LoadLevel(8);
						}
						if(GUI.Button(new Rect(buttonLeft + 2*buttonOffset,buttonTop + 2.2f*buttonHeight,buttonWidth,buttonHeight), "Level 9", mainMenuButtonStyle)){
							audioSource[0].Play();
							LoadLevel(9);
						}
						
						// Back sits under the middle column and plays both the confirm and the
						// cancel sound.
						if(GUI.Button(new Rect(buttonLeft + 1*buttonOffset,buttonTop + 3.3f*buttonHeight,buttonWidth,buttonHeight), "Back", mainMenuButtonStyle)){
							audioSource[0].Play();
							audioSource[1].Play();
							currentMenuScreen = MainMenuScreen.main;
						}
						break;
						
					case MainMenuScreen.options:
						buttonTop = Mathf.RoundToInt(0.6f*Screen.height - 0.5f * (buttonHeight*1.1f));
						
						if(GUI.Button(new Rect(buttonLeft,buttonTop,buttonWidth,buttonHeight), "Back", mainMenuButtonStyle)){
							currentMenuScreen = MainMenuScreen.main;
						}
						break;
						
					case MainMenuScreen.extras:
						buttonTop = Mathf.RoundToInt(0.6f*Screen.height - 1 * (buttonHeight*1.1f));
						
						if(GUI.Button(new Rect(buttonLeft,buttonTop,buttonWidth,buttonHeight), "Artwork", mainMenuButtonStyle)){
						
						}
						
						if(GUI.Button(new Rect(buttonLeft,buttonTop + 1.1f*buttonHeight,buttonWidth,buttonHeight), "Credits", mainMenuButtonStyle)){
						
						}
						
						if(GUI.Button(new Rect(buttonLeft,buttonTop + 2.2f*buttonHeight,buttonWidth,buttonHeight), "Back", mainMenuButtonStyle)){
							currentMenuScreen = MainMenuScreen.main;
						}
						break;
						
					case MainMenuScreen.newgame:
						buttonTop = Mathf.RoundToInt(0.6f*Screen.height - 0.5f * (buttonHeight*1.1f));
						
						// resets the game data
						if(GUI.Button(new Rect(buttonLeft,buttonTop,buttonWidth,buttonHeight), "Confirm", mainMenuButtonStyle)) {
							GameDataManagerScript.ResetGameData();
							audioSource[0].Play();
							showIntro = true;
						}
						
						// The "Menu / Close" input button acts as Back as well.
						if(GUI.Button(new Rect(buttonLeft,buttonTop + 1.1f*buttonHeight,buttonWidth,buttonHeight), "Back", mainMenuButtonStyle)  || Input.GetButtonDown("Menu / Close")){
							
							currentMenuScreen = MainMenuScreen.main;
						}
						break;
						
					default: break;
				}
			}
		}
		
		if(showIntro) {
			float fadeTime = 1;
			// Alpha ramps from 0 to 1 over the first second. After that it stays at the last
			// computed value.
			if(introTimer <= fadeTime) {
				alphaLevel = introTimer/fadeTime;
			}
			
			GUI.color = new Vector4(1,1,1,alphaLevel);
			GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), 
			   BlackBackGroundTexture, 
	   			ScaleMode.StretchToFill, true, 0);
					
			
			// DisplayIntroText is called on every GUI event after the fade. The level loads on the
			// first call that returns true.
			if(introTimer > fadeTime) {
				if(utilsScript.DisplayIntroText(IntroText, false)) {
					showIntro = false;
					LoadLevel(1);
				}
			}
		}
		
		if(ShowCredits) {
			
			// Fade-in: at the start position H+25g, alpha is 1-50g/50g = 0. It reaches 1 when
			// creditsTop has moved up to H-25g.
			if(creditsTop > Screen.height - 25*guiScale) {

				alphaLevel = 1 - (creditsTop - Screen.height + 25*guiScale)/(50*guiScale);
			}
			
			// Fade-out over the last 50 scaled units. Alpha is 1 at (-CD+50)g and 0 at -CD*g,
			// matching the point where Update stops the credits.
			if(creditsTop <= (-CreditsDuration+50)*guiScale) {
				alphaLevel = (creditsTop + CreditsDuration*guiScale)/(50*guiScale);
			}
			
			GUI.color = new Vector4(1,1,1,alphaLevel);
			GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), 
			   BlackBackGroundTexture, 
	   			ScaleMode.StretchToFill, true, 0);
			
			
			GUI.color = new Vector4(1,1,1,1);
			
			// Running sum of the offsets of earlier entries, so entry i sits at the sum of offsets
			// 0 through i.
			int cumulativeCreditTextOffset = 0;
			
			for(int i = 0; i < CreditsHeaderText.Length; i++) {
				if(i > 0) {
					cumulativeCreditTextOffset += CreditsTextOffset[i-1];
				}
				
				// Example: header 0 sits 285 scaled units below creditsTop, and header 1 at
				// 285+152 = 437. The 2000-pixel height leaves room for multi-line names.
				GUI.Label(new Rect(0.15f*Screen.width, 
					creditsTop + Mathf.RoundToInt((cumulativeCreditTextOffset+CreditsTextOffset[i])*guiScale),
					0.7f*Screen.width, 2000), 
					CreditsHeaderText[i], creditsHeaderStyle);
				
				// Each name block starts 48 scaled units below its header.
				GUI.Label(new Rect(0.15f*Screen.width, 
					creditsTop + Mathf.RoundToInt((cumulativeCreditTextOffset+CreditsTextOffset[i]+48)*guiScale),
					0.7f*Screen.width, 2000), 
					CreditsNameText[i], creditsNameStyle);
			
			}
			
			// The logo rides at creditsTop itself, above the first header.
			GUI.DrawTexture (new Rect((Screen.width - logoWidth)*0.5f, 
				creditsTop, 
				logoWidth, logoHeight), LogoTexture, ScaleMode.ScaleToFit, true, 2);
		
			// Drawn after the text and logo, so it layers on top of them at the current fade
			// alpha.
			GUI.color = new Vector4(1,1,1,alphaLevel);
			GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), 
			   CreditsBackGroundTexture, 
	   			ScaleMode.StretchToFill, true, 0);
			
			GUI.color = new Vector4(1,1,1,1);
			
			int backButtonWidth = Mathf.RoundToInt(80*guiScale);
			int backButtonHeight = Mathf.RoundToInt(80*guiScale);
			int backButtonLeft = Mathf.RoundToInt(Screen.width - backButtonWidth - 32*guiScale);
			int backButtonTop = Mathf.RoundToInt(32 * guiScale);
			
			// Back button
			if(GUI.Button(new Rect(backButtonLeft,backButtonTop,backButtonWidth,backButtonHeight), "Back", backButtonStyle)  || Input.GetButtonDown("Menu / Close")){
				ShowCredits = false;
				PlayerPrefs.SetInt("ShowCredits", 0);
				currentMenuScreen = MainMenuScreen.main;
			}
		}
	}
	
	/// <summary>
	/// Sets the flags Update reads for the delayed fade and scene load, and stores the level index
	/// passed to Application.LoadLevel. It then starts the run animation, shows the fade object and
	/// fades out the music.
	/// </summary>
	void LoadLevel(int levelNumber) {
		loadingLevel = true;
		LevelToLoad = levelNumber;
		PlayerScript.PlayRun();
		DwarfAnimationParent.animation.Play();
		FadeToBlackObject.active = true;
		musicSourceManagerScript.FadeMusicEndOfLevel();
	}
	
	/// <summary>
	/// Fills entries 0 to 15. Each offset is the gap before that entry, sized to the previous
	/// entry's name block.
	/// </summary>
	void SetCreditsText() {
		int i = 0;
		// The first offset leaves room for the logo drawn at creditsTop.
		CreditsTextOffset[i] = 285;
		CreditsHeaderText[i] = "a game by";
		CreditsNameText[i] = "SAM CARVER";
		
		i = 1;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "additional game design";
		CreditsNameText[i] = "ALEX MORROW";
		
		i = 2;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "additional story";
		CreditsNameText[i] = "PETER HOLT";
		
		i = 3;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "concept art";
		CreditsNameText[i] = "OWEN BRANDT";
		
		i = 4;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "3d character art";
		CreditsNameText[i] = "MR. KAY";
		
		i = 5;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "additional 3d art";
		CreditsNameText[i] = 
		   	"LEO STRAND\n" +
			"OWEN BRANDT";

		i = 6;
		// 192 rather than 152 because the previous entry's names span two lines. Entries 8 and 9
		// follow the same rule.
		CreditsTextOffset[i] = 192;
		CreditsHeaderText[i] = "environment textures";
		CreditsNameText[i] = "LEO STRAND";

		
		i = 7;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "ui graphics";
		CreditsNameText[i] = 
			"BRIGHT KETTLE\n" +
			"TAVI";
		
		i = 8;
		CreditsTextOffset[i] = 192;
		CreditsHeaderText[i] = "music";
		CreditsNameText[i] =
			"ALEX MORROW\n" +
			"RORY DUNCAN";
		
		i = 9;
		CreditsTextOffset[i] = 192;
		CreditsHeaderText[i] = "duduk performance";
		CreditsNameText[i] = "FELIX ROOS";
		
		i = 10;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "sound design";
		CreditsNameText[i] = "HUGO TEN BERG";
	
		i = 11;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "lead quality assurance";
		CreditsNameText[i] = "ALEX MORROW";

		i = 12;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "testers";
		CreditsNameText[i] = "ANNA, BEN, CARLA, DAVID, EMMA, FRANK, GRACE, HENRY, IRIS, JACK, KATE, LIAM, MIA, NOAH, NORA, OLIVIA, QUINN, RUBY, SETH, TARA, VERA, WES, ZOE\n";

		i = 13;
		// A larger gap follows the long tester list, which wraps over several lines.
		CreditsTextOffset[i] = 472;
		CreditsHeaderText[i] = "shout-out";
		CreditsNameText[i] = 
			"NORTHWIND STUDIOS\n";

		i = 14;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "special thanks";
		CreditsNameText[i] = 
			"NORA\n";

		i = 15;
		CreditsTextOffset[i] = 152;
		CreditsHeaderText[i] = "and for playing";
		CreditsNameText[i] = 
			"YOU\n";

	}
	
}
