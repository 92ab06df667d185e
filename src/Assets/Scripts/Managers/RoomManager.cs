using UnityEngine;

/* DESCRIPTION
 * A room or corridor of the dungeon (Dungeon/Rooms/..., Dungeon/Corridors/...).
 * Only the active room is shown and live: its monsters are the ones that count.
 */

public class RoomManager : MonoBehaviour {

	// Integers
	public int RoomNumber;

	// Doors
	public GameObject DoorNorthWall;
	public GameObject DoorEastWall;
	public GameObject DoorSouthWall;
	public GameObject DoorWestWall;

	public void SetRoomNumber(int roomNumber) {
		RoomNumber = roomNumber;
	}

	// Show the room.
	public void Show() {
		if (!gameObject.active) {
			gameObject.SetActiveRecursively(true);
		}
	}

	// Make this the room that is shown and live.
	public void Activate() {

		// Deactivate every other room and corridor.
		Transform dungeonTransform = transform.parent.parent;
		for (int i = 0; i < dungeonTransform.childCount; i++) {
			Transform roomParent = dungeonTransform.GetChild(i);
			for (int j = 0; j < roomParent.childCount; j++) {
				Transform room = roomParent.GetChild(j);
				if (room != transform && room.GetComponent<RoomManager>() != null) {
					room.gameObject.SetActiveRecursively(false);
				}
			}
		}

		Show();

		// Mark the room as found on the minimap.
		GameObject dungeonManagerObject = GameObject.Find("Dungeon Manager");
		if (dungeonManagerObject != null) {
			dungeonManagerObject.GetComponent<DungeonManager>().DungeonGeneratorScript.CheckMinimap(gameObject, true);
		}
	}
}
