using UnityEngine;

/* 
 * When all Monsters are destroyed the music fades. When the EndBoss dies the outro
 * is shown, after which the next level is loaded.
 */

public class EndBossLevelEvents : MonoBehaviour {

    // Integers
    public int Level;

    // Monsters
    public Monster EndBoss;
    public Monster[] Monsters;
    public bool allMonstersDestroyed;
    private bool monsterTriggered;
    public bool EndBossDead;

    public AudioClip DeathCry;
    public ParticleEmitter Particles;

    public bool ShowOutro;
    public string OutroText;
    public float OutroTime;
    float outroTimer;
    private bool outroCountdown;

    public string LevelToLoad;
    public GameObject FadeToBlackObject;

    // Bridge Plane
    // Ensure the collision plane is once again at the edge of the pit.
    public GameObject BridgeCollisionPlane;

    // Scripts
    InGameGUI inGameGUIScript; // In-Game GUI
    MusicManager musicSourceManagerScript;
    GameDataManager gameDataManagerScript;
    Utils utilsScript;

    float fadeToBlackTimer;

    bool loadingLevel;

    // Use this for initialization
	void Start () {

        // Get In-Game GUI script.
        GameObject inGameGUIObject = GameObject.Find("In-Game GUI");
        if (inGameGUIObject != null) {
            inGameGUIScript = inGameGUIObject.GetComponent<InGameGUI>();
            musicSourceManagerScript = inGameGUIObject.GetComponent<MusicManager>();
        }

        // Get Game Data Manager script.
        GameObject gameDataObject = GameObject.Find("GameDataManager");
        if (gameDataObject) { // Store progress.
            gameDataManagerScript = gameDataObject.GetComponent<GameDataManager>();
            utilsScript = gameDataObject.GetComponent<Utils>();
        }

        // Setup fade to black.
        FadeToBlackObject = GameObject.Find("Fade To Black Plane");
	}
	
	// Update is called once per frame
	void Update () {

        // Check if all Monsters are destroyed.
        if (!monsterTriggered && !allMonstersDestroyed) {
            // Start by assuming every monster is dead and clear the flag at the first one still
            // alive. An empty Monsters array therefore counts as all destroyed on the first frame.
            // If allMonstersDestroyed starts out true, both the scan and the trigger below are
            // skipped.
            allMonstersDestroyed = true;
            foreach (Monster monster in Monsters) {
                if (monster.HealthPoints > 0) {
                    allMonstersDestroyed = false;
                    break;
                }
            }

            // Trigger.
            if (allMonstersDestroyed) {
                // This stops the scan from running again, so the music fade and the bridge setup
                // happen only once.
                monsterTriggered = true;

                // Fade music.
                FadeOutMusic(false);

                // L9
                if (Level == 9) {

                    // Trigger plane.
                    BridgeCollisionPlane.SetActiveRecursively(true);
                    // The plane is switched on only for this setup and is switched off again
                    // below. Translate moves it 10 units along its own up axis, because the
                    // default space is Self.
                    BridgeCollisionPlane.transform.Translate(new Vector3(0, 10, 0));

                    // Reset particle effect.
                    foreach (ParticleEmitter pe in BridgeCollisionPlane.GetComponentsInChildren<ParticleEmitter>()) {
                        pe.emit = false;
                        // Twenty steps of 0.5 s each fast-forward 10 s of particle time with
                        // emission turned off.
                        for (int i = 0; i < 20; i++) {
                            pe.Simulate(0.5f); // Fast-forward the Particle System.
                        }
                    }

                    // Deactivate.
                    BridgeCollisionPlane.SetActiveRecursively(false);
                }
            }
        }

        // EndBoss is out-of-bounds.
        if ((EndBoss.transform.localPosition.x < -3) || (EndBoss.transform.localPosition.x > 3) ||
            (EndBoss.transform.localPosition.z < -3) || (EndBoss.transform.localPosition.z > 3)) {

            // Reposition Rosswode the Mighty on the start arena.
            EndBoss.transform.localPosition = new Vector3(0.5f, 0, 0.5f);
        }

        // Level Ended.
        if ((EndBoss.HealthPoints <= 0) && !EndBossDead) {

            // Set flag.
            EndBossDead = true;

            // Fade music.
            FadeOutMusic(true);

            // Start Outro countdown.
            outroTimer = 0.0f;
            // The timer only starts counting once the boss has died.
            outroCountdown = true;

            // L9
            if (Level == 9) {

                // Perform outro sequence.
                audio.PlayOneShot(DeathCry);
                // The death particles burst 1 unit above the boss's world position.
                Particles.transform.position = EndBoss.gameObject.transform.position + new Vector3(0,1,0);
                Particles.Emit();

                // Show credits.
                Debug.Log("Setting ShowCredits to true.");
                // PlayerPrefs keeps this flag across scene loads. ResetGameData's DeleteAll clears
                // it again.
                PlayerPrefs.SetInt("ShowCredits", 1);
            }
        }

        // Outro countdown.
        if (outroCountdown) {
            // Once OutroTime is reached, the timer stops advancing. After that this branch runs on
            // every frame and re-applies the pause each time.
            if (outroTimer >= OutroTime) {
                ShowOutro = true;

                // Pause game.
                inGameGUIScript.SetGameMode(GameModeOption.paused);
            }
            else {
                outroTimer += Time.deltaTime;
            }
        }

        // Fade to Black.
        if ((LevelToLoad != string.Empty) && loadingLevel) {
            fadeToBlackTimer += Time.deltaTime;
            // The alpha is twice the elapsed time, so the plane is fully black at 0.5 s. For
            // example, at 0.25 s the alpha is 0.5. The level then loads at 1 s.
            FadeToBlackObject.renderer.material.color = new Vector4(0, 0, 0, 2 * fadeToBlackTimer);

            // Load level.
            if (fadeToBlackTimer >= 1) {
                // Session data is saved before LoadLevel, because loading a new scene destroys
                // this scene's objects.
                inGameGUIScript.SaveSessionData();
                Application.LoadLevel(LevelToLoad);
            }
        }
	}

    // Render GUI.
    void OnGUI() {

        // Intro/Outro text
        if (!loadingLevel) {
            if (ShowOutro) {

                // Display the Outro text and auto-close when the OK button is clicked or ENTER is pressed.
                if (utilsScript.DisplayIntroText(OutroText, false) && (LevelToLoad != string.Empty)) {

                    // L5
                    if (Level == 5) {

                        // Save data.
                        gameDataManagerScript.SaveGameData();
                        Debug.Log("Saving data.");
                    }

                    // Load level.
                    loadingLevel = true;
                    // Setting loadingLevel makes Update run the fade and makes this method switch
                    // to the loading text.
                    FadeToBlackObject.active = true;
                }
            }
        }
        else {
            utilsScript.DisplayLoadingText();
        }
    }

    /* FUNCTIONS */
    private void FadeOutMusic(bool endOfLevel) {
        if (endOfLevel) {
            musicSourceManagerScript.FadeMusicEndOfLevel();
        }
        else {
            musicSourceManagerScript.FadeMusic();
        }
    }
}
