/*
 * Builds a grid of rooms joined by corridors as Unity GameObjects, in edit mode as well as play
 * mode, and keeps per-level minimap reveal state. GenerateDungeon creates every room, then
 * horizontal and vertical corridors between neighbours, then room walls. Corridor generation
 * registers door objects on the rooms, and wall placement skips any side that holds a door, so
 * walls must come after corridors. Per-room centres and sizes live in parallel arrays indexed by
 * z*maxHorRooms+x, which only ResetDungeon allocates, so it has to run before generation. Helpers
 * pass work through shared fields such as roomCenterPos, roomScale, newRoomObject, newDoorObject
 * and wallMaterial.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DungeonGenerator : MonoBehaviour {

	private enum roomCol {xPos, zPos, xWidth, zWidth};

	/// <summary>
	/// Copied from the DungeonManager in Awake and used in the PlayerPrefs key, so each level keeps
	/// its own minimap states.
	/// </summary>
	private int Level;

	public GameObject DungeonParentObject;
	public GameObject RoomParentObject;
	public GameObject CorridorParentObject;
	public GameObject MinimapParentObject;

	public GameObject[] MinimapObjects;
	/// <summary>
	/// Matched to MinimapObjects by index; true means that minimap piece has been revealed.
	/// </summary>
	public bool[] MinimapObjectStates;

	public int maxHorRooms;
	public int maxVerRooms;
	/// <summary>
	/// Recomputed as maxHorRooms * maxVerRooms in Awake and ResetDungeon; it sizes RoomObjectArray
	/// and the four position/size arrays.
	/// </summary>
	public int maxRooms;
	
	/// <summary>
	/// Grid index z*maxHorRooms+x of the room being worked on; overwritten by GenerateRoom,
	/// GenerateRoomWalls and GenerateMonster.
	/// </summary>
	private int currentRoom;

	/// <summary>
	/// Parallel per-room arrays of centre X/Z and footprint widths, filled by GenerateRoom and read
	/// back for corridor sizing, walls and monsters.
	/// </summary>
	private float[] roomXPos;
	private float[] roomZPos;
	private float[] roomXWidth;
	private float[] roomZWidth;

	public int MinRoomSize = 3;
	public int MaxRoomSize = 7;
	public int MinCorridorSize = 2;
	public int MaxCorridorSize = 4;
	/// <summary>
	/// Distance between neighbouring room centres on the grid; a corridor fills whatever this
	/// spacing leaves between two rooms.
	/// </summary>
	public float RoomPlusCorridorSize = 12;
	
	private GameObject newRoomObject;
	private GameObject newCorridorObject;

	private GameObject newDoorObject;
	private GameObject newDoorSubObject1;
	private GameObject newDoorSubObject2;
	
	private GameObject newWallModel;

	private GameObject newArchObject;

	private Light newRoomLight;
	private GameObject newGemLights;

	private GameObject newMonsterObject;
	
	private Vector3 roomScale;
	/// <summary>
	/// Set by GenerateRoom, GenerateCorridor and GenerateRoomWalls, then read by
	/// GenerateFloorObject and PlaceWall, so it must be set before those calls.
	/// </summary>
	private Vector3 roomCenterPos = new Vector3 (0, 0, 0);
	/// <summary>
	/// Used for the collision box height, the wall Y scale and the wall texture's V range.
	/// </summary>
	private float wallHeight = 2.5f;
	
	/// <summary>
	/// Holds rooms only, indexed by room number; corridors are never stored here.
	/// </summary>
	public GameObject[] RoomObjectArray;
	public GameObject RoomObject;

	/// <summary>
	/// Two door prefabs, chosen with index orientation or 1-orientation depending on which end and
	/// side the door sits.
	/// </summary>
	public GameObject[] DoorObjectArray;
	public Material[] DoorMaterialArray;
	public Material MinimapDoorMaterial;
	private GameObject doorWall;

	public GameObject FloorObject;
	private GameObject floorModel;
	public Material[] FloorMaterialArray;
	public Material[] CorridorFloorMaterialArray;
	private Mesh mesh;
	private Vector3[] vertices;
	private Vector2[] uvs;
	
	public GameObject WallObject;
	private GameObject wallModel;
	private int wallMaterial;
	public Material[] WallMaterialArray;
	
	public GameObject ArchObject;
	
	public Light RoomLight;
	public GameObject GemLights;
	
	public GameObject MonsterObject;

	public LayerMask RoomCollisionLayer;
	private Ray roomCheckRay;
	private RaycastHit roomCollisionInfo;

	// Managers
	private RoomManager roomScript;
	private PortalManager portalScript;
	private DungeonManager DungeonManagerScript;

	void Awake(){
		
		maxRooms = maxHorRooms * maxVerRooms;

		// Requires an object named "Dungeon Manager" with a DungeonManager component; Level must
		// be read before LoadMinimapData builds its key.
		DungeonManagerScript = GameObject.Find("Dungeon Manager").GetComponent<DungeonManager>();
		Level = DungeonManagerScript.Level;

		MinimapObjects = GameObject.FindGameObjectsWithTag("Minimap");
		LoadMinimapData();
		
		// i walks MinimapObjectStates in step with MinimapObjects, which LoadMinimapData sized to
		// the same length.
		int i = 0;
		foreach(GameObject mObject in MinimapObjects) {
			// Visibility follows the saved state; revealed pieces also go through CheckMinimap
			// with saving false, so their door and side markers are shown without rewriting the
			// saved data.
			if(mObject.renderer != null) mObject.renderer.enabled = MinimapObjectStates[i];
			if(MinimapObjectStates[i]) {
				CheckMinimap(mObject, false);
			}
			i++;
		}

	}

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Example: a 3×2 grid gives 6 rooms, 2 horizontal corridors in each of the 2 rows, and 1 row
	/// of 3 vertical corridors.
	/// </summary>
	public void GenerateDungeon() {

		// Rows outer, columns inner, so room numbers rise row by row: (x,z) gets z*maxHorRooms+x.
		for(int i = 0; i< maxVerRooms; i++) {
			for(int j = 0; j < maxHorRooms; j++) {
				GenerateRoom(j, i);
			}
		}

		for(int i = 0; i< maxVerRooms; i++) {
			// Stops one short of the row end so x+1 is always a room in the same row.
			for(int j = 0; j < maxHorRooms-1; j++) {
				GenerateCorridor(j, i, 0);
			}
		}

		// Stops one row short so z+1 is always an existing row.
		for(int i = 0; i< maxVerRooms-1; i++) {
			for(int j = 0; j < maxHorRooms; j++) {
				GenerateCorridor(j, i, 1);
			}
		}

		// Must come last: PlaceWall leaves open any side whose Door…Wall field the corridor pass
		// has already set.
		GenerateDungeonWalls();

	}
	
	public void GenerateDungeonDoors() {

		for(int i = 0; i< maxVerRooms; i++) {
			for(int j = 0; j < maxHorRooms-1; j++) {
			}
		}

		for(int i = 0; i< maxVerRooms-1; i++) {
			for(int j = 0; j < maxHorRooms; j++) {
			}
		}
	}

	public void GenerateDungeonWalls() {

		for(int i = 0; i< maxVerRooms; i++) {
			for(int j = 0; j < maxHorRooms; j++) {
				GenerateRoomWalls(j, i);
			}
		}
	}

	public void GenerateDungeonMonsters() {
		
		// Old monsters are destroyed first, so calling this again rerolls instead of stacking
		// monsters.
		ResetMonsters();

		for(int i = 0; i< maxVerRooms; i++) {
			for(int j = 0; j < maxHorRooms; j++) {
				GenerateMonster(j, i);
			}
		}
		
	}

	private void GenerateRoom(int x, int z) {
		currentRoom = (z * maxHorRooms) + x;
		roomScale = RandomRoomSize(MinRoomSize, MaxRoomSize);
		// Even widths shift the centre back by 0.5 so both edges land on half units; at x=2 with
		// spacing 12, width 4 gives centre 23.5 (edges 21.5 and 25.5) and width 5 gives 24 (edges
		// 21.5 and 26.5).
		roomCenterPos = new Vector3(((x * RoomPlusCorridorSize) - (roomScale.x % 2 == 0 ? 0.5f : 0)), 0, (z * RoomPlusCorridorSize) - (roomScale.z % 2 == 0 ? 0.5f : 0));
		// Stored because the shared fields are overwritten by later corridor work, and
		// GenerateRoomWalls and GenerateMonster reload these values.
		roomXPos[currentRoom] = roomCenterPos.x;
		roomZPos[currentRoom] = roomCenterPos.z;
		roomXWidth[currentRoom] = roomScale.x;
		roomZWidth[currentRoom] = roomScale.z;

		newRoomObject = Instantiate(RoomObject, roomCenterPos, Quaternion.identity) as GameObject;
		// Other methods find this room by name ("Room x, z") through hierarchy paths and minimap
		// lookups, so the naming pattern must stay in step with them.
		newRoomObject.name = "Room " + x + ", " + z;
		newRoomObject.tag = "Room";
		newRoomObject.transform.parent = RoomParentObject.transform;

		roomScript = newRoomObject.GetComponent<RoomManager>();
		roomScript.SetRoomNumber(currentRoom);
		RoomObjectArray[currentRoom] = newRoomObject;
				
		// The prefab must have this child, or the next line throws; it is scaled to the room
		// footprint and wall height.
		Transform collisionObject = newRoomObject.transform.FindChild("Room Collision Object");
		collisionObject.localScale = new Vector3(roomScale.x, wallHeight, roomScale.z);
		collisionObject.name = "Room " + currentRoom + " Collision Object";
		
		// Reads roomCenterPos, roomScale and newRoomObject, so it must follow their assignment
		// above.
		GenerateFloorObject(false);

		newArchObject = Instantiate(ArchObject, roomCenterPos + new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		newArchObject.transform.parent = newRoomObject.transform;
		
		// Exactly one light source is added: a plain light 2 units above the centre when no
		// gem-light prefab is set, otherwise the gem lights.
		if(GemLights == null) {
			
			newRoomLight = Instantiate(RoomLight, roomCenterPos + new Vector3(0, 2, 0), Quaternion.identity) as Light;
			newRoomLight.transform.parent = newRoomObject.transform;
			
		}
		
		if(GemLights != null) {
			
			newGemLights = Instantiate(GemLights, roomCenterPos + new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			newGemLights.transform.parent = newRoomObject.transform;

		}

		roomScript.Show();
	}

	/// <summary>
	/// Orientation 0 joins (x,z) to (x+1,z) along X; 1 joins (x,z) to (x,z+1) along Z. One wall
	/// material is picked for the whole corridor and its doors.
	/// </summary>
	private void GenerateCorridor(int x, int z, int orientation) {

		float roomXSize = 1;
		float roomZSize = 1;

		wallMaterial = Random.Range(0, WallMaterialArray.Length);

		GameObject room1Object;
		GameObject room2Object;

		if(orientation == 0) {
			room1Object = RoomObjectArray[(z * maxHorRooms) + x];
			room2Object = RoomObjectArray[(z * maxHorRooms) + (x+1)];
		} else {
			room1Object = RoomObjectArray[(z * maxHorRooms) + x];
			room2Object = RoomObjectArray[((z+1) * maxHorRooms) + x];
		}

		// No corridor is built if either neighbour slot is empty.
		if(room1Object != null && room2Object != null) {
			if(orientation == 0) {
				float previousRoomWidth = roomXWidth[(z * maxHorRooms) + x];
				float nextRoomWidth = roomXWidth[(z * maxHorRooms) + (x+1)];

				// Length equals the gap between room edges; with spacing 12 and widths 5 then 4:
				// 12-2.5-2 = 7.5, the first width is odd so 0.5 comes off, giving 7 (edges 2.5 and
				// 9.5). With 4 then 5: 7.5 plus 0.5 gives 8 (edges 1.5 and 9.5).
				roomXSize = RoomPlusCorridorSize - (previousRoomWidth * 0.5f) - (nextRoomWidth * 0.5f);
				roomXSize += ((((roomXSize - Mathf.Floor(roomXSize)) == 0.5f) ? (previousRoomWidth % 2 == 0 ? 0.5f : -0.5f) : 0));
				roomZSize = RandomRoomSize(MinCorridorSize, MaxCorridorSize).z;

				// The centre sits halfway across the gap; widths 4 and 8 at x=0 give 0 + 6 - 0.5 =
				// 5.5, spanning 1.5 to 9.5.
				roomCenterPos = new Vector3((x * RoomPlusCorridorSize) + ((previousRoomWidth+roomXSize) * 0.5f), 0, z * RoomPlusCorridorSize);
				roomCenterPos -= new Vector3(previousRoomWidth % 2 == 0 ? 0.5f : 0, 0, roomZSize % 2 == 0 ? 0.5f : 2);
			} else {
				float previousRoomHeight = roomZWidth[(z * maxHorRooms) + x];
				float nextRoomHeight = roomZWidth[((z+1) * maxHorRooms) + x];

				roomXSize = RandomRoomSize(MinCorridorSize, MaxCorridorSize).x;
				// Same gap calculation as the horizontal case, but along Z using the room depths.
				roomZSize = RoomPlusCorridorSize - (previousRoomHeight * 0.5f) - (nextRoomHeight * 0.5f);
				roomZSize += (roomZSize - Mathf.Floor(roomZSize)) == 0.5f ? (previousRoomHeight % 2 == 0 ? 0.5f : -0.5f) : 0;

				roomCenterPos = new Vector3(x * RoomPlusCorridorSize, 0, (z * RoomPlusCorridorSize) + ((previousRoomHeight+roomZSize) * 0.5f));
				roomCenterPos -= new Vector3(roomXSize % 2 == 0 ? 0.5f : -1, 0, previousRoomHeight % 2 == 0 ? 0.5f : 0);
			}

			roomScale = new Vector3(roomXSize, 0, roomZSize);

			// Corridors reuse the room prefab, but are tagged "Corridor" and kept out of
			// RoomObjectArray, so their walls are placed here rather than in GenerateRoomWalls.
			newRoomObject = Instantiate(RoomObject, roomCenterPos, Quaternion.identity) as GameObject;
			newRoomObject.name = "Corridor " + (orientation == 0 ? "horizontal" : "vertical") + " " + x + ", " + z;
			newRoomObject.tag = "Corridor";
			newRoomObject.transform.parent = CorridorParentObject.transform;
			
			Transform collisionObject = newRoomObject.transform.FindChild("Room Collision Object");
			collisionObject.localScale = new Vector3(roomScale.x, wallHeight, roomScale.z);
			collisionObject.name = "Corridor Collision Object";

			// Also creates the corridor's minimap floor under the corridor's name, which
			// GenerateMinimapDoorObject needs for its parent lookup.
			GenerateFloorObject(true);


			// Four doors per corridor: at each end, one belongs to the corridor and one to the
			// room, sharing a position but facing opposite ways (270 vs 90, or 180 vs 0 degrees).
			// Each has a portal leading to the other side.
			newDoorObject = Instantiate(DoorObjectArray[orientation], roomCenterPos - new Vector3(orientation == 0 ? (0.5f*roomScale.x) : 0, 0, orientation == 1 ? (0.5f*roomScale.z) : 0), Quaternion.identity) as GameObject;
			// Shifts the door 0.5 across the corridor when the corridor's width on that axis is
			// even.
			newDoorObject.transform.position += new Vector3(orientation == 1 && ((roomScale.x) % 2 == 0) ? 0.5f : 0, 0, orientation == 0 && ((roomScale.z) % 2 == 0) ? 0.5f : 0);
			newDoorObject.name = "Door " + (orientation == 0 ? "West" : "South");
			newDoorObject.tag = "Door";
			newDoorObject.transform.eulerAngles = new Vector3(0, (orientation == 0 ? 270 : 180), 0);
			newDoorObject.transform.parent = newRoomObject.transform;
			// The door's Wall child is found by hierarchy path, which only resolves after the door
			// is parented on the line above.
			doorWall = GameObject.Find(newRoomObject.name + "/" + newDoorObject.name + "/Wall");
			if(doorWall != null) doorWall.renderer.material = WallMaterialArray[wallMaterial];
			portalScript = newDoorObject.GetComponentInChildren<PortalManager>();
			portalScript.SetDepartureRoom(newRoomObject);
			portalScript.SetDestinationRoom(room1Object);
			roomScript = newRoomObject.GetComponent<RoomManager>();
			// Recording the door on the RoomManager is what later makes PlaceWall leave that side
			// open.
			if(orientation == 0) {
				roomScript.DoorWestWall = newDoorObject;
			} else {
				roomScript.DoorSouthWall = newDoorObject;
			}
			// Uses newDoorObject, so it must run while that field still holds the door just made.
			GenerateMinimapDoorObject(newRoomObject);


			newDoorObject = Instantiate(DoorObjectArray[1-orientation], roomCenterPos - new Vector3(orientation == 0 ? (0.5f*roomScale.x) : 0, 0, orientation == 1 ? (0.5f*roomScale.z) : 0), Quaternion.identity) as GameObject;
			newDoorObject.transform.position += new Vector3(orientation == 1 && ((roomScale.x) % 2 == 0) ? 0.5f : 0, 0, orientation == 0 && ((roomScale.z) % 2 == 0) ? 0.5f : 0);
			newDoorObject.name = "Door " + (orientation == 0 ? "East" : "North");
			newDoorObject.tag = "Door";
			newDoorObject.transform.eulerAngles = new Vector3(0, (orientation == 0 ? 90 : 0), 0);
			// The room-side door's wall is not coloured here; GenerateRoomWalls later gives it the
			// room's own material through the "Door East" or "Door North" path.
			newDoorObject.transform.parent = room1Object.transform;
			portalScript = newDoorObject.GetComponentInChildren<PortalManager>();
			portalScript.SetDepartureRoom(room1Object);
			portalScript.SetDestinationRoom(newRoomObject);
			// roomScript is reassigned to room1's manager, so this door is registered on the room,
			// not the corridor.
			roomScript = room1Object.GetComponent<RoomManager>();
			if(orientation == 0) {
				roomScript.DoorEastWall = newDoorObject;
			} else {
				roomScript.DoorNorthWall = newDoorObject;
			}
			GenerateMinimapDoorObject(room1Object);
		

			newDoorObject = Instantiate(DoorObjectArray[1-orientation], roomCenterPos + new Vector3(orientation == 0 ? (0.5f*roomScale.x) : 0, 0, orientation == 1 ? (0.5f*roomScale.z) : 0), Quaternion.identity) as GameObject;
			newDoorObject.transform.position += new Vector3(orientation == 1 && ((roomScale.x) % 2 == 0) ? 0.5f : 0, 0, orientation == 0 && ((roomScale.z) % 2 == 0) ? 0.5f : 0);
			newDoorObject.name = "Door " + (orientation == 0 ? "East" : "North");
			newDoorObject.tag = "Door";
			newDoorObject.transform.eulerAngles = new Vector3(0, (orientation == 0 ? 90 : 0), 0);
			newDoorObject.transform.parent = newRoomObject.transform;
			doorWall = GameObject.Find(newRoomObject.name + "/" + newDoorObject.name + "/Wall");
			if(doorWall != null) doorWall.renderer.material = WallMaterialArray[wallMaterial];
			portalScript = newDoorObject.GetComponentInChildren<PortalManager>();
			portalScript.SetDepartureRoom(newRoomObject);
			portalScript.SetDestinationRoom(room2Object);
			roomScript = newRoomObject.GetComponent<RoomManager>();
			if(orientation == 0) {
				roomScript.DoorEastWall = newDoorObject;
			} else {
				roomScript.DoorNorthWall = newDoorObject;
			}
			GenerateMinimapDoorObject(newRoomObject);

			newDoorObject = Instantiate(DoorObjectArray[orientation], roomCenterPos + new Vector3(orientation == 0 ? (0.5f*roomScale.x) : 0, 0, orientation == 1 ? (0.5f*roomScale.z) : 0), Quaternion.identity) as GameObject;
			newDoorObject.transform.position += new Vector3(orientation == 1 && ((roomScale.x) % 2 == 0) ? 0.5f : 0, 0, orientation == 0 && ((roomScale.z) % 2 == 0) ? 0.5f : 0);
			newDoorObject.name = "Door " + (orientation == 0 ? "West" : "South");
			newDoorObject.tag = "Door";
			newDoorObject.transform.eulerAngles = new Vector3(0, (orientation == 0 ? 270 : 180), 0);
			newDoorObject.transform.parent = room2Object.transform;
			portalScript = newDoorObject.GetComponentInChildren<PortalManager>();
			portalScript.SetDepartureRoom(room2Object);
			portalScript.SetDestinationRoom(newRoomObject);
			roomScript = room2Object.GetComponent<RoomManager>();
			if(orientation == 0) {
				roomScript.DoorWestWall = newDoorObject;
			} else {
				roomScript.DoorSouthWall = newDoorObject;
			}
			GenerateMinimapDoorObject(room2Object);
			

			
			// Sides are 0 north, 1 east, 2 south, 3 west; a horizontal corridor leaves east and
			// west open for its end doors, and a vertical one leaves north and south open.
			PlaceWall(roomCenterPos, roomScale, 0, newRoomObject, orientation == 1);
			PlaceWall(roomCenterPos, roomScale, 1, newRoomObject, orientation == 0);
			PlaceWall(roomCenterPos, roomScale, 2, newRoomObject, orientation == 1);
			PlaceWall(roomCenterPos, roomScale, 3, newRoomObject, orientation == 0);

			// Corridors always get a plain light, whether or not GemLights is set.
			newRoomLight = Instantiate(RoomLight, roomCenterPos + new Vector3(0, 2, 0), Quaternion.identity) as Light;
			newRoomLight.transform.parent = newRoomObject.transform;


		}

	}

	/// <summary>
	/// MeshFilter.mesh gives this object its own mesh copy, so only this wall changes. The first
	/// four vertices get UVs scaled to world size so the texture tiles once per unit; a 6-wide wall
	/// gets U 0..6 and V 0..2.5.
	/// </summary>
	private void GenerateWallUVs(GameObject wObject, float uAxis, float vAxis) {
		mesh = wObject.GetComponent<MeshFilter>().mesh;
		vertices = mesh.vertices;
		uvs = new Vector2[vertices.Length];
		
		uvs[0] = new Vector2(0,0);
		uvs[1] = new Vector2(0,vAxis);
		uvs[2] = new Vector2(uAxis,0);
		uvs[3] = new Vector2(uAxis,vAxis);
		
		mesh.uv = uvs;
	}

	private void GenerateFloorObject(bool corridorFloor) {
		
		// floorModel keeps this prefab, and GenerateMinimapDoorObject reuses it for door markers.
		floorModel = FloorObject;
		GameObject newFloorObject = Instantiate(floorModel, roomCenterPos, Quaternion.identity) as GameObject;
		newFloorObject.name = "Floor " + roomScale.x + "x" + roomScale.z;
		newFloorObject.isStatic = true;
		newFloorObject.transform.localScale = new Vector3(roomScale.x, 1, roomScale.z);

		mesh = (newFloorObject.GetComponent<MeshFilter>()).mesh;
		vertices = mesh.vertices;
		uvs = new Vector2[vertices.Length];
		
		// UVs follow the floor size, so a 5×4 floor repeats the texture 5 by 4 times; U runs
		// reversed compared with the first vertex order.
		uvs[0] = new Vector2(roomScale.x,0);
		uvs[1] = new Vector2(0,0);
		uvs[2] = new Vector2(roomScale.x,roomScale.z);
		uvs[3] = new Vector2(0,roomScale.z);
		
		mesh.uv = uvs;

		if(!corridorFloor) newFloorObject.renderer.material = FloorMaterialArray[Random.Range(0, FloorMaterialArray.Length)];
		else newFloorObject.renderer.material = CorridorFloorMaterialArray[Random.Range(0, CorridorFloorMaterialArray.Length)];

		newFloorObject.transform.parent = newRoomObject.transform;

		// A second copy drops one unit below for the minimap, on layer 24. It is named after the
		// room so CheckMinimap and GenerateMinimapDoorObject can find it under "Dungeon/Minimap/".
		GameObject minimapFloorObject = Instantiate(floorModel, roomCenterPos, Quaternion.identity) as GameObject;
		minimapFloorObject.transform.Translate(0, -1, 0);
		minimapFloorObject.transform.localScale = new Vector3(roomScale.x, 1, roomScale.z);
		minimapFloorObject.name = newRoomObject.name;
		minimapFloorObject.tag = "Minimap";
		minimapFloorObject.layer = 24;
		minimapFloorObject.transform.parent = MinimapParentObject.transform;
	}
	
	/// <summary>
	/// Centre and size come back from the stored arrays because the corridor pass has overwritten
	/// the shared fields.
	/// </summary>
	private void GenerateRoomWalls(int x, int z) {
		
		currentRoom = (z * maxHorRooms) + x;
		newRoomObject = RoomObjectArray[currentRoom];

		if(newRoomObject != null) {

			roomCenterPos = new Vector3(roomXPos[currentRoom], 0, roomZPos[currentRoom]);
			roomScale = new Vector3(roomXWidth[currentRoom], 0, roomZWidth[currentRoom]);

			roomScript = newRoomObject.GetComponent<RoomManager>();

			// One random material per room is used for its walls and for the Wall child of each of
			// its doors, so they match.
			wallMaterial = Random.Range(0, WallMaterialArray.Length);

			// The boolean is true when a corridor has attached a door on that side, which makes
			// PlaceWall skip the wall.
			PlaceWall(roomCenterPos, roomScale, 0, newRoomObject, roomScript.DoorNorthWall != null);
			PlaceWall(roomCenterPos, roomScale, 1, newRoomObject, roomScript.DoorEastWall != null);
			PlaceWall(roomCenterPos, roomScale, 2, newRoomObject, roomScript.DoorSouthWall != null);
			PlaceWall(roomCenterPos, roomScale, 3, newRoomObject, roomScript.DoorWestWall != null);

			doorWall = GameObject.Find(newRoomObject.name + "/Door North/Wall");
			if(doorWall != null) doorWall.renderer.material = WallMaterialArray[wallMaterial];
			doorWall = GameObject.Find(newRoomObject.name + "/Door East/Wall");
			if(doorWall != null) doorWall.renderer.material = WallMaterialArray[wallMaterial];
			doorWall = GameObject.Find(newRoomObject.name + "/Door South/Wall");
			if(doorWall != null) doorWall.renderer.material = WallMaterialArray[wallMaterial];
			doorWall = GameObject.Find(newRoomObject.name + "/Door West/Wall");
			if(doorWall != null) doorWall.renderer.material = WallMaterialArray[wallMaterial];

		}

	}
	
	/// <summary>
	/// Nothing is created when doorInWall is true; the door prefab fills that side instead.
	/// </summary>
	private void PlaceWall (Vector3 roomPos, Vector3 roomSize, int side, GameObject roomParent, bool doorInWall) {
		
		wallModel = WallObject;

		Vector3 offset = new Vector3(0,0,0);

		if (!doorInWall) {	
			
			newWallModel = Instantiate(wallModel, roomPos, Quaternion.identity) as GameObject;
			newWallModel.isStatic = true;

			switch(side) {
			case 0:
				newWallModel.name = "Wall North";
				offset = new Vector3 (0, 0, 0.5f*roomSize.z);
				newWallModel.transform.localScale = new Vector3(roomSize.x, wallHeight, 1);
				GenerateWallUVs(newWallModel, roomSize.x, wallHeight);
				break;
			case 1:
				newWallModel.name = "Wall East";
				offset = new Vector3 (0.5f*roomSize.x, 0, 0);
				newWallModel.transform.localScale = new Vector3(roomSize.z, wallHeight, 1);
				GenerateWallUVs(newWallModel, roomSize.z, wallHeight);
				break;
			case 2:
				newWallModel.name = "Wall South";
				offset = new Vector3 (0, 0, -0.5f*roomSize.z);
				newWallModel.transform.localScale = new Vector3(roomSize.x, wallHeight, 1);
				GenerateWallUVs(newWallModel, roomSize.x, wallHeight);
				break;
			case 3:
				newWallModel.name = "Wall West";
				offset = new Vector3 (-0.5f*roomSize.x, 0, 0);
				newWallModel.transform.localScale = new Vector3(roomSize.z, wallHeight, 1);
				GenerateWallUVs(newWallModel, roomSize.z, wallHeight);
				break;
			default:
				break;
			}
			
			// Rotation is still identity here, so this move is along world axes; a 5×4 room at
			// (24,0,0) puts its north wall at z=2 with scale (5, 2.5, 1).
			newWallModel.transform.Translate(offset);
			
			newWallModel.tag = "RoomWall";
			// North and west walls go on layer 13, east and south walls on layer 8.
			newWallModel.layer = (side == 0 || side == 3) ? 13 : 8;
			
			newWallModel.transform.parent = roomParent.transform;
			// Turning after the move rotates the wall about its own position, so its offset is
			// kept.
			newWallModel.transform.localEulerAngles = new Vector3(0, side*90, 0);
			newWallModel.renderer.material = WallMaterialArray[wallMaterial];
		
		}
		
	}

	private void GenerateMinimapDoorObject(GameObject parentObject) {
		// Uses floorModel and newDoorObject left by earlier calls. The marker sits 0.05 above the
		// minimap floor, which is at -1.
		GameObject newMapDoorObject = Instantiate(floorModel, newDoorObject.transform.position, Quaternion.identity) as GameObject;
		newMapDoorObject.transform.Translate(0, -0.95f, 0);
		newMapDoorObject.transform.eulerAngles = newDoorObject.transform.eulerAngles;
		newMapDoorObject.transform.localScale = new Vector3(1,1,0.25f);
		newMapDoorObject.renderer.material = MinimapDoorMaterial;
		newMapDoorObject.name = newDoorObject.name;
		newMapDoorObject.tag = "Minimap";
		newMapDoorObject.layer = 24;
		// The marker is named after the door, which CheckMinimap's "/Door North"-style lookups
		// use. If no minimap floor has this name, Find returns null and this line throws.
		newMapDoorObject.transform.parent = GameObject.Find("Dungeon/Minimap/" + parentObject.name).transform;
	}

	private void GenerateMonster(int x, int z) {
		
		currentRoom = (z * maxHorRooms) + x;
		newRoomObject = RoomObjectArray[currentRoom];
		
		// Random.Range with ints excludes the max, so 0..99 below 15 gives a 15% chance per room.
		if(newRoomObject != null && Random.Range(0, 100) < 15) {
			
			Debug.Log("Adding monster to room " + currentRoom + ", roomXPos: " + roomXPos[currentRoom] + ", roomZPos: " + roomZPos[currentRoom]);

			roomCenterPos = new Vector3(roomXPos[currentRoom], 0, roomZPos[currentRoom]);
			roomScale = new Vector3(roomXWidth[currentRoom], 0, roomZWidth[currentRoom]);
			
			newMonsterObject = Instantiate(MonsterObject, roomCenterPos, Quaternion.identity) as GameObject;
			newMonsterObject.transform.eulerAngles = new Vector3(0, 180, 0);
			newMonsterObject.name = "Werewolf in Room " + x + ", " + z;
			newMonsterObject.tag = "Monster";
			newMonsterObject.transform.parent = newRoomObject.transform;
			
		}
		
	}

	public void ResetDungeon() {

		GameObject[] tempRoomObjectArray = GameObject.FindGameObjectsWithTag("Room");
		foreach (GameObject roomObject in tempRoomObjectArray) {
			// DestroyImmediate is needed because this can run in edit mode, where Destroy is not
			// allowed; doors, walls and monsters parented to rooms go with them.
			DestroyImmediate(roomObject);
		}
		
		GameObject[] tempCorridorObjectArray = GameObject.FindGameObjectsWithTag("Corridor");
		foreach (GameObject corridorObject in tempCorridorObjectArray) {
			DestroyImmediate(corridorObject);
		}
		
		GameObject[] tempMapObjectArray = GameObject.FindGameObjectsWithTag("Minimap");
		foreach (GameObject mapObject in tempMapObjectArray) {
			DestroyImmediate(mapObject);
		}
		
		// Arrays are reallocated from the current grid size, so changes to maxHorRooms or
		// maxVerRooms take effect only after this call.
		maxRooms = maxHorRooms * maxVerRooms;
		RoomObjectArray = new GameObject[maxRooms];
		roomXPos = new float[maxRooms];
		roomZPos = new float[maxRooms];
		roomXWidth = new float[maxRooms];
		roomZWidth = new float[maxRooms];
		
		currentRoom = 0;

	}

	public void ResetDoors() {
		GameObject[] tempDoorObjectArray = GameObject.FindGameObjectsWithTag("Door");
		foreach (GameObject doorObject in tempDoorObjectArray) {
			DestroyImmediate(doorObject);
		}
	}

	public void ResetWalls() {
		
		GameObject[] tempWallObjectArray = GameObject.FindGameObjectsWithTag("RoomWall");
		foreach (GameObject wallObject in tempWallObjectArray) {
			DestroyImmediate(wallObject);
		}
	}

	public void ResetMonsters() {
		
		Debug.Log("Resetting monsters");

		GameObject[] tempMonsterObjectArray = GameObject.FindGameObjectsWithTag("Monster");
		foreach (GameObject monsterObject in tempMonsterObjectArray) {
			
			DestroyImmediate(monsterObject);
			
		}
		
	}

	private void ActivateDungeon() {
		for(int i = 0; i < currentRoom; i++) {
			GameObject tempRoomObject = RoomObjectArray[i];
			RoomManager tempRoomScript = tempRoomObject.GetComponent<RoomManager>();
		}
		// Shows only the room whose index DungeonManager reports as ActiveRoom.
		GameObject tempNewRoomObject = RoomObjectArray[DungeonManagerScript.ActiveRoom];
		RoomManager tempNewRoomScript = tempNewRoomObject.GetComponent<RoomManager>();
		tempNewRoomScript.Show();
	}

	private void ShowDungeon() {
		// Calls Show on each room whose index is below currentRoom.
		for(int i = 0; i < currentRoom; i++) {
			GameObject tempRoomObject = RoomObjectArray[i];
			RoomManager tempRoomScript = tempRoomObject.GetComponent<RoomManager>();
			tempRoomScript.Show();
		}
	}

	public void HideMinimapObjects() {
		GameObject[] tempMapObjectArray = GameObject.FindGameObjectsWithTag("Minimap");
		foreach (GameObject mapObject in tempMapObjectArray) {
			// Only renderers are turned off; MinimapObjectStates is untouched, so reveal progress
			// is kept.
			mapObject.renderer.enabled = false;
		}
	}

	private Vector3 RandomRoomSize (int minW, int maxW) {
		
		// The int overload excludes the max, so the +1 makes maxW possible; 3..7 yields 3, 4, 5, 6
		// or 7.
		int xScale = Random.Range(minW, maxW + 1);
		int zScale = Random.Range(minW, maxW + 1);
		
		return new Vector3 (xScale, 0f, zScale);
		
	}
	
	private float RandomDoorPosition(float maxPos) {
		
		return Random.Range(0, Mathf.RoundToInt(maxPos)) - 0.5f * (maxPos-1);
	}

	public void CheckMinimap(GameObject roomObject, bool saving) {
		GameObject minimapFloorObject =  GameObject.Find("Dungeon/Minimap/" + roomObject.name);
		if(minimapFloorObject != null) {

			// Index of the first MinimapObjects entry with this name; if none matches, it ends at
			// Length and the bounds check below skips the update.
			int roomNumber = 0;
			foreach(GameObject mObject in MinimapObjects) {
				if(mObject.name == roomObject.name) {
					break;
				}
				roomNumber++;
			}

			if(MinimapObjectStates != null && roomNumber < MinimapObjectStates.Length) {
				// Data is saved only on a false-to-true change when saving is set, so repeat
				// visits don't write to PlayerPrefs.
				if(!MinimapObjectStates[roomNumber]) {
					MinimapObjectStates[roomNumber] = true;
					if (saving) SaveMinimapData();
				}
			}

			// Enables the floor, then each named child marker that exists and has a renderer;
			// missing ones are skipped.
			if(minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Door North");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Door East");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Door South");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Door West");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Door North 2");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Door East 2");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Door South 2");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Door West 2");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/North Side");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/South Side");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Minimap Corner Room");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Spiral Staircase Minimap");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
			minimapFloorObject = GameObject.Find("Dungeon/Minimap/" + roomObject.name + "/Spiral Staircase Minimap 2");
			if(minimapFloorObject != null && minimapFloorObject.renderer != null) minimapFloorObject.renderer.enabled = true;
		}
	}

	public void SaveMinimapData() {
		// The key includes Level, so each level's reveal states are stored separately.
		PlayerPrefsX.SetBoolArray("Minimap Object States Level " + Level, MinimapObjectStates);
	}

	public void LoadMinimapData() {
		// Always sized to the current object count; entries with nothing saved stay false.
		MinimapObjectStates = new bool[MinimapObjects.Length];
		if(MinimapObjects.Length > 0 && PlayerPrefs.HasKey("Minimap Object States Level " + Level)) {
			bool[] loadedStates = PlayerPrefsX.GetBoolArray("Minimap Object States Level " + Level);
			// Only the overlap is copied: with 10 saved entries and 12 objects, the first 10 load
			// and the last 2 stay false.
			System.Array.Copy(loadedStates, MinimapObjectStates, Mathf.Min(loadedStates.Length, MinimapObjectStates.Length));
		}
	}
}
