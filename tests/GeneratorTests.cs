/*
 * Loads Level1 into a reset host with the save cleared and checks what DungeonGenerator built: the
 * counts of rooms and corridors, the start room's walls, doors, floor and minimap tile, and room
 * sizes within the generator's bounds. It also checks that a reset followed by a regeneration
 * gives back the same 13 pieces. Doors are checked as twin pairs. The minimap's found state is
 * followed through reloads, kept per level, and restored from a saved array shorter than the
 * dungeon. Each test builds its own level, since the engine world is shared and static.
 */
using UnityEngine;
using System.Collections.Generic;
using Xunit;

// The level designer's dungeon generator (DungeonGenerator), on the player's Level1 as built, before it starts
public class GeneratorTests
{
	/// <summary>
	/// Clears the prefs, registers the scenes and resets the host before loading, so each test
	/// starts from an empty world and an empty save.
	/// </summary>
	static DungeonGenerator BuiltLevel()
	{
		PlayerPrefs.DeleteAll();
		Scenes.Register();
		Host.Reset();
		Host.Load("Level1");
		return Game.Get<DungeonGenerator>("Dungeon");
	}

	[Fact]
	public void DungeonGenerator()
	{
		DungeonGenerator generator = BuiltLevel();
		Assert.Equal(6, GameObject.FindGameObjectsWithTag("Room").Length);
		Assert.Equal(7, GameObject.FindGameObjectsWithTag("Corridor").Length);

		// Room 0, 0 has doors east and north, walls south and west, a floor of its size and a minimap tile
		RoomManager start = Game.Get<RoomManager>("Dungeon/Rooms/Room 0, 0");
		Assert.NotNull(start.DoorEastWall);
		Assert.NotNull(start.DoorNorthWall);
		Assert.Null(GameObject.Find("Dungeon/Rooms/Room 0, 0/Wall East"));
		Assert.NotNull(GameObject.Find("Dungeon/Rooms/Room 0, 0/Wall South"));
		Assert.NotNull(GameObject.Find("Dungeon/Rooms/Room 0, 0/Wall West"));
		Assert.NotNull(GameObject.Find("Dungeon/Rooms/Room 0, 0/Floor 6x5"));
		Assert.Equal(24, Game.Object("Dungeon/Minimap/Room 0, 0").layer);
		foreach (GameObject room in GameObject.FindGameObjectsWithTag("Room"))
		{
			// Each room's collision object is named after its RoomNumber, and its x scale is taken
			// as the room's size, so it must lie within MinRoomSize and MaxRoomSize.
			Vector3 size = room.transform.FindChild("Room " + room.GetComponent<RoomManager>().RoomNumber + " Collision Object").localScale;
			Assert.InRange(size.x, generator.MinRoomSize, generator.MaxRoomSize);
		}
		Assert.Contains(GameObject.FindGameObjectsWithTag("Monster"), monster => monster.name == "Werewolf in Room 2, 1");

		// ResetDungeon removes the rooms and the minimap objects, and regenerating gives back 6 +
		// 7 = 13 pieces.
		generator.ResetDungeon();
		Assert.Empty(GameObject.FindGameObjectsWithTag("Room"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Minimap"));
		generator.GenerateDungeon();
		Assert.Equal(13, GameObject.FindGameObjectsWithTag("Room").Length + GameObject.FindGameObjectsWithTag("Corridor").Length);
	}

	[Fact]
	public void GeneratedDoorsLinkBothRooms()
	{
		BuiltLevel();
		List<PortalManager> doors = new List<PortalManager>();
		foreach (GameObject door in GameObject.FindGameObjectsWithTag("Door")) doors.Add(door.GetComponentInChildren<PortalManager>());
		// The 28 doors, each matched below by a twin, make 14 pairs.
		Assert.Equal(28, doors.Count);
		foreach (PortalManager door in doors)
		{
			// A portal sits under its door, which sits under its room, so the portal's grandparent
			// is the room it leaves from.
			Assert.Equal(door.transform.parent.parent.gameObject, door.DepartureRoom);
			// The twin leads back the other way and stands within 0.01 of the same spot, so the
			// two sides of one doorway link each other.
			Assert.Contains(doors, d => d.DepartureRoom == door.DestinationRoom && d.DestinationRoom == door.DepartureRoom
				&& Vector3.Distance(d.transform.position, door.transform.position) < 0.01f);
		}
	}

	[Fact]
	public void FoundRoomsAreSavedPerLevel()
	{
		Game game = Game.Level(1);
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door North");
		Assert.True(Game.Object("Dungeon/Minimap/Corridor vertical 0, 0").renderer.enabled);
		Assert.False(Game.Object("Dungeon/Minimap/Room 0, 1").renderer.enabled);

		game.GoThrough("Dungeon/Corridors/Corridor vertical 0, 0/Door North");
		Assert.True(Game.Object("Dungeon/Minimap/Room 0, 1/Door East").renderer.enabled);

		// After the reload the found room shows with its doors' tiles, the rooms not found stay hidden
		game = Game.Level(1, false);
		Assert.True(Game.Object("Dungeon/Minimap/Corridor vertical 0, 0").renderer.enabled);
		Assert.True(Game.Object("Dungeon/Minimap/Room 0, 1/Door East").renderer.enabled);
		Assert.False(Game.Object("Dungeon/Minimap/Room 1, 1").renderer.enabled);
		// Level 2 keeps its own states, so the corridor found in Level 1 is hidden there.
		game = Game.Level(2, false);
		Assert.False(Game.Object("Dungeon/Minimap/Corridor vertical 0, 0").renderer.enabled);

		// Saved from a smaller dungeon, the states that are there come back and the rest are hidden, found and saved
		PlayerPrefsX.SetBoolArray("Minimap Object States Level 2", new bool[] { false });
		// With a saved array of one entry, the states missing from it come back hidden.
		game = Game.Level(2, false);
		Assert.False(Game.Object("Dungeon/Minimap/Room 1, 1").renderer.enabled);
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door North");
		// After a door in Level 2 and a reload the corridor shows, so the found state is saved and
		// restored despite the short array saved before it.
		game = Game.Level(2, false);
		Assert.True(Game.Object("Dungeon/Minimap/Corridor vertical 0, 0").renderer.enabled);
	}
}
