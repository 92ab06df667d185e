using UnityEngine;

/// <summary>
/// Pans itself by dragging: a press stores the screen point and the current position, and while
/// held the position becomes that stored position plus the scaled screen delta, so changes never
/// pile up from frame to frame.
/// </summary>
public class Minimap : MonoBehaviour {
	
	public DungeonGenerator dungeonGeneratorScript;
	public GameObject FloorModel;
	public GameObject MinimapCamera;
	public GameObject PlayerMarker;
	
	public float ScreenXOffset;
	public float ScreenYOffset;
	
	float startX;
	float startY;
	
	Vector3 startPosition;
	
	// Interesting, apparently if you just rotate about a single axis, offsets change direction with orientation
	float xScaleFactor = 0.032f;
	/// <summary>
	/// Vertical drags move twice as far per pixel as horizontal ones.
	/// </summary>
	float yScaleFactor = 0.064f;
	
	Vector3 playerMarkerStartPosition;
	
	Vector3 roomCenterPos;
	
	int currentRoom;
	
	GameObject playerObject;
	PlayerControls playerScript;
	
	bool iOS = false;
	
	// Use this for initialization
	void Start () {
		
		playerObject = GameObject.Find("Dwarf");
		playerScript = playerObject.GetComponent<PlayerControls>();
		// Picks touch input instead of mouse input for the whole session.
		if(SystemInfo.operatingSystem.Contains("iPhone")) {
			iOS = true;
		}
	}
	
	void OnEnable () {
		playerObject = GameObject.Find("Dwarf");
		// Recenters the view and marker one unit below the player on every enable; the player is
		// looked up again because OnEnable runs before Start.
		transform.position = playerObject.transform.position - new Vector3(0,1,0);
		PlayerMarker.transform.position = playerObject.transform.position - new Vector3(0,1,0);
	}
	
	void Update () {
		if(iOS) {
			
			if(Input.touchCount > 0) {
			// iOS
				int i = 0;
				// Only the first touch pans the map.
				if (Input.GetTouch(i).phase == TouchPhase.Began) {
					startX = Input.GetTouch(i).position.x;
					startY = Input.GetTouch(i).position.y;
					
					startPosition = transform.position;
				}
				
				if (Input.GetTouch(i).phase == TouchPhase.Moved) {
					ScreenXOffset = Input.GetTouch(i).position.x - startX;
					ScreenYOffset = Input.GetTouch(i).position.y - startY;
					
					// Example: 100 px right gives (-3.2, 0, -3.2); 50 px up gives (3.2, 0, -3.2).
					transform.position = startPosition + new Vector3(-xScaleFactor*ScreenXOffset,0,-xScaleFactor*ScreenXOffset) + new Vector3(yScaleFactor*ScreenYOffset,0,-yScaleFactor*ScreenYOffset);
				}
			}
		} else {
		
		// not iOS
			if(Input.GetMouseButtonDown(0)) {
				startX = Input.mousePosition.x;
				startY = Input.mousePosition.y;
				startPosition = transform.position;
				
			}
			
			// Also true on the press frame, where the delta is zero and the position stays at the
			// start.
			if(Input.GetMouseButton(0)) {
				ScreenXOffset = Input.mousePosition.x - startX;
				ScreenYOffset = Input.mousePosition.y - startY;
				
				// Same mapping as the touch path; change both together.
				transform.position = startPosition + new Vector3(-xScaleFactor*ScreenXOffset,0,-xScaleFactor*ScreenXOffset) + new Vector3(yScaleFactor*ScreenYOffset,0,-yScaleFactor*ScreenYOffset);
			}
		}
	}
}
