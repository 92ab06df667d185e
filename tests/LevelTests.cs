/*
 * Plays Level1 and the main menu through Game as a person would: pressing buttons, clicking tiles,
 * doors and on-screen text, and waiting set times. It then checks the scene objects, the GUI
 * records of the last frame and PlayerPrefs. Game.Level passes the intro with Submit and waits out
 * the fade, while LevelStart uses the bare constructor to watch that intro. Every test starts from
 * a fresh save, and later steps in a test build on the state that earlier steps left.
 */
using UnityEngine;
using Xunit;

// A level's start, walking, doors and rooms, the map, the in-game menu,
// saving and continuing, level events and music
public class LevelTests
{
	[Fact]
	public void LevelStart()
	{
		// The bare constructor stops at the intro text, so the HUD is not yet drawn and the screen
		// stays black.
		Game game = new Game("Level1");
		Material fade = Game.Object("Fade To Black Plane").renderer.material;
		Assert.True(game.Shows("Level 1: the Red Fangs' prison. Take back your gold."));
		Assert.False(game.Shows("Health Icon"));
		game.Wait(1);
		// The alpha is still 1 a second in, because the fade waits for Submit.
		Assert.Equal(1f, fade.color.a);

		game.Press("Submit");
		game.Wait(0.5f);
		// Half a second into the fade, the alpha lies between 0.2 and 0.8, so the screen is
		// neither black nor clear.
		Assert.InRange(fade.color.a, 0.2f, 0.8f);
		game.Wait(1);
		Assert.True(game.Shows("Health Icon"));
		// The gold label is read only if the gold icon is drawn; otherwise the null fails the
		// check.
		Assert.Equal("0", game.Shown("Gold Icon") != null ? Host.Screen.Find(r => r.Style == "Clean Label 1").Text : null);
		Assert.NotNull(Host.Screen.Find(r => r.Style == "Menu Button"));
		Assert.NotNull(Host.Screen.Find(r => r.Style == "Map Button"));
		Assert.NotNull(Host.Screen.Find(r => r.Style == "Inventory Button"));
	}

	[Fact]
	public void Walking()
	{
		Game game = Game.Level(1);
		game.Tile(2, -2);
		game.Wait(0.4f);
		Vector3 p = Game.Dwarf.transform.position;
		// At 0.4 s he is expected on x = 0 or z = 0, that is, moving along one axis at a time
		// rather than diagonally.
		Assert.True(p.x == 0 || Mathf.Abs(p.z) < 0.01f, "off the tile lines: " + p);
		game.Wait(2);
		Assert.Equal(new Vector3(2, 0, -2), Game.DwarfTile);
		// Once the walk ends he is back in combat stance.
		Assert.Equal(PlayerState.combatstance, Game.Dwarf.State);

		// North first, then west, where the barrel stops him on the tile before it
		game.Tile(-3, 0);
		game.Wait(3);
		Assert.Equal(new Vector3(-1, 0, 0), Game.DwarfTile);
		// A yaw of 270 degrees faces -x, which is west here.
		Assert.Equal(270f, Game.Dwarf.transform.eulerAngles.y);
	}

