using UnityEngine;

public class DungeonManager : MonoBehaviour {

    // GameObjects
    public GameObject PlayerObject;

    // Scripts Attached
    public InGameGUI InGameGUIScript;
    public DungeonGenerator DungeonGeneratorScript;

    // Integers
    public int Level;

    // Private Members
    LevelEvents levelEventsScript;
    private bool levelEvents;

    // Strings
    public string IntroText;

    // 1) Start Room
    // Private Members
    private string tempStartRoomName;
    private GameObject tempStartRoom;
    // GameObjects
    public GameObject StartRoom;

    // 2) Active Room
    // Integers
    public int ActiveRoom;
    // GameObjects
    public GameObject ActiveRoomObject;

    // 3) Monsters
    // Public Arrays
    public Monster[] Monsters;
    // Private Arrays
    private int[] monsterStates;
    private Vector3[] monsterPositions;
    private string[] monsterInventoryLists;
    private string[] monsterInventoryListParameters;
    private int[] monsterGold;
        
    // 4) TreasureChests
    // Public Arrays
    public TreasureChest[] TreasureChests;
    // Private Arrays
    private int[] chestStates;

    // 5) BreakableObjects
    // Public Arrays
    public Breakable[] BreakableObjects;
    // Private Arrays
    private bool[] breakableStates;

    // 6) Levers/Switches
    // Public Arrays
    public Lever[] Switches;
    // Private Arrays
    private bool[] switchStates;
    private int[] switchRotations;

    // 7) Doors
    // Public Arrays
    public PortalManager[] Doors;
    
    void Awake () {

        // 3) Monsters
        // 3.1) Get all Monsters and store them in a list.
        GameObject[] monstersList = GameObject.FindGameObjectsWithTag("Monster");
        Monsters = new Monster[monstersList.Length];

        // 3.2) Setup properties
        int i = 0;
        foreach (GameObject item in monstersList) {
            Monsters[i] = item.GetComponent<Monster>();
            i++;
        }

        // 3.3) FILE I/O
        // 3.3.i) Setup private arrays.
        monsterStates = new int[Monsters.Length];
        monsterPositions = new Vector3[Monsters.Length];


        // 4) TreasureChests
        // 4.1) Get all TreasureChest objects and store them in a list.
        GameObject[] treasureChestList = GameObject.FindGameObjectsWithTag("TreasureChest");
        TreasureChests = new TreasureChest[treasureChestList.Length];

        // 4.2) Prepare to read/write treasure chest states.
        i = 0;
        foreach (GameObject item in treasureChestList) {
            TreasureChests[i] = item.GetComponent<TreasureChest>();
            i++;
        }

        // 4.3) Setup private arrays.
        chestStates = new int[TreasureChests.Length];


        // 5) BreakableObjects
        // 5.1) Get all BreakableObject objects and store them in a list.
        GameObject[] breakableObjectsList = GameObject.FindGameObjectsWithTag("Breakable");
        BreakableObjects = new Breakable[breakableObjectsList.Length];

        // 5.2) Prepare to read/write breakable object states.
        i = 0;
        foreach (GameObject item in breakableObjectsList) {
            BreakableObjects[i] = item.GetComponent<Breakable>();
            i++;
        }

        // 5.3) Setup private arrays.
        breakableStates = new bool[BreakableObjects.Length];


        // 6) Levers/Switches
        // 6.1) Setup private arrays.
        switchStates = new bool[Switches.Length];
        switchRotations = new int[Switches.Length];
                
        // 7) Load dungeon data.
        LoadDungeonData();
    }
    
    // Use this for initialization
	void Start () {
        // Get scripts.
        GameObject levelEventsObject = GameObject.Find("LevelEvents");
        if (levelEventsObject != null) {
            levelEventsScript = levelEventsObject.GetComponent<LevelEvents>();
            levelEvents = true;
        }
        
        // Set the Room that the Player starts in to Active.
        RoomManager roomManagerScript = StartRoom.GetComponent<RoomManager>();
        roomManagerScript.Activate();
        ActiveRoomObject = StartRoom;

        // Check for Monsters
        InGameGUIScript.CheckForMonsters();
	}

