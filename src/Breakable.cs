/*
 * Replaces an intact object with its shattered pieces when Break is called, scatters them with an
 * explosion pushed from the player's side, and can hand the player a random battle card. Start
 * looks up the player, GUI and optional level-event objects, and Break later uses the player and
 * GUI references when a card drops.
 */
using UnityEngine;

public class Breakable : MonoBehaviour
{
	public GameObject StaticObject;
	public GameObject DynamicObject;
	public bool Broken = false;
	GameObject part;
	
	public BattleCard[] LootList;
	public BattleCard Loot;
	private PlayerControls playerScript;
	private BattleCards battleCardScript;	
	
	#region Level Event
	LevelEvents levelEventsScript;
	bool levelEvents = false;
	#endregion
	
	public ParticleEmitter BattleCardEmitter;

	// Use this for initialization
	void Start ()
	{
		GameObject playerObject = GameObject.Find("Dwarf");
		if (playerObject) playerScript = playerObject.GetComponent<PlayerControls>();
		
		GameObject guiControlsObject = GameObject.Find("In-Game GUI");
		if (guiControlsObject) battleCardScript = guiControlsObject.GetComponent<BattleCards>();
		
		GameObject levelEventsObject = GameObject.Find("LevelEvents");
		if (levelEventsObject!=null)
		{
			levelEventsScript = levelEventsObject.GetComponent<LevelEvents>();
			levelEvents = true;
		}
	}
	
	/// <summary>
	/// The shattered pieces are hidden until Break turns them on.
	/// </summary>
	void OnEnable()
	{
		if (!Broken)
		{
			if (DynamicObject!=null) DynamicObject.SetActiveRecursively(false);
		}
	}
	
	public void Break()
	{
		audio.Play();
		
		// Create shattered version
		Destroy(StaticObject);
		Destroy(gameObject.collider);
		DynamicObject.SetActiveRecursively(true);
		
		Vector3 playerPos = GameObject.Find("Dwarf").transform.position;
		// Each child of DynamicObject is one loose piece with its own rigidbody.
		for (int i=0; i<DynamicObject.transform.childCount; i++)
		{
			part = DynamicObject.transform.GetChild(i).gameObject;
			part.rigidbody.useGravity = true;
			// The explosion centre sits a quarter of the way toward the player and 0.1 lower, with
			// radius 1, so pieces fly away from the player.
			part.rigidbody.AddExplosionForce(100.0f, transform.position + (playerPos-transform.position)*0.25f + new Vector3(0,-0.1f,0), 1.0f);
		}
		
		Broken = true;
		
		if (LootList.Length>0)
		{
			// The integer Random.Range never returns its upper bound, so any index from 0 to
			// Length-1 can be picked.
			Loot = LootList[Random.Range(0, LootList.Length)];
			
			playerScript.PickUpBattleCard(gameObject, Loot);
			
			// Set the battle card
			BattleCardEmitter.renderer.material.mainTexture = battleCardScript.CardTexture[(int)Loot];
			BattleCardEmitter.Emit(1);	
		}
		
		// Call LevelEvents function
		if (levelEvents) levelEventsScript.CheckBreakableObjectEvent(gameObject);
	}
	
	public void CheckState() {
		// A broken object is moved 10 units up in its own local space.
		if (Broken) gameObject.transform.Translate(new Vector3(0, 10, 0));
	}
}
