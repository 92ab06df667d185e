using UnityEngine;

/* DESCRIPTION
 * A door between two rooms (layer 11). Once it's open the player may pass; when the player has
 * walked through it, the destination room becomes the active room.
 */

public class PortalManager : MonoBehaviour {

	public DoorState State;
	public InventoryItem RequiredKey = InventoryItem.key;

	// Rooms
	public GameObject DepartureRoom;
	public GameObject DestinationRoom;

	// GameObjects
	GameObject playerObject;

	// Scripts
	DungeonManager dungeonManagerScript;

	// Use this for initialization
	void Start () {
		playerObject = GameObject.Find("Dwarf");

		GameObject dungeonManagerObject = GameObject.Find("Dungeon Manager");
		if (dungeonManagerObject != null) {
			dungeonManagerScript = dungeonManagerObject.GetComponent<DungeonManager>();
		}
	}
	
	// Update is called once per frame
	void Update () {

		// Check if the player has walked through the open door.
		if (State == DoorState.open && playerObject != null && dungeonManagerScript.ActiveRoomObject != DestinationRoom) {
			Vector3 offset = playerObject.transform.position - transform.position;
			offset.y = 0;
			float throughDistance = Vector3.Dot(offset, transform.forward);
			float sideDistance = (offset - throughDistance * transform.forward).magnitude;

			if (throughDistance > 0.1f && throughDistance < 1.0f && sideDistance < 0.5f) {

				// Enter the next room.
				DestinationRoom.GetComponent<RoomManager>().Activate();
				dungeonManagerScript.SetActiveRoom(DestinationRoom);
			}
		}
	}

	public void SetState(DoorState newState) {
		State = newState;

		if (State == DoorState.open) {
			animation.Play("open");
			audio.Play();
		}
	}

	public void SetDepartureRoom(GameObject roomObject) {
		DepartureRoom = roomObject;
	}

	public void SetDestinationRoom(GameObject roomObject) {
		DestinationRoom = roomObject;
	}
}
