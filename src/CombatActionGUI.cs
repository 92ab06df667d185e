/*
 * Draws a centred row of action or shield icons above a world object, scaled against a
 * 768-pixel-high screen. DrawGUI uses GUI calls, so callers must run it inside an OnGUI pass.
 */
using UnityEngine;

public class CombatActionGUI : MonoBehaviour
{
	public GUISkin DQSkin;
	
	public int IconWidth=46;
	public Texture2D ActionIconTexture;
	public Texture2D ShieldIconTexture;

	private float screenScale;

	private GameObject playerObject;
	private PlayerControls playerScript;
	
	private Monster monsterScript;
	
	void Start()
	{
		useGUILayout=false;
		playerObject = GameObject.Find("Dwarf");
		if (playerObject) playerScript = playerObject.GetComponent<PlayerControls>();
	}
	
	public void DrawGUI(GameObject parentObject, float heightOffset, int maxIcons, bool activeTurn)
	{
		GUI.skin=DQSkin;
		// At 1536 pixels high the scale is 2, which doubles every icon.
		screenScale = Screen.height / 768.0f;
		
		Vector3 pos = Camera.main.WorldToScreenPoint(parentObject.transform.position +
					  new Vector3(0, heightOffset, 0));
		
		if (maxIcons>0) {
			// This is half the row width, so 3 icons of 46 start at -69.
			float startOffset = 0.5f*IconWidth * maxIcons;
			
			for (int i=0; i<maxIcons; i++)
			{
				// The screen y is flipped for GUI's top-left origin, and each icon is drawn just
				// above the point.
				GUI.DrawTexture(new Rect(pos.x+(-startOffset+i*IconWidth)*screenScale, Screen.height-pos.y-IconWidth*screenScale, IconWidth*screenScale, IconWidth*screenScale), activeTurn ? ActionIconTexture : ShieldIconTexture);
			}
		}
	}
	
	void OnEnable () {
	}
}
