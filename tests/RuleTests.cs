/*
 * Checks single rules apart from normal play: a room event fires only once, each level's first
 * music track, and PlayerPrefsX's round trips and defaults. It ends with a level loaded from a
 * save that holds none of the player's keys.
 */
using UnityEngine;
using Xunit;

// The rules that levels, events, music and saving rest on
public class RuleTests
{
	[Fact]
	public void EventRunsOnlyOnce()
	{
		Game game = Game.Level(1);
		LevelEvents events = Game.Get<LevelEvents>("LevelEvents");
		GameObject room = Game.Object("Dungeon/Rooms/Room 1, 0");
		// Called directly, without entering the room, the event pauses the game; as no combat
		// starts, Submit returns to plain play.
		events.CheckRoomEvent(room);
		Assert.Equal(GameModeOption.paused, Game.Gui.GameMode);
		game.Press("Submit");
		Assert.Equal(GameModeOption.play, Game.Gui.GameMode);
		// A second call shows nothing and leaves play running.
		events.CheckRoomEvent(room);
		game.Wait(0.1f);
		Assert.Equal(GameModeOption.play, Game.Gui.GameMode);
		Assert.False(game.Shows("OK"));
	}

	[Fact]
	public void EachLevelLoadsItsTrack()
	{
		// Index 0 is unused, so firstTrack[level] lines up with the level numbers 1 to 9.
		string[] firstTrack = { null, "Level Theme 1 Intro", "Level Theme 1 Intro", "Level Theme 1 Intro", "Level Theme 1 Intro",
			"Boss Hall 1", "Snow Theme", "Level Theme 2 Intro", "Level Theme 2 Intro", "Boss Hall 2 Intro" };
		for (int level = 1; level <= 9; level++)
		{
			Game.Level(level);
			Assert.Equal(firstTrack[level], Game.Get<MusicSource>("MusicSource").MusicTracks[0].name);
		}
	}

	[Fact]
	public void ReloadRestoresSavedData()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefsX.SetIntArray("ints", new int[] { 3, -1, 8 });
		PlayerPrefsX.SetIntArray("none", new int[0]);
		PlayerPrefsX.SetBoolArray("bools", new bool[] { true, false });
		PlayerPrefsX.SetVector3("v", new Vector3(1.5f, -2, 0.1f));
		PlayerPrefsX.SetVector3Array("vs", new Vector3[] { Vector3.up, new Vector3(0.25f, 0, -7) });
		PlayerPrefsX.SetBool("b", true);
		Assert.Equal(new int[] { 3, -1, 8 }, PlayerPrefsX.GetIntArray("ints"));
		// A stored empty array comes back empty, even when a default and a size are given.
		Assert.Empty(PlayerPrefsX.GetIntArray("none", 5, 2));
		Assert.Equal(new bool[] { true, false }, PlayerPrefsX.GetBoolArray("bools"));
		Assert.Equal(new Vector3(1.5f, -2, 0.1f), PlayerPrefsX.GetVector3("v"));
		Assert.Equal(new Vector3[] { Vector3.up, new Vector3(0.25f, 0, -7) }, PlayerPrefsX.GetVector3Array("vs"));
		Assert.True(PlayerPrefsX.GetBool("b"));

		// Missing keys: the defaults a new game starts from
		Assert.Equal(new int[] { 8 }, PlayerPrefsX.GetIntArray("Player Inventory List", 8, 1));
		// With a missing key, the array holds size copies of the default; with neither given, it
		// is empty.
		Assert.Equal(new int[] { 1, 1 }, PlayerPrefsX.GetIntArray("x", 1, 2));
		Assert.Empty(PlayerPrefsX.GetIntArray("x"));
		Assert.Empty(PlayerPrefsX.GetBoolArray("x"));
		Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("x"));
		Assert.False(PlayerPrefsX.GetBool("x"));

		// Loaded without a fresh save, the level finds only these test keys, so the dwarf starts
		// from the defaults: one axe, the axe loadout and 10 health.
		Game.Level(1, false);
		Assert.Equal(PlayerLoadOut.axe, Game.Dwarf.LoadOut);
		Assert.Equal(new[] { InventoryItem.axe }, Game.Dwarf.InventoryList);
		Assert.Equal(10, Game.Dwarf.HealthPoints);
	}
}
