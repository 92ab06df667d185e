using UnityEngine;

/// <summary>
/// Holds a copy of the saved PlayerPrefs values in its fields. InitGameData reads them back, using
/// defaults for missing keys.
/// </summary>
public class GameDataManager : MonoBehaviour {

    public bool ShowDebug;



    // Total Play Time.
    public float TotalPlayTime;

    // Current Level.
    public int CurrentLevel;

    // Current Room.
    public string CurrentRoom;

    // Player Position.
    public Vector3 PlayerPosition;
    public int PlayerRotation;

    // Player Load-Out.
    int tempLoadOut;
    public PlayerLoadOut Player_LoadOut;

    // Player HealthPoints.
    public float PlayerHealthPoints;

    // Player ActionPoints.
    public int PlayerActionPoints;

    // Player InventoryList.
    public int[] PlayerInventoryList;
    public int[] PlayerInventoryListCounter;
    public int[] PlayerInventoryListParameter;

    // Player Gold.
    public int PlayerGold;

    // Player Battle Cards.
    public int[] PlayerBattleCardList;
    public int[] PlayerBattleCardListCounter;

    // Monster states.
    public int[] MonsterStates;

    // Scripts
    InGameGUI inGameGUIScript;



	// Use this for initialization
    void Awake () {
        // Init player data.
        InitGameData();
	}

    // Render debug GUI.
    void OnGUI() {
        if (ShowDebug) {
            string debugText = "Total Play Time: " + TotalPlayTime + " seconds\n";
            debugText += "Current Level: " + CurrentLevel + "\n";
            debugText += "Current Room: " + CurrentRoom + "\n";
            debugText += "Player Position: " + PlayerPosition + "\n";
            debugText += "Player Rotation: " + PlayerRotation + "\n";
            // Shows the stored integer next to the field. The two can differ until InitGameData
            // runs again.
            debugText += "Player Load-Out: " + PlayerPrefs.GetInt("Player Load-Out") + " (" + Player_LoadOut + ")\n";
            debugText += "Player HealthPoints: " + PlayerHealthPoints + "\n";
            debugText += "Player ActionPoints: " + PlayerActionPoints + "\n";

            // Player InventoryList.
            debugText += "Player InventoryList: \n";
            for (int i = 0; i < PlayerInventoryList.Length; i++) {
                // Counter and Parameter are indexed by PlayerInventoryList's indices, so all three
                // arrays must have the same length.
                debugText += "- " + (InventoryItem) PlayerInventoryList[i] + " x" + PlayerInventoryListCounter[i] +
                    " [" + PlayerInventoryListParameter[i] + "]\n";
            }

            debugText += "Player Gold: " + PlayerGold + "\n";

            // Player BattleCardList.
            debugText += "Player Battle Card List: \n";
            if (PlayerBattleCardList.Length > 0) {
                for (int i = 0; i < PlayerBattleCardList.Length; i++) {
                    // The battle card counters must be at least as long as the card list.
                    debugText += "- " + (BattleCard) PlayerBattleCardList[i] + " x" + PlayerBattleCardListCounter[i] + "\n";
                }
            }

            // Monster States.
            for (int i = 0; i < MonsterStates.Length; i++) {
                debugText += (MonsterState)MonsterStates[i] + ", ";
            }

            // Show read-onyl debugger.
            GUI.Label(new Rect(10, 80, Screen.width - 10, Screen.height - 80), debugText);
        }
    }