    // Update is called once per frame
	void Update () {
    }

    public void SetStartRoom() {
        StartRoom = GameObject.Find("Dungeon/Rooms/Room 0, 0");
    }

    public void SetActiveRoom(GameObject newActiveRoomObject) {
        ActiveRoomObject = newActiveRoomObject;

        // Check for event.
        if (levelEventsScript != null) {
            levelEventsScript.CheckRoomEvent(ActiveRoomObject);
        }

        // Check for Monsters
        InGameGUIScript.CheckForMonsters();
    }

    void OnTriggerEnter(Collider other) {
        // Destroy the bomb.
        Destroy(other.gameObject);
    }

    // FILE I/O
    /*
     * Saves the state of Monsters, TreasureChests and BreakableObjects.
     */
    public void SaveDungeonData() {

        // Save current level.
        PlayerPrefs.SetInt("Current Level", Level);

        // Save current room.
        if (ActiveRoomObject != null) {
            PlayerPrefs.SetString("Current Room", ActiveRoomObject.name);
        }


        // Monsters
        if (Monsters.Length > 0) {

            // Get Monster State and position.
            for (int i = 0; i < Monsters.Length; i++) {
                monsterStates[i] = (int)Monsters[i].State;
                monsterPositions[i] = Monsters[i].gameObject.transform.position;
            }

            // Save to player prefs.
            PlayerPrefsX.SetIntArray("Monster States Level " + Level, monsterStates);
            PlayerPrefsX.SetVector3Array("Monster Positions Level " + Level, monsterPositions);
        }

        // TreasureChests
        if (TreasureChests.Length > 0) {

            // Get TreasureChest State.
            for (int i = 0; i < TreasureChests.Length; i++) {
                chestStates[i] = (int)TreasureChests[i].State;
            }

            // Save to player prefs.
            PlayerPrefsX.SetIntArray("Treasure Chest States Level " + Level, chestStates);
        }

        // Breakable Objects
        if (BreakableObjects.Length > 0) {

            // Get BreakableObject State.
            for (int i = 0; i < BreakableObjects.Length; i++) {
                if (BreakableObjects[i] != null) {
                    breakableStates[i] = BreakableObjects[i].Broken;
                }
                else {
                    breakableStates[i] = false;
                }
            }

            // Save to player prefs.
            PlayerPrefsX.SetBoolArray("Breakable Object States Level " + Level, breakableStates);
        }

        // Levers/Switches
        if (Switches.Length > 0) {

            // Get States
            for (int i = 0; i < Switches.Length; i++) {
                switchStates[i] = Switches[i].Activated;
                switchRotations[i] = (int)Switches[i].BridgeStartRotation;
            }

            // Save to player prefs.
            PlayerPrefsX.SetBoolArray("Switch States Level " + Level, switchStates);
            PlayerPrefsX.SetIntArray("Switch Rotations Level " + Level, switchRotations);
        }

        // Level Events.
        if (levelEventsScript != null) {
            levelEventsScript.SaveEventData(Level);
        }
    }

