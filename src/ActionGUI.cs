/*
 * Draws a row of clickable action icons above a world object and sends each click to the player, a
 * lever, or a loot source. DrawActionGUI uses GUI.Button, so it has to be called during an OnGUI
 * pass, and Start must already have set the player and Inventory references. The icon for each
 * button depends on the object's tag. Loot and key icons come from the Inventory component, and
 * other actions use this component's IconTexture, indexed by the action value.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionGUI : MonoBehaviour
{
	public GUISkin DQSkin;
	
	public Texture2D[] IconTexture;
	private Inventory inventoryScript;
	private Texture2D curIconTexture;

	private float screenScale;

	private GameObject playerObject;
	private PlayerControls playerScript;
	
	private Monster monsterScript;
	private Breakable breakableScript;
	private TreasureChest treasureChestScript;
	private Lever switchScript;
	
	void Start()
	{
		useGUILayout=false;
		playerObject = GameObject.Find("Dwarf");
		if (playerObject) playerScript = playerObject.GetComponent<PlayerControls>();
		
		inventoryScript = gameObject.GetComponent<Inventory>();
	}
	
	public void DrawActionGUI(GameObject parentObject, float heightOffset, int maxIcons, List<PlayerAction> playerActions)
	{
		GUI.skin=DQSkin;
		// Scales against a 768-pixel reference height. For example, at a height of 1080 the scale
		// is 1.40625, so a 64-pixel button is drawn 90 pixels wide.
		screenScale = Screen.height / 768.0f;
		
		Vector3 pos = Camera.main.WorldToScreenPoint(parentObject.transform.position +
					  new Vector3(0, heightOffset, 0));
		
		if (maxIcons>0) {
			// These cached references are refreshed only when the tag matches, and later code
			// reads each one only under the same tag check.
			if (parentObject.tag=="Monster") monsterScript = parentObject.GetComponent<Monster>();
			if (parentObject.tag=="Breakable") breakableScript = parentObject.GetComponent<Breakable>();
			if (parentObject.tag=="TreasureChest") treasureChestScript = parentObject.GetComponent<TreasureChest>();
			if (parentObject.tag=="Switch") switchScript = parentObject.GetComponent<Lever>();
		
			// This is half the width of the 64-pixel icon row, which centres the row on pos.x.
			// With 3 icons it is 96, so buttons start at -96, -32 and 32 before scaling.
			float startOffset = (32 * maxIcons);
			
			// playerActions needs at least maxIcons entries.
			for (int i=0; i<maxIcons; i++)
			{
				// curIconTexture is a field, so a pass that assigns no icon draws the previous
				// texture.
				if (playerActions[i] == PlayerAction.pickupitem) {
					if (parentObject.tag=="Monster" && i < monsterScript.InventoryList.Count) {
						curIconTexture = inventoryScript.IconTexture[(int)monsterScript.InventoryList[i]];	
					}
					if (parentObject.tag=="TreasureChest" && treasureChestScript.State==TreasureChestState.open && i < treasureChestScript.InventoryList.Count) {
						curIconTexture = inventoryScript.IconTexture[(int)treasureChestScript.InventoryList[i]];	
					}
				} else if (parentObject.tag=="TreasureChest") {
					if (treasureChestScript.State==TreasureChestState.locked) {
						curIconTexture = inventoryScript.IconTexture[(int)InventoryItem.key];
					}
				} else {
					curIconTexture = IconTexture[(int)playerActions[i]];
				}
				
				// Screen-point y counts from the bottom and GUI y from the top, hence
				// Screen.height - pos.y. The row sits 72 scaled pixels above the anchor.
				if (GUI.Button(new Rect(pos.x+((i*64)-startOffset)*screenScale, Screen.height-pos.y-72.0f*screenScale, 64.0f*screenScale, 64.0f*screenScale), curIconTexture, "Action Button")) {
					switch (playerActions[i]) {
						case PlayerAction.attack:
							playerScript.Attack();
							break;
							
						case PlayerAction.dualattack:
							playerScript.Attack();
							break;
							
						case PlayerAction.rangedattack:
							playerScript.Attack();
							break;
				
						case PlayerAction.defend:
							break;
				
						case PlayerAction.drinkpotion:
							playerScript.DrinkPotion();
							break;
					
						case PlayerAction.pickupitem:
							if (parentObject.tag=="Monster" && i < monsterScript.InventoryList.Count) {
								gameObject.GetComponent<InGameGUI>().SpawnItem(parentObject, monsterScript.InventoryList[i], monsterScript.InventoryListParameter[i]);
								// The item list and the parameter list are removed at the same
								// index so they stay aligned.
								monsterScript.InventoryList.RemoveAt(i);
								monsterScript.InventoryListParameter.RemoveAt(i);
							}
							if (parentObject.tag=="TreasureChest" && treasureChestScript.State==TreasureChestState.open && i < treasureChestScript.InventoryList.Count) {
								gameObject.GetComponent<InGameGUI>().SpawnItem(parentObject, treasureChestScript.InventoryList[i], treasureChestScript.InventoryListParameter[i]);
								treasureChestScript.InventoryList.RemoveAt(i);
								treasureChestScript.InventoryListParameter.RemoveAt(i);
							}
							break;
				
						case PlayerAction.unlocktreasurechest:
							break;
				
						case PlayerAction.switchtodualaxe:
							playerScript.SwitchToDualAxe();
							break;
				
						case PlayerAction.switchtoaxeshield:
							playerScript.SwitchToAxeShield();
							break;
				
						case PlayerAction.throwswitch:
							switchScript.FlipSwitch();
							break;
					
						case PlayerAction.breakobject:
							playerScript.BreakObject();
							break;
					}
				}
			}
		}
	}
	
	void OnEnable () {
	}
}
