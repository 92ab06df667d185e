using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game started in the player's own scenes, from a fresh save unless asked otherwise, driven as a person plays it.
public class Game
{
	public readonly Player Player;

	public Game(string scene, bool freshSave = true)
	{
		// Deletes every saved key before the scene loads, so no gold, level or minimap state
		// carries over from an earlier test.
		if (freshSave) PlayerPrefs.DeleteAll();
		Player = new Player(scene);
	}

	// A level, past its intro text and the fade from black
	public static Game Level(int level, bool freshSave = true)
	{
		// The scene is named "Level" plus the number: Level(5) loads "Level5".
		Game game = new Game("Level" + level, freshSave);
		// Submit closes the intro text; the 1.5 s cover the fade from black.
		game.Press("Submit");
		game.Wait(1.5f);
		return game;
	}

	public void Click(float x, float y) { Player.Click(x, y); }
	public void Tile(float x, float z) { Player.Tile(x, z); }
	public void Press(string button) { Player.Press(button); }
	public void Wait(float seconds) { Player.Wait(seconds); }
	public void Drag(float x1, float y1, float x2, float y2) { Player.Drag(x1, y1, x2, y2); }

	// What the last frame drew with this text or texture, or null
	public GUIRecord Shown(string textOrTexture)
	{
		// The first record that matches; a later one with the same text or texture is never
		// returned.
		return Host.Screen.Find(r => r.Text == textOrTexture || r.Texture == textOrTexture);
	}

	public bool Shows(string textOrTexture)
	{
		return Shown(textOrTexture) != null;
	}

	// Clicks the middle of what the screen shows with this text or texture
	public void ClickOn(string textOrTexture)
	{
		GUIRecord record = Shown(textOrTexture);
		// Fails with the name of what is missing instead of a null reference.
		Assert.True(record != null, textOrTexture + " is not on the screen");
		Click(record.Rect.x + record.Rect.width / 2, record.Rect.y + record.Rect.height / 2);
	}

	public static GameObject Object(string nameOrPath)
	{
		GameObject found = Player.FindObject(nameOrPath);
		Assert.True(found != null, "no object " + nameOrPath);
		return found;
	}

	public static T Get<T>(string nameOrPath) where T : Component
	{
		return Object(nameOrPath).GetComponent<T>();
	}

	public static PlayerControls Dwarf { get { return Get<PlayerControls>("Dwarf"); } }
	public static InGameGUI Gui { get { return Get<InGameGUI>("In-Game GUI"); } }
	public static DungeonManager Dungeon { get { return Get<DungeonManager>("Dungeon Manager"); } }

	// Where the dwarf stands, to the tile
	public static Vector3 DwarfTile
	{
		get
		{
			Vector3 p = Dwarf.transform.position;
			// Rounds x and z and drops the height: (12.4, 0.3, 0.6) gives (12, 0, 1).
			return new Vector3(Mathf.Round(p.x), 0, Mathf.Round(p.z));
		}
	}

	// Clicks a door where it stands, on the side of the room the dwarf is in
	public void ClickDoor(string doorPath)
	{
		Transform portal = Object(doorPath + "/Portal").transform;
		// 0.1 back against the portal's forward lands on the tile on the dwarf's side.
		Vector3 p = portal.position - 0.1f * portal.forward;
		Tile(p.x, p.z);
	}

	// Clicks the door until the dwarf has walked through it into the next room
	public void GoThrough(string doorPath)
	{
		PortalManager door = Get<PortalManager>(doorPath + "/Portal");
		// A first click may only walk him up or open the door; at most four clicks, 10 s in all,
		// before the assert reports where he is.
		for (int i = 0; i < 4 && Dungeon.ActiveRoomObject != door.DestinationRoom; i++)
		{
			ClickDoor(doorPath);
			Wait(2.5f);
		}
		Assert.Equal(door.DestinationRoom, Dungeon.ActiveRoomObject);
	}

	// In Room 0, 1: flips the lever, and once the bridge has risen or turned walks over it to the chasm's east side
	public void CrossChasm()
	{
		Tile(-2, 14);
		// The 9 s cover the walk to the lever and the bridge's whole movement.
		Wait(9);
		Tile(2, 13);
		Wait(3);
		Assert.Equal(new Vector3(2, 0, 13), DwarfTile);
	}

	// Through Room 0, 1 and over its bridge into Room 1, 1 (shooter, fountain, dead guard, torch)
	public void EnterFountainRoom()
	{
		GoThrough("Dungeon/Rooms/Room 0, 0/Door North");
		GoThrough("Dungeon/Corridors/Corridor vertical 0, 0/Door North");
		CrossChasm();
		GoThrough("Dungeon/Rooms/Room 0, 1/Door East");
		GoThrough("Dungeon/Corridors/Corridor horizontal 0, 1/Door East");
	}

	// Opens the chest of the start room and closes the text of its event
	public void OpenStartChest()
	{
		Tile(-2, 2);
		Wait(2.5f);
		Press("Submit");
		Wait(1);
	}

	// From the start room, with the chest's key, through the locked door into Room 1, 0 and past its tutorial text
	public void EnterSkeletonRoom()
	{
		OpenStartChest();
		GoThrough("Dungeon/Rooms/Room 0, 0/Door East");
		GoThrough("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		// Closes the room's tutorial text, which keeps the game paused.
		Press("Submit");
		Wait(0.5f);
	}
}
