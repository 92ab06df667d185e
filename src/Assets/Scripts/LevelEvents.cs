/*
 * Runs one-shot scripted events (tutorial or dialog text, cutscene log, end of level, music
 * changes, disabling saves) when rooms, monsters, treasure chests or breakable objects report in,
 * and persists which events have fired for each level. Each category is four parallel arrays: the
 * scene object, its event type, an int parameter and a done flag at the same index. The Check
 * methods match the reported object, call TriggerEvent for entries not yet done and store the
 * returned flag. SaveEventData, LoadEventData and ClearEventData write, read and delete those done
 * flags in PlayerPrefs under keys built from the category and the level number.
 */
using UnityEngine;

public class LevelEvents : MonoBehaviour
{
	
	/// <summary>
	/// Rooms, RoomEvents, RoomEventParameters and RoomEventDone are read at the same index, so the
	/// three companion arrays must be at least as long as Rooms or CheckRoomEvent throws an index
	/// error.
	/// </summary>
	public GameObject[] Rooms;
	public EventType[] RoomEvents;
	public int[] RoomEventParameters;
	public bool[] RoomEventDone;

	/// <summary>
	/// Same parallel-array layout as the room arrays, keyed by Monsters' indices.
	/// </summary>
	public GameObject[] Monsters;
	public EventType[] MonsterEvents;
	public int[] MonsterEventParameters;
	public bool[] MonsterEventDone;
	
	private Monster monsterScript;

	public GameObject[] TreasureChests;
	public EventType[] ChestEvents;
	public int[] ChestEventParameters;
	public bool[] ChestEventDone;

	public GameObject[] BreakableObjects;
	public EventType[] BreakableEvents;
	public int[] BreakableEventParameters;
	public bool[] BreakableEventDone;
	
	/// <summary>
	/// Filled in Start; the tutorial and dialog events call it, so they must not fire before Start
	/// has run.
	/// </summary>
	private TutorialManager tutorialManagerScript;
	private MusicManager musicSourceManagerScript;
	private GameObject inGameGUIObject;