    // Get player or create new if it doesn't already exist.
    // Create Game Data
    void InitGameData() {

        // Total play time.
        TotalPlayTime = PlayerPrefs.HasKey("Total Play Time") ? PlayerPrefs.GetInt("Total Play Time") : 0;

        // Current Level.
        CurrentLevel = PlayerPrefs.HasKey("Current Level") ? PlayerPrefs.GetInt("Current Level") : 1;

        // Current Room.
        CurrentRoom = PlayerPrefs.HasKey("Current Room") ? PlayerPrefs.GetString("Current Room") : string.Empty;

        // Player Position.
        PlayerPosition = PlayerPrefs.HasKey("Player Position") ? PlayerPrefsX.GetVector3("Player Position") : Vector3.zero;
        // The default rotation is 90 when no rotation has been saved.
        PlayerRotation = PlayerPrefs.HasKey("Player Rotation") ? PlayerPrefs.GetInt("Player Rotation") : 90; // West.

        // Player Load-Out.
        Player_LoadOut = (PlayerLoadOut)(PlayerPrefs.HasKey("Player Load-Out") ? PlayerPrefs.GetInt("Player Load-Out") : (int)PlayerLoadOut.axe);

        // Player HealthPoints.
        PlayerHealthPoints = PlayerPrefs.HasKey("Player HealthPoints") ? PlayerPrefs.GetFloat("Player HealthPoints") : 10;

        // Player ActionPoints.
        PlayerActionPoints = PlayerPrefs.HasKey("Player ActionPoints") ? PlayerPrefs.GetInt("Player ActionPoints") : 3;

        // Player InventoryList.
        PlayerInventoryList = PlayerPrefsX.GetIntArray("Player Inventory List", (int)InventoryItem.axe, 1);
        // The inventory lists are parallel arrays, with one index per item.
        PlayerInventoryListCounter = PlayerPrefsX.GetIntArray("Player Inventory List Counter", 1, 1);
        PlayerInventoryListParameter = PlayerPrefsX.GetIntArray("Player Inventory List Parameter", 0, 1);

        // Player Gold.
        PlayerGold = PlayerPrefs.HasKey("Player Gold") ? PlayerPrefs.GetInt("Player Gold") : 0;

        // Player Battle Card List.
        PlayerBattleCardList = PlayerPrefsX.GetIntArray("Player Battle Card List", 0, 0);
        PlayerBattleCardListCounter = PlayerPrefsX.GetIntArray("Player Battle Card List Counter", 0, 0);

        // Monster States.
        MonsterStates = PlayerPrefs.HasKey("Monster States Level " + CurrentLevel) ?
            PlayerPrefsX.GetIntArray("Monster States Level " + CurrentLevel) : new int[0];



        // Create blank data (if data doesn't already exist).
        if (!PlayerPrefs.HasKey("Total Play Time")) {
            // Only this key is written on the first run. All other keys stay absent, so their
            // defaults apply on every read until they are saved.
            PlayerPrefs.SetInt("Total Play Time", 0);
        }
    }
    
    // Save player data.
    public void SaveGameData() {

        // 1) Get In-Game GUI script.
        if (inGameGUIScript == null) {
            GameObject inGameGUIObject = GameObject.Find("In-Game GUI");
            if (inGameGUIObject != null) {
                inGameGUIScript = inGameGUIObject.GetComponent<InGameGUI>();
            }
        }

        // 2) Save game data.
        if ((inGameGUIScript != null) && !inGameGUIScript.CombatMode && !inGameGUIScript.SavingDisabled) {

            // 2.1) Player Data.
            GameObject playerObject = GameObject.Find("Dwarf");
            if (playerObject != null) {
                PlayerControls playerScript = playerObject.GetComponent<PlayerControls>();
                playerScript.SavePlayerData();
            }

            // 2.2) Dungeon Manager.
            GameObject dungeonManagerObject = GameObject.Find("Dungeon Manager");
            if (dungeonManagerObject != null) {
                DungeonManager dungeonManagerScript = dungeonManagerObject.GetComponent<DungeonManager>();
                dungeonManagerScript.SaveDungeonData();
            }

            // Refresh data
            if (ShowDebug) { InitGameData(); }
        }
    }

    // Get player data.
    public void LoadGameData() {

        // Refresh data
        InitGameData();
    }

    // Reset player data.
    public void ResetGameData() {
        // Reset to defaults.
        // Deletes all PlayerPrefs.
        PlayerPrefs.DeleteAll();
        // DeleteAll removes every PlayerPrefs key, including ShowCredits, and the defaults are
        // then applied again.
        InitGameData();
    }

    // Save new level.
    public void SaveNewLevel() {
        // Load next level.
        CurrentLevel++;

        // Return to first level.
        if (CurrentLevel > 2) {
            // Levels cycle 1 → 2 → 1. The field is incremented even if SaveGameData then skips
            // saving.
            CurrentLevel = 1;
        }

        // Save data.
        SaveGameData();
    }
}
