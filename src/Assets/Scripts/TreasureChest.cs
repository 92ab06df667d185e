using UnityEngine;
using System.Collections.Generic;

/* DESCRIPTION
 * A chest that the player opens: when the lid is up its items and gold go to the player,
 * then it stays open and empty. A locked chest needs its key (PlayerControls.UnlockTreasureChest).
 */

public class TreasureChest : MonoBehaviour {

	public TreasureChestState State;

	// Contents
	public List<InventoryItem> InventoryList;
	public List<int> InventoryListParameter;
	public int Gold;

	public bool LargeObject;
	public InventoryItem RequiredKey = InventoryItem.key;

	// Scripts
	private InGameGUI inGameGUIScript;

	void Start () {
		GameObject inGameGUIObject = GameObject.Find("In-Game GUI");
		if (inGameGUIObject != null) {
			inGameGUIScript = inGameGUIObject.GetComponent<InGameGUI>();
		}
	}

	void Update () {
		// The lid is up: hand over the contents.
		if (State == TreasureChestState.opening && !animation.IsPlaying("open")) {
			for (int i = 0; i < InventoryList.Count; i++) {
				inGameGUIScript.SpawnItem(gameObject, InventoryList[i], InventoryListParameter[i]);
			}
			InventoryList.Clear();
			InventoryListParameter.Clear();

			// PickUpGold drops the chest as target once it's empty.
			if (Gold > 0) {
				int chestGold = Gold;
				Gold = 0;
				inGameGUIScript.SpawnGold(gameObject, chestGold);
			}

			SetState(TreasureChestState.open);
		}
	}

	public void SetState(TreasureChestState newState) {
		State = newState;

		switch (State) {
			case TreasureChestState.opening:
				animation.Play("open");
				audio.Play();
				break;

			case TreasureChestState.open:
				// Save the chest state to the game data
				GameObject gameDataManagerObject = GameObject.Find("GameDataManager");
				if (gameDataManagerObject) {
					gameDataManagerObject.GetComponent<GameDataManager>().SaveGameData();
				}
				break;
		}
	}

	// A chest loaded as open is shown opened and empty.
	public void CheckState() {
		if (State == TreasureChestState.open) {
			InventoryList.Clear();
			InventoryListParameter.Clear();
			Gold = 0;

			animation.Play("open");
			animation["open"].normalizedTime = 1;
			animation["open"].enabled = true;
			animation.Sample();
			animation["open"].enabled = false;
		}
	}
}