	// Use this for initialization
	void Start () {
		// The TutorialManager must be on the same GameObject as this component.
		tutorialManagerScript = this.gameObject.GetComponent<TutorialManager>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void CheckRoomEvent(GameObject roomObject)
	{
		// The loop does not stop at the first match, so an object listed at several indices fires
		// every pending entry, in index order, in one call.
		for(int a = 0; a < Rooms.Length; a++)
		{
			if(Rooms[a] == roomObject && !RoomEventDone[a])
			{
				// RoomEventDone[a] is false here, and TriggerEvent returns true for every type,
				// including types with no case, so each entry fires at most once until the flags
				// are reloaded or reset.
				RoomEventDone[a] = TriggerEvent(RoomEvents[a], RoomEventParameters[a], RoomEventDone[a]);
			}
		}
	}

	public void CheckMonsterEvent(GameObject monsterObject)
	{
		for(int a = 0; a < Monsters.Length; a++)
		{
			if(Monsters[a] == monsterObject && !MonsterEventDone[a])
			{
				MonsterEventDone[a] = TriggerEvent(MonsterEvents[a], MonsterEventParameters[a], MonsterEventDone[a]);
			}
		}
	}

	public void CheckTreasureChestEvent(GameObject chestObject)
	{
		for(int a = 0; a < TreasureChests.Length; a++)
		{
			if(TreasureChests[a] == chestObject && !ChestEventDone[a])
			{
				ChestEventDone[a] = TriggerEvent(ChestEvents[a], ChestEventParameters[a], ChestEventDone[a]);
			}
		}
	}
	
	public void CheckBreakableObjectEvent(GameObject breakableObject)
	{
		for(int a = 0; a < BreakableObjects.Length; a++)
		{
			if(BreakableObjects[a] == breakableObject && !BreakableEventDone[a])
			{
				BreakableEventDone[a] = TriggerEvent(BreakableEvents[a], BreakableEventParameters[a], BreakableEventDone[a]);
			}
		}
	}
	
	/// <summary>
	/// When eDone is already true it does nothing and returns true; otherwise it runs the action
	/// for eType using eParam and then returns true, so the result is true on both paths.
	/// </summary>
	public bool TriggerEvent(EventType eType, int eParam, bool eDone)
	{
		if(!eDone)
		{
			switch(eType)
			{
				case EventType.tutorialtext:
					tutorialManagerScript.ShowTutorial(eParam);
					break;
				// Dialog text goes through the same tutorial display as tutorial text, with eParam
				// as the entry passed to ShowTutorial.
				case EventType.dialogtext:
					tutorialManagerScript.ShowTutorial(eParam);
					break;
				case EventType.cutscene:
					Debug.Log("Playing cutscene " + eParam + ".");
					break;
				case EventType.endoflevel:
					// The music object is destroyed before the scene change, so no music from this
					// level carries on into the next scene.
					GameObject musicSource = GameObject.Find("MusicSource");
					if(musicSource != null)
					{
						Destroy(musicSource);
					}
					inGameGUIObject = GameObject.Find("In-Game GUI");
					if(inGameGUIObject != null)
					{
						InGameGUI inGameGUIScript = inGameGUIObject.GetComponent<InGameGUI>();
						// Session data is saved before the load request, so it reflects the state
						// before the next scene.
						inGameGUIScript.SaveSessionData();
					}
					// eParam is the index of the scene to load.
					Application.LoadLevel(eParam);
					break;
				case EventType.playmusic:
					// Each music event looks up "In-Game GUI" by name and calls its MusicManager.
					// If that object is missing, nothing plays, but the event is still marked
					// done.
					inGameGUIObject = GameObject.Find("In-Game GUI");
					if(inGameGUIObject != null)
					{
						musicSourceManagerScript = inGameGUIObject.GetComponent<MusicManager>();
						musicSourceManagerScript.PlayMusic(eParam);
					}
					break;
				case EventType.playmusiconce:
					inGameGUIObject = GameObject.Find("In-Game GUI");
					if(inGameGUIObject != null)
					{
						musicSourceManagerScript = inGameGUIObject.GetComponent<MusicManager>();
						musicSourceManagerScript.PlayMusicOnce(eParam);
					}
					break;
				case EventType.playmusiconceandnextloop:
					inGameGUIObject = GameObject.Find("In-Game GUI");
					if(inGameGUIObject != null)
					{
						musicSourceManagerScript = inGameGUIObject.GetComponent<MusicManager>();
						musicSourceManagerScript.PlayMusicOnceAndNextLoop(eParam);
					}
					break;
				case EventType.fademusic:
					inGameGUIObject = GameObject.Find("In-Game GUI");
					if(inGameGUIObject != null)
					{
						musicSourceManagerScript = inGameGUIObject.GetComponent<MusicManager>();
						musicSourceManagerScript.FadeMusic();
					}
					break;
				case EventType.disablesaving:
					inGameGUIObject = GameObject.Find("In-Game GUI");
					if(inGameGUIObject != null)
					{
						InGameGUI inGameGUIScript = inGameGUIObject.GetComponent<InGameGUI>();
						// Sets the flag on InGameGUI. The log line runs only when the GUI object
						// was found.
						inGameGUIScript.SavingDisabled = true;
						Debug.Log("Disabled saving.");
					}
					break;
			}
			// Reached whichever case ran, or none, so unknown or failed actions also count as
			// done.
			eDone = true;
		}
		return eDone;
	}
	
	/// <summary>
	/// Empty done arrays are skipped, so a category with no entries leaves no key. For example,
	/// level 3 with two rooms writes only "Room Events Level 3" when the other arrays are empty.
	/// </summary>
	public void SaveEventData(int Level)
	{
		if(RoomEventDone.Length > 0)
		{
			PlayerPrefsX.SetBoolArray("Room Events Level " + Level, RoomEventDone);
		}
		if(MonsterEventDone.Length > 0)
		{
			PlayerPrefsX.SetBoolArray("Monster Events Level " + Level, MonsterEventDone);
		}
		if(ChestEventDone.Length > 0)
		{
			PlayerPrefsX.SetBoolArray("Chest Events Level " + Level, ChestEventDone);
		}
		if(BreakableEventDone.Length > 0)
		{
			PlayerPrefsX.SetBoolArray("Breakable Events Level " + Level, BreakableEventDone);
		}
	}
	
	/// <summary>
	/// Runs only when at least one of the four keys exists, so a first visit keeps the flags set in
	/// the inspector. When it runs, all four arrays are replaced, and their lengths come from the
	/// saved data, so they must match the object arrays' lengths.
	/// </summary>
	public void LoadEventData(int Level)
	{
		if(PlayerPrefs.HasKey("Room Events Level " + Level) || PlayerPrefs.HasKey("Monster Events Level " + Level) ||
			PlayerPrefs.HasKey("Chest Events Level " + Level) || PlayerPrefs.HasKey("Breakable Events Level " + Level))
		{
			RoomEventDone = PlayerPrefsX.GetBoolArray("Room Events Level " + Level);
			MonsterEventDone = PlayerPrefsX.GetBoolArray("Monster Events Level " + Level);
			ChestEventDone = PlayerPrefsX.GetBoolArray("Chest Events Level " + Level);
			BreakableEventDone = PlayerPrefsX.GetBoolArray("Breakable Events Level " + Level);
		}
	}
	
	public void ClearEventData(int Level)
	{
		// Deletes all four keys for the level whenever any one of them exists, which makes the
		// next LoadEventData keep the inspector flags.
		if(PlayerPrefs.HasKey("Room Events Level " + Level) || PlayerPrefs.HasKey("Monster Events Level " + Level) ||
			PlayerPrefs.HasKey("Chest Events Level " + Level) || PlayerPrefs.HasKey("Breakable Events Level " + Level))
		{
			PlayerPrefs.DeleteKey("Room Events Level " + Level);
			PlayerPrefs.DeleteKey("Monster Events Level " + Level);
			PlayerPrefs.DeleteKey("Chest Events Level " + Level);
			PlayerPrefs.DeleteKey("Breakable Events Level " + Level);
		}
	}
	
}