	[Fact]
	public void DoorsAndRooms()
	{
		Game game = Game.Level(1);
		PortalManager door = Game.Get<PortalManager>("Dungeon/Rooms/Room 0, 0/Door East/Portal");
		game.ClickDoor("Dungeon/Rooms/Room 0, 0/Door East");
		game.Wait(2);
		Assert.Equal(DoorState.open, door.State);

		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door East");
		// The room left behind is deactivated, and the corridor entered shows on the minimap.
		Assert.False(Game.Object("Dungeon/Rooms/Room 0, 0").active);
		Assert.True(Game.Object("Dungeon/Minimap/Corridor horizontal 0, 0").renderer.enabled);

		// The locked door opens only with the key, which is used up
		PortalManager lockedDoor = Game.Get<PortalManager>("Dungeon/Corridors/Corridor horizontal 0, 0/Door East/Portal");
		// Two clicks, each with time to walk up and try the door, still leave it locked without
		// the key.
		game.ClickDoor("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		game.Wait(3);
		game.ClickDoor("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		game.Wait(1);
		Assert.Equal(DoorState.locked, lockedDoor.State);

		game.GoThrough("Dungeon/Corridors/Corridor horizontal 0, 0/Door West");
		// Goes back to fetch the key from the start chest before trying the door again.
		game.OpenStartChest();
		Assert.Contains(InventoryItem.key, Game.Dwarf.InventoryList);
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door East");
		game.GoThrough("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		Assert.DoesNotContain(InventoryItem.key, Game.Dwarf.InventoryList);
		// Entering Room 1, 0 wakes the skeleton and puts the GUI in combat mode.
		Assert.True(Game.Object("Skeleton").active);
		Assert.True(Game.Gui.CombatMode);
	}

	[Fact]
	public void Map()
	{
		Game game = Game.Level(1);
		game.Press("Map");
		Assert.Equal(GameModeOption.map, Game.Gui.GameMode);
		GameObject view = Game.Object("Minimap View");
		Assert.True(view.active);
		Assert.True(Game.Object("Dungeon/Minimap/Room 0, 0").renderer.enabled);
		Assert.False(Game.Object("Dungeon/Minimap/Room 1, 0").renderer.enabled);

		Vector3 before = view.transform.position;
		// Dragging across the screen pans the minimap view.
		game.Drag(500, 400, 600, 300);
		Assert.NotEqual(before, view.transform.position);

		game.Press("Menu / Close");
		Assert.Equal(GameModeOption.play, Game.Gui.GameMode);
		Assert.False(view.active);
	}

	[Fact]
	public void InGameMenu()
	{
		Game game = Game.Level(1);
		game.OpenStartChest();
		Assert.Equal(TreasureChestState.open, Game.Get<TreasureChest>("Treasure Chest").State);

		// A click at this spot opens the in-game menu, and Resume returns to play.
		game.Click(952, 66);
		Assert.Equal(GameModeOption.ingamemenu, Game.Gui.GameMode);
		game.ClickOn("Resume");
		Assert.Equal(GameModeOption.play, Game.Gui.GameMode);

		game.Click(952, 66);
		// Restart Level asks for confirmation. Back returns to the menu, while Confirm reloads
		// Level1 with the chest shut and the gold back to 0, so the opened chest is not kept.
		game.ClickOn("Restart Level");
		game.ClickOn("Back");
		Assert.True(game.Shows("Resume"));
		game.ClickOn("Restart Level");
		game.ClickOn("Confirm");
		game.Wait(0.1f);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(TreasureChestState.closed, Game.Get<TreasureChest>("Treasure Chest").State);
		Assert.Equal(0, Game.Dwarf.Gold);

		game.Press("Submit");
		game.Wait(1.5f);
		game.Press("Menu / Close");
		game.ClickOn("Main Menu");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Leaving to the main menu saves the current level as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("Current Level"));
	}

	[Fact]
	public void SavingAndContinuing()
	{
		Game game = Game.Level(1);
		game.OpenStartChest();
		game.Tile(1, -2);
		game.Wait(2);
		game.Press("Menu / Close");
		game.ClickOn("Main Menu");
		// Leaving to the menu also saves the play time, which is above 0 after the walk.
		Assert.True(PlayerPrefs.GetInt("Total Play Time") > 0);

		// Continue reloads the saved level and restores where he stood, his gold, loadout and key,
		// the open chest and its event flag.
		game.ClickOn("Continue");
		game.Wait(2.5f);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(new Vector3(1, 0, -2), Game.DwarfTile);
		Assert.Equal(320, Game.Dwarf.Gold);
		Assert.Equal(PlayerLoadOut.dualaxe, Game.Dwarf.LoadOut);
		Assert.Contains(InventoryItem.key, Game.Dwarf.InventoryList);
		Assert.Equal(TreasureChestState.open, Game.Get<TreasureChest>("Treasure Chest").State);
		Assert.True(Game.Get<LevelEvents>("LevelEvents").ChestEventDone[0]);

		// The debug view, turned on as the inspector does, lists the saved data
		game.Player.Execute("set GameDataManager ShowDebug true");
		// Submit passes the intro before the debug text is read.
		game.Press("Submit");
		game.Wait(1.5f);
		Assert.Contains("Player Gold: 320", Host.Screen.Find(r => r.Text != null && r.Text.StartsWith("Total Play Time")).Text);
	}

	[Fact]
	public void LevelEvents()
	{
		// Entering Room 1, 0: its tutorial text, and the game waits, combat or not
		Game game = Game.Level(1);
		game.OpenStartChest();
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door East");
		game.GoThrough("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		Assert.True(game.Shows("Monsters! Click one to walk up to it and attack. Moving and attacking cost action points; click your dwarf to end the turn."));
		// The tutorial text pauses the game until Submit, which then hands over to the player's
		// turn.
		Assert.Equal(GameModeOption.paused, Game.Gui.GameMode);
		game.Press("Submit");
		Assert.Equal(GameModeOption.playerturn, Game.Gui.GameMode);
		Assert.True(Game.Get<LevelEvents>("LevelEvents").RoomEventDone[0]);

		// To Room 2, 1 by the north: its event ends the level and the next one loads
		game = Game.Level(1);
		game.EnterFountainRoom();
		game.GoThrough("Dungeon/Rooms/Room 1, 1/Door East");
		// Each click gets 2.5 s, and after the second the dwarf should be in Room 2, 1, whose
		// event has loaded Level2.
		game.ClickDoor("Dungeon/Corridors/Corridor horizontal 1, 1/Door East");
		game.Wait(2.5f);
		game.ClickDoor("Dungeon/Corridors/Corridor horizontal 1, 1/Door East");
		game.Wait(2.5f);
		Assert.Equal("Level2", Application.loadedLevelName);
		// The play time is saved when the level ends.
		Assert.True(PlayerPrefs.GetInt("Total Play Time") > 0);
	}

	[Fact]
	public void Music()
	{
		Game game = Game.Level(1);
		MusicSource music = Game.Get<MusicSource>("MusicSource");
		// The intro plays once, unlooped, and within 7 s the looping theme has taken over.
		Assert.Equal("Level Theme 1 Intro", music.audio.clip.name);
		Assert.False(music.audio.loop);
		game.Wait(7);
		Assert.Equal("Level Theme 1", music.audio.clip.name);
		Assert.True(music.audio.loop);
		Assert.True(music.audio.isPlaying);

		// Entering Room 1, 1 fades it out over 3 s
		game.EnterFountainRoom();
		// Right after entering, the volume is mid-fade and the track still plays; 3 s later it has
		// stopped.
		Assert.InRange(music.audio.volume, 0.01f, 0.9f);
		Assert.True(music.audio.isPlaying);
		game.Wait(3);
		Assert.False(music.audio.isPlaying);

		// The title music fades quickly when a level is loaded from the menu
		game = new Game("MainMenu");
		// The menu's music source is read as a plain AudioSource before the level load replaces
		// the scene.
		AudioSource title = Game.Get<AudioSource>("MusicSource");
		game.ClickOn("New Game");
		game.Wait(1.2f);
		game.ClickOn("OK");
		game.Wait(0.4f);
		Assert.InRange(title.volume, 0.01f, 0.9f);
		game.Wait(0.5f);
		// A destroyed Unity object converts to false, so this checks that the title music source
		// is gone once the fade ends.
		Assert.False(title);
	}
}