    /*
     * Loads the state of Monsters, TreasureChests and BreakableObjects.
     */
    public void LoadDungeonData() {

        // Return to the saved room (if this is actually what the previous room is).
        if (Level == PlayerPrefs.GetInt("Current Level")) {
            tempStartRoomName = PlayerPrefs.GetString("Current Room");

            // If it's a room.
            if (tempStartRoomName.Contains("Room")) {
                tempStartRoomName = "Dungeon/Rooms/" + tempStartRoomName;
            }
            // Else, if it's a corridor.
            if (tempStartRoomName.Contains("Corridor")) {
                tempStartRoomName = "Dungeon/Corridors/" + tempStartRoomName;
            }

            // Find gameobject.
            tempStartRoom = GameObject.Find(tempStartRoomName);

            // Set
            if (tempStartRoom != null) {
                StartRoom = tempStartRoom;
            }
        }


        // Monsters
        if (Monsters.Length > 0) {
            
            // Has Monster states.
            if (PlayerPrefs.HasKey("Monster States Level " + Level)) {
                monsterStates = PlayerPrefsX.GetIntArray("Monster States Level " + Level);
                monsterPositions = PlayerPrefsX.GetVector3Array("Monster Positions Level " + Level);

                // Set the state of each monster.
                for (int i = 0; i < Monsters.Length; i++) {
                    Monsters[i].State = (MonsterState) monsterStates[i];
                    Monsters[i].CheckState();
                    Monsters[i].transform.position = monsterPositions[i];
                }
            }
        }

        // TreasureChests
        if (TreasureChests.Length > 0) {

            // Has Treasure Chest states.
            if (PlayerPrefs.HasKey("Treasure Chest States Level " + Level)) {
                chestStates =  PlayerPrefsX.GetIntArray("Treasure Chest States Level " + Level);

                // Set the state of each treasure chest.
                for (int i = 0; i < TreasureChests.Length; i++) {
                    TreasureChests[i].State = (TreasureChestState)chestStates[i];
                    TreasureChests[i].CheckState();
                }
            }
        }

        // Breakable Objects
        if (BreakableObjects.Length > 0) {

            // Has Breakable Object states.
            if (PlayerPrefs.HasKey("Breakable Object States Level " + Level)) {
                breakableStates = PlayerPrefsX.GetBoolArray("Breakable Object States Level " + Level);

                // Set the state of each breakable object.
                for (int i = 0; i < BreakableObjects.Length; i++) {
                    BreakableObjects[i].Broken = breakableStates[i];
                    BreakableObjects[i].CheckState();
                }
            }
        }

        // Levers/Switches
        if (Switches.Length > 0) {

            // Has Lever States
            if (PlayerPrefs.HasKey("Switch States Level " + Level)) {
                switchStates = PlayerPrefsX.GetBoolArray("Switch States Level " + Level);
                switchRotations = PlayerPrefsX.GetIntArray("Switch Rotations Level " + Level);

                // Set the state of each lever/switch.
                for (int i = 0; i < Switches.Length; i++) {
                    Switches[i].Activated = switchStates[i];
                    Switches[i].BridgeStartRotation = switchRotations[i];
                }
            }
        }

        // Level Events.
        GameObject levelEventsObject = GameObject.Find("LevelEvents");
        if (levelEventsObject != null) {
            levelEventsScript = levelEventsObject.GetComponent<LevelEvents>();
            levelEventsScript.LoadEventData(Level);
        }
    }

    /*
     * Clears Monster, TreasureChests and BreakableObjects data.
     */
    public void ClearDungeonData() {

        // Revert 'Current Level' back to last level.
        PlayerPrefs.SetInt("Current Level", Level-1);

        // Monsters
        if (Monsters.Length > 0) {
            PlayerPrefs.DeleteKey("Monster States Level " + Level);
            PlayerPrefs.DeleteKey("Monster Positions Level " + Level);
        }

        // TreasureChests
        if (TreasureChests.Length > 0) {
            PlayerPrefs.DeleteKey("Treasure Chest States Level " + Level);
        }

        // Breakable Objects
        if (BreakableObjects.Length > 0) {
            PlayerPrefs.DeleteKey("Breakable Object States Level " + Level);
        }

        // Levers/Switches
        if (Switches.Length > 0) {
            PlayerPrefs.DeleteKey("Switch States Level " + Level);
            PlayerPrefs.DeleteKey("Switch Rotations Level " + Level);
        }

        // Level Events.
        GameObject levelEventsObject = GameObject.Find("LevelEvents");
        if (levelEventsObject != null) {
            levelEventsScript = levelEventsObject.GetComponent<LevelEvents>();
            levelEventsScript.ClearEventData(Level);
        }
    }
}
