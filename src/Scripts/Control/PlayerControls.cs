/*
 * Runs the player character on a tile grid, turning mouse clicks or touches into targets,
 * movement, attacks and item use, and keeping the player's stats, inventory and battle cards
 * saved. Awake reads saved data into the loaded* fields, and Start copies them into the live
 * fields and saves at once. Each frame, Update reads the mode set by the shared InGameGUI and
 * casts a screen ray through CheckRay, which tries the layer masks in a fixed order until one
 * handles the click. CheckRay then sets a target and calls CheckNavigation to walk there, or acts
 * on the spot. The walk is run by the State switch in Update: it moves along one axis, then the
 * other, snaps to tile centres, and in combat mode spends action points.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerControls : MonoBehaviour 
{	
	/// <summary>
	/// Update's switch runs on this state, and clicks and touches are only read while it is walk or
	/// combatstance.
	/// </summary>
	public PlayerState State;
	public GameObject PlayerModel;
	/// <summary>
	/// Update compares LoadOut with previousLoadOut each frame, so setting LoadOut from outside
	/// re-runs SetLoadOut. loadedLoadOut holds the saved value from Awake until Start applies it.
	/// </summary>
	public PlayerLoadOut LoadOut;
	private PlayerLoadOut previousLoadOut;
	private PlayerLoadOut loadedLoadOut;
	public GameObject LeftAxeModel;
	public GameObject RightAxeModel;
	public GameObject ShieldModel;
	public GameObject HammerModel;
	/// <summary>
	/// When set, ReceiveDamage subtracts SuperArmor in place of Armor.
	/// </summary>
	public bool AncientArmor;
	public Material AncientArmorMaterial;
	private float walkSpeed;
	private float runSpeed;
	public bool PlayerActive = true;
	public float MaxHealthPoints;
	public float HealthPoints;
	/// <summary>
	/// Only StartRunning writes this flag.
	/// </summary>
	private bool running = true;
	/// <summary>
	/// Action point costs are charged only while InGameGUI.CombatMode is true; out of combat these
	/// actions are free.
	/// </summary>
	public int MaxActionPoints = 3;
	public int ActionPoints;
	public int MovementCost = 1;
	public int AttackCost = 1;
	public int RangedAttackCost = 1;
	public float Armor;
	public float SuperArmor;
	/// <summary>
	/// Set by SetLoadOut for each load-out. ReceiveDamage subtracts it only while the player still
	/// has action points to spend.
	/// </summary>
	public float ExtraArmor;
	/// <summary>
	/// Battle card effects. Focus adds 1 to every attack and Warcry adds 3 to one attack. Stoneskin
	/// takes 1 off every hit, and Deflect takes 3 off one hit. EndCombatMode clears all of them.
	/// </summary>
	public bool FocusActive;
	public bool WarcryActive;
	public bool StoneskinActive;
	public bool DeflectActive;
	private bool arrivedOnNewTile;
	/// <summary>
	/// Recomputed every walk frame as the distance covered in one frame, so a tile counts as
	/// reached once the player is within one frame's step of it.
	/// </summary>
	private float triggerDistance = 0.05f;
	/// <summary>
	/// Per-hand weapon damage set by SetLoadOut and summed by ExecuteAttack.
	/// </summary>
	private int leftWeaponDamage;
	private int rightWeaponDamage;
	public int AxeDamage = 3;
	public int HammerDamage = 3;
	public int DamageBonus;
	public string attackType;
	public int DrinkPotionCost = 1;
	public int SwitchLoadOutCost = 1;
	public bool iOS;
	private int topLeftX;
    private int topLeftY;
    private int buttonWidth;
    private int buttonHeight;
    private Vector2 touchVector;
    private Ray touchRay;
    private Ray mouseRay;
    private RaycastHit rayHit;
	private RaycastHit forwardHit;
	public LayerMask NavigationMask;
	public LayerMask CollisionMask;
	public LayerMask FreeTilesMask;
	public LayerMask LineOfSightMask;
	public LayerMask MonsterMask;
	public LayerMask DeadMonsterMask;
	public LayerMask BreakableMask;
	public LayerMask PlayerMask;
	public LayerMask DoorMask;
	public LayerMask TreasureChestMask;
	public LayerMask AltarMask;
	public LayerMask SwitchMask;
	public LayerMask FloorBlockMask;
	public GameObject touchObject;
	private Vector3 touchWorldPosition;
	/// <summary>
	/// Tile the player is on, from PositionRounded. previousPositionRounded is the last tile whose
	/// arrival was counted, so a change between the two marks a new tile.
	/// </summary>
	public Vector3 positionRounded;
	/// <summary>
	/// Scratch value for the closest free neighbour tile found in CheckNavigation.
	/// </summary>
	private Vector3 tweenTargetPositionRounded;
	public Vector3 previousPositionRounded;
	/// <summary>
	/// targetPositionRounded is the clicked tile. navPositionRounded is the tile actually walked
	/// to: the target itself, or a free tile next to a target object.
	/// </summary>
	private Vector3 targetPositionRounded;
	private Vector3 previousTargetPositionRounded;
	private Vector3 navPositionRounded;
	/// <summary>
	/// Remaining distance to navPositionRounded on each axis. xFirst tells whether the current leg
	/// of the walk runs along x (true) or z (false).
	/// </summary>
	private float deltaX;	
	private float deltaZ;
	public bool xFirst;
	/// <summary>
	/// Yaw saved by SetOrientation and put back by StopWalking when the player snaps to a tile.
	/// </summary>
	private float previousOrientation;
	/// <summary>
	/// Unit offsets to the four orthogonal neighbours, filled in Start and used by CheckNavigation
	/// to find a free tile beside a target.
	/// </summary>
	private Vector3[] adjacentTileVector;
	public GameObject TargetObject;
	private Monster TargetObjectScript;
	public GameObject previousTargetObject;
	private TreasureChest TreasureChestScript;
	private Altar altarScript;
	private Lever switchScript;
	private PortalManager doorScript;
	private Breakable breakableScript;
	private bool breakingObject;
	/// <summary>
	/// Alternates between -1 and 1 so that each half of the run cycle plays its footstep once.
	/// </summary>
	public int currentFoot = -1;
	public float WarmUpTime;
	public float CoolDownTime;
	public bool coolDownActive;
	/// <summary>
	/// Time since the attack started. It is not reset when the hit lands, so CoolDownTime is
	/// measured from the start of the attack.
	/// </summary>
	public float attackTimer;
	private bool swooshPlayed;
	public int Gold;
	/// <summary>
	/// Shown value that Update moves toward Gold a few units per frame.
	/// </summary>
	public int DisplayedGold;
	/// <summary>
	/// Parallel lists: index i in InventoryList, InventoryListCounter and InventoryListParameter
	/// describe one stack, so every add or remove must touch all three together. The same pairing
	/// holds for BattleCardList and BattleCardListCounter.
	/// </summary>
	public List<InventoryItem> InventoryList;
	public List<int> InventoryListCounter;
	public List<int> InventoryListParameter;
	public List<BattleCard> BattleCardList;
	public List<int> BattleCardListCounter;
	
	private Rect leftButton;
	private Rect rightButton;
	private Rect upButton;
	private Rect downButton;
	public float runAnimTime;
	public AudioClip[] FootStepSound;
	public AudioClip[] AttackSound;
	public AudioClip[] HitSound;
	public AudioClip[] MissSound;
	public AudioClip[] BlockSound;
	public AudioClip[] ImpactSound;
	public AudioSource[] audioSource;
	private GameDataManager gameDataManagerScript;
	private InGameGUI inGameGUIScript;
	private Utils utilsScript;
	private DungeonManager dungeonManagerScript;
	private CombatActionGUI combatActionGUIScript;
	private GameModeOption previousGameMode;
	private Vector3 convertedMousePos;
	private Vector3 convertedTouchPos;
	
	/// <summary>
	/// Values read by LoadPlayerData in Awake and held until Start applies them, after the GUI
	/// references are found.
	/// </summary>
	private float loadedHealthPoints;
	private int loadedActionPoints;
	private int[] loadedInventoryArray;
	private int[] loadedInventoryCounterArray;
	private int[] loadedInventoryParameterArray;
	private int loadedGold;
	private int[] loadedBattleCardArray;
	private int[] loadedBattleCardCounterArray;
	
	private LevelEvents levelEventsScript;
	private bool levelEvents;
	private int Level;
	
	void Awake() 
	{
		// Loading happens in Awake so that saved position and rotation are in place before Start,
		// and so that the loaded* arrays exist when Start rebuilds the lists.
		LoadPlayerData();
	}
	
	void Start () 
	{
		// Turns off Unity's GUILayout pass for OnGUI, which draws only through CombatActionGUI and
		// Utils.
		useGUILayout = false;
		
		// Any of these lookups can fail. Update uses inGameGUIScript without a check, so the scene
		// needs an "In-Game GUI" object.
		GameObject inGameGUIObject = GameObject.Find("In-Game GUI");
		if (inGameGUIObject != null)
		{
			inGameGUIScript = inGameGUIObject.GetComponent<InGameGUI>();
			combatActionGUIScript = inGameGUIObject.GetComponent<CombatActionGUI>();	
		}
		
		GameObject levelEventsObject = GameObject.Find("LevelEvents");
		if (levelEventsObject != null)
		{
			levelEventsScript = levelEventsObject.GetComponent<LevelEvents>();
			levelEvents = true;
		}
		
		GameObject gameDataManagerObject = GameObject.Find("GameDataManager");
		if (gameDataManagerObject)
		{
			utilsScript = gameDataManagerObject.GetComponent<Utils>();
		}
		
		// Neighbour order is +z, +x, -z, -x. When two neighbours are equally close,
		// CheckNavigation keeps the later one in this order.
		adjacentTileVector = new Vector3[4];
		adjacentTileVector[0] = new Vector3(0, 0, 1);
		adjacentTileVector[1] = new Vector3(1, 0, 0);
		adjacentTileVector[2] = new Vector3(0, 0, -1);
		adjacentTileVector[3] = new Vector3(-1, 0, 0);
		
		positionRounded = PositionRounded(transform.position);
		previousPositionRounded = positionRounded;
		// Starting from play means the first Update switch to a paused or menu mode is seen as a
		// change and freezes the animations.
		previousGameMode = GameModeOption.play;
		
		HealthPoints = MaxHealthPoints;
		ActionPoints = MaxActionPoints;
		
		walkSpeed = 2.0f;
		runSpeed = 3.6f;
		
		// Sets the animation speeds and layers before the first idle crossfade.
		PlayAllAnimations();
		PlayIdle();
		
		if (SystemInfo.operatingSystem.Contains ("iPhone"))
		{
			iOS = true;
		}
		
		// Loaded values replace the defaults set just above. LoadPlayerData falls back to
		// MaxHealthPoints and MaxActionPoints only when the global keys are missing.
		HealthPoints = loadedHealthPoints;
		ActionPoints = loadedActionPoints;
		// Applies the saved load-out without saving again. If the GUI is already in combat mode,
		// this also charges SwitchLoadOutCost.
		SetLoadOut(loadedLoadOut, false);
		
		// Rebuilds the inventory from the saved int arrays by casting each value back to the enum.
		// The counter and parameter lists are replaced by new lists built from their arrays, so
		// they must match the item array in length for the index pairing to hold.
		InventoryList.Clear();
		InventoryListCounter.Clear();
		InventoryListParameter.Clear();
		for (int i = 0; i < loadedInventoryArray.Length; i++)
		{
			InventoryList.Add ((InventoryItem)loadedInventoryArray[i]);
		}
		InventoryListCounter = new List<int>(loadedInventoryCounterArray);
		InventoryListParameter = new List<int>(loadedInventoryParameterArray);
		
		Gold = loadedGold;
		DisplayedGold = Gold;
		
		BattleCardList.Clear();
		BattleCardListCounter.Clear();
		for (int i = 0; i < loadedBattleCardArray.Length; i++)
		{
			BattleCardList.Add ((BattleCard)loadedBattleCardArray[i]);
		}
		BattleCardListCounter = new List<int>(loadedBattleCardCounterArray);
		
		// Saves once right away, so the state just applied is written back through
		// GameDataManager.
		SaveGame();
	}
	
	void Update ()
	{
		// Catches LoadOut changes made outside SetLoadOut. SetLoadOut sets previousLoadOut, so
		// this fires only once per change.
		if (LoadOut != previousLoadOut)
		{
			SetLoadOut(LoadOut, false);
		}
		
		if (PlayerActive)
		{ 
			// The shown gold counts up 3 per frame and down 5 per frame, clamped to Gold. For
			// example, Gold 10 from a shown 0 goes 3, 6, 9, 10.
			if (DisplayedGold < Gold)
			{
				DisplayedGold += 3;
				if (DisplayedGold > Gold)
				{
					DisplayedGold = Gold;
				}
			}
			if (DisplayedGold > Gold)
			{
				DisplayedGold -= 5;
				if (DisplayedGold < Gold)
				{
					DisplayedGold = Gold;
				}
			}
			
			// Keeps only the fraction of the looping run clip's time, giving the place within the
			// current cycle. For example, 2.35 becomes 0.35.
			runAnimTime = animation["run"].normalizedTime;
			runAnimTime = runAnimTime - Mathf.Floor(runAnimTime);
			
			// Footsteps play only while run is the main clip in the blend, so a crossfade into or
			// out of run makes no sound.
			if (animation.IsPlaying("run") && animation["run"].weight > 0.8f)
			{
				// The first foot sounds between 0.1 and 0.6 of the cycle on source 0, and the
				// second from 0.6 on source 1. currentFoot makes each wait for the other, so each
				// sounds once per cycle.
				if (currentFoot == -1 && runAnimTime >= 0.1f && runAnimTime < 0.6f)
				{
					audioSource[0].clip = FootStepSound[UnityEngine.Random.Range(0,FootStepSound.Length)];
					audioSource[0].Play();
					currentFoot = 1;
				}
				if (currentFoot == 1 && runAnimTime >= 0.6f)
				{
					audioSource[1].clip = FootStepSound[UnityEngine.Random.Range(0,FootStepSound.Length)];
					audioSource[1].Play();
					currentFoot = -1;
				}
			}
		
			// Acts only on the frame the GUI mode changes. Paused, menu, map and inventory freeze
			// every clip at speed 0, and any other mode restores the playing speeds.
			if (previousGameMode != inGameGUIScript.GameMode)
			{
				if (inGameGUIScript.GameMode == GameModeOption.paused || inGameGUIScript.GameMode == GameModeOption.ingamemenu || inGameGUIScript.GameMode == GameModeOption.map || inGameGUIScript.GameMode == GameModeOption.inventory)
				{
					PauseAllAnimations();
				}
			
				else
				{
					PlayAllAnimations();
				}
				
				previousGameMode = inGameGUIScript.GameMode;
			}
			
			// Outside combat, the player turn keeps action points full, so movement is never
			// limited there.
			if (inGameGUIScript.GameMode == GameModeOption.playerturn)
			{
				if (inGameGUIScript.CombatMode)
				{
					
				}
				else
				{
					ActionPoints = MaxActionPoints;
				}
			}
			
			if (inGameGUIScript.GameMode == GameModeOption.play || inGameGUIScript.GameMode == GameModeOption.playerturn || inGameGUIScript.GameMode == GameModeOption.monsterturn || inGameGUIScript.GameMode == GameModeOption.paused)
			{	
				if (State == PlayerState.combatstance || State == PlayerState.walk)
				{
					// The mouse is read only when there are no touches. The y coordinate is
					// flipped because GUI rectangles measure from the top of the screen, while
					// Input.mousePosition measures from the bottom.
					if (Input.touchCount == 0)
					{
						convertedMousePos = new Vector3 (Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);

						// Clicks on the action GUI or while the intro is showing are not passed to
						// the world ray.
						if (!inGameGUIScript.ActioGUIRect().Contains(convertedMousePos) && !inGameGUIScript.showIntro)
						{
							mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
							CheckRay(mouseRay, false);
						}
						
						else
						{
						}
					}
				}
			}
			
			if (inGameGUIScript.GameMode == GameModeOption.play || inGameGUIScript.GameMode == GameModeOption.playerturn || inGameGUIScript.GameMode == GameModeOption.monsterturn || inGameGUIScript.GameMode == GameModeOption.paused)
			{	
				if (State == PlayerState.combatstance || State == PlayerState.walk)
				{
					int i = 0;
					bool touchHandled = false;
					// Only the first touch that began this frame outside the action GUI is
					// handled. touchHandled makes the loop skip the rest.
					while (i < Input.touchCount)
					{ 
						if (!touchHandled)
						{
							if (Input.GetTouch(i).phase == TouchPhase.Began)
							{
								touchVector = Input.GetTouch(i).position;
								
								convertedTouchPos = new Vector3 (touchVector.x, Screen.height - touchVector.y, 0);
							
								if (!inGameGUIScript.ActioGUIRect().Contains(convertedTouchPos))
								{
									touchRay = Camera.main.ScreenPointToRay(touchVector);
									CheckRay(touchRay, true);
									touchHandled = true;
								}
							
								else
								{							
								}
							}
						}					
						i++;
					}
				}
			}
			
			// Walking, attacking and the death reload run only in play or playerturn, so a monster
			// turn or a pause freezes the player where they stand.
			if (inGameGUIScript.GameMode == GameModeOption.play || inGameGUIScript.GameMode == GameModeOption.playerturn)
			{
				switch (State)
				{
					case PlayerState.dead:
						// Once the die clip is almost done, the session is saved and the current
						// scene is loaded again.
						if (animation["die"].normalizedTime >= 0.99f)
						{
							inGameGUIScript.SaveSessionData();
							Application.LoadLevel (Application.loadedLevelName);
						}
					break;
					
					case PlayerState.idle:					
						// An idle player with a pending target and enough action points starts
						// walking toward it.
						if (Vector3.Distance (positionRounded, targetPositionRounded) > 0.0f && ActionPoints >= MovementCost)
						{
							StartRunning();
						}	
					break;
						
					case PlayerState.walk:					
						// Runs every walk frame so that whatever lies ahead (a target to hit, a
						// door, a wall to turn at) is dealt with before moving on.
						if (CheckForwardCollision())
						{
							CheckCollisionType();
						}
						// For example, runSpeed 3.6 at a 0.016 s frame gives 0.0576, so the player
						// is within one step of a tile centre on both axes.
						triggerDistance = runSpeed * Time.deltaTime;
						arrivedOnNewTile = false;	
						positionRounded = PositionRounded(transform.position);
						
						// A new tile counts as reached only when its rounded position differs from
						// the last counted tile and the player is near its centre. In combat,
						// running out of movement points stops the player there.
						if (Vector3.Distance(positionRounded, previousPositionRounded) > 0.0f)
						{
							if (Mathf.Abs(transform.position.x - positionRounded.x) <= triggerDistance && Mathf.Abs(transform.position.z - positionRounded.z) <= triggerDistance)
							{
								arrivedOnNewTile = true;
								previousPositionRounded = positionRounded;
								if (inGameGUIScript.CombatMode && ActionPoints < MovementCost)
								{
									StopWalking();
								}
							}
						}
						
						// StopWalking may have run just above, so the state is checked again
						// before moving.
						if (State == PlayerState.walk)
						{
							if (xFirst)
							{
								// Walking along x. deltaZ is not recomputed here: it still holds
								// the value last set by CheckNavigation or TurnOrStop, and z does
								// not change on an x leg.
								deltaX = Mathf.Abs(navPositionRounded.x - transform.position.x);
								
								if (deltaX <= triggerDistance)
								{
									// Both axes are done. The player moves the last bit, is pinned
									// to the exact x, and stops. They then face the target and
									// check the way ahead again, so a monster, chest or lever on
									// the next tile is used at once.
									if (deltaZ <= triggerDistance)
									{
										// Translate covers the remaining distance along the facing
										// direction; the following assignment then removes any
										// float error from it.
										transform.Translate (0, 0, deltaX);
										transform.position = new Vector3 (navPositionRounded.x, transform.position.y, transform.position.z);
										StopWalking();
										if (TargetObject != null && TargetObject.layer != 11)
										{
											LookAtTarget(TargetObject);
											if (CheckForwardCollision())
											{
												CheckCollisionType();
											}
										}
									}
								
									else
									{
										// Only the x leg is done. The player snaps to the corner
										// tile, pays for the step in combat, and calls
										// CheckNavigation with clicked false. That recomputes the
										// axis and turns onto z without the click's extra charge
										// or a state change.
										transform.Translate (0, 0, deltaX);
										transform.position = new Vector3 (navPositionRounded.x, transform.position.y, transform.position.z);
										if (inGameGUIScript.CombatMode)
										{
											ActionPoints -= MovementCost;
											if (ActionPoints < 0)
											{
												ActionPoints = 0;
											}
										}
										
										CheckNavigation (targetPositionRounded, false);
									}
								}
							
								else
								{
									// A tile crossed in the middle of a leg is paid for on the
									// frame it is reached.
									if (arrivedOnNewTile && inGameGUIScript.CombatMode)
									{
										ActionPoints -= MovementCost;
										if (ActionPoints < 0)
										{
											ActionPoints = 0;
										}
									}
								
									// Moves forward in the facing direction, which SetOrientation
									// pointed along the current axis.
									transform.Translate (0, 0, runSpeed * Time.deltaTime);
								}
							}
							
							else
							{
								// Mirror of the x branch for a leg along z; deltaX holds its last
								// set value here.
								deltaZ = Mathf.Abs(navPositionRounded.z - transform.position.z);
								
								if (deltaZ <= triggerDistance)
								{
									if (deltaX <= triggerDistance)
									{
										transform.Translate (0, 0, deltaZ);
										transform.position = new Vector3 (transform.position.x, transform.position.y, navPositionRounded.z);
										StopWalking();
										if (TargetObject != null && TargetObject.layer != 11)
										{
											LookAtTarget(TargetObject);
											if (CheckForwardCollision())
											{
												CheckCollisionType();
											}
										}
									}
									
									else
									{
										transform.Translate (0, 0, deltaZ);
										transform.position = new Vector3 (transform.position.x, transform.position.y, navPositionRounded.z);
										
										if (inGameGUIScript.CombatMode)
										{
											ActionPoints -= MovementCost;
											if (ActionPoints < 0)
											{
												ActionPoints = 0;
											}
										}
										
										CheckNavigation (targetPositionRounded, false);
									}
								}
							
								else
								{
									if (arrivedOnNewTile && inGameGUIScript.CombatMode)
									{
										ActionPoints -= MovementCost;
										if (ActionPoints < 0)
										{
											ActionPoints = 0;
										}
									}							
								
									transform.Translate (0, 0, runSpeed * Time.deltaTime);
								}
							}
						}
					break;
					
					case PlayerState.combatstance:
						// In combat, a player standing with no action points left hands the turn
						// over through the GUI.
						if (inGameGUIScript.CombatMode && ActionPoints == 0)
						{
							EndTurn();
						}
					break;
					
					case PlayerState.attack:
						// Attack timeline, measured from the start: the swoosh plays at 75% of
						// WarmUpTime, and the hit lands once the timer passes WarmUpTime. The
						// player returns to combatstance once it passes CoolDownTime. For example,
						// with 0.4 and 0.6 that is a swoosh at 0.3 s, a hit at about 0.4 s and the
						// end at about 0.6 s.
						if (!coolDownActive)
						{
							if (!swooshPlayed && attackTimer >= 0.75f*WarmUpTime)
							{
								audioSource[0].clip = AttackSound[UnityEngine.Random.Range(0,AttackSound.Length)];
								audioSource[0].Play();
								swooshPlayed = true;
							}
						 	if (attackTimer > WarmUpTime)
							{
								// Sets coolDownActive right after the hit, so ExecuteAttack runs
								// only once per attack.
								ExecuteAttack();
								coolDownActive = true;
							}
							attackTimer += Time.deltaTime;
						}
						else if (attackTimer > CoolDownTime)
						{
							attackTimer = 0.0f;
							coolDownActive = false;
							StopAttacking();
						}
						else
						{
							attackTimer += Time.deltaTime;
						}
					break;
				}	
			}
		}
	}
	
	/// <summary>
	/// Fills the action points for the first turn of a fight.
	/// </summary>
	public void BeginCombatMode()
	{
		ActionPoints = MaxActionPoints;
	}
	
	/// <summary>
	/// Battle card effects last only for the fight that used them.
	/// </summary>
	public void EndCombatMode()
	{
		FocusActive = false;
		WarcryActive = false;
		StoneskinActive = false;
		DeflectActive = false;
	}
	
	public void BeginTurn()
	{
		ActionPoints = MaxActionPoints;
	}
	
	public void EndTurn()
	{
		// The GUI owns turn order; the player only asks it to end the turn.
		inGameGUIScript.EndPlayerTurn();
	}

	/// <summary>
	/// Handles one screen ray. It tries the masks in a fixed order: live monster, looted corpse,
	/// the player, breakable, chest, altar, lever, door, floor block, then floor. refreshView marks
	/// that a mask has handled the ray, so the later ones are skipped. confirmed is true for a
	/// touch or the Action button. Most branches act only when confirmed, so a plain mouse hover
	/// changes nothing. Nothing is handled during the monster turn, mid-attack or while hit.
	/// </summary>
	void CheckRay (Ray screenRay, bool touchInput)
	{
		bool confirmed = touchInput || Input.GetButtonDown("Action");
		bool refreshView = false;

		if (inGameGUIScript.GameMode != GameModeOption.monsterturn && State != PlayerState.attack && State != PlayerState.hit)
		{
			if (!refreshView)
			{
				//MonsterMask is my monsters layer
			
				if (Physics.Raycast (screenRay, out rayHit, 1000.0f, MonsterMask) && confirmed)
				{
					//This is a check to see if the player left clicked on an enemy
					
					Monster monsterScript;
					// A monster hit on layer 10 carries Monster on the collider itself; otherwise
					// the component is read from the collider's parent.
					if (rayHit.collider.gameObject.layer == 10)
					{
						monsterScript = rayHit.collider.gameObject.GetComponent<Monster>();
					}
					else
					{
						monsterScript = rayHit.collider.transform.parent.gameObject.GetComponent<Monster>();
					}
					
					// Dead monsters are skipped here, and the corpse branch below handles them.
					if (monsterScript.State != MonsterState.dead)
					{
						refreshView = true;
						
						ResetTarget("Monster");
						
						//What you have clicked on becomes the target
						if (rayHit.collider.gameObject.layer == 10)
						{
							TargetObject = rayHit.collider.gameObject;
						}
						else
						{
							TargetObject = rayHit.collider.transform.parent.gameObject;
						}
						
						TargetObjectScript = TargetObject.GetComponent<Monster>();
						
						inGameGUIScript.SetTargetMonster(TargetObject);

						previousTargetObject = TargetObject;
						
						// A neighbouring tile centre is 1.0 away, so anything beyond 1.05 means
						// walking to a free tile beside the monster. Anything closer means
						// attacking in place.
						if (Vector3.Distance(transform.position, TargetObject.transform.position) > 1.05f)
						{
							CheckNavigation(TargetObject.transform.position, true);
						}
						else
						{
							LookAtTarget(TargetObject);
							Attack();
						}
					}
				}
			}
			
			//Checks to see if the player clicked on a dead monster (to record its inventory)
			
			if (!refreshView)
			{
				if (Physics.Raycast (screenRay, out rayHit, 1000.0f, DeadMonsterMask))
			
				{
					// Together with the inner test, this acts only on a dead monster that still
					// holds items. A confirmed click on an empty corpse falls through to the later
					// masks.
					if (rayHit.collider.gameObject.GetComponent<Monster>().State != MonsterState.dead ||
						rayHit.collider.gameObject.GetComponent<Monster>().InventoryList.Count > 0)
					{
						if (confirmed && (rayHit.collider.gameObject.GetComponent<Monster>().State == MonsterState.dead
							&& rayHit.collider.gameObject.GetComponent<Monster>().InventoryList.Count > 0))
						{
							refreshView = true;
							
							ResetTarget("Monster");
							
							//What you have clicked on becomes the target
							TargetObject = rayHit.collider.gameObject;
							TargetObjectScript = TargetObject.GetComponent<Monster>();
							
							inGameGUIScript.SetTargetMonster(TargetObject);
							
							// Clicking the same corpse again does not walk or turn again.
							if (TargetObject != previousTargetObject)
							{
								previousTargetObject = TargetObject;
								
								if (Vector3.Distance(transform.position, TargetObject.transform.position) > 1.05f)
								{
									CheckNavigation(TargetObject.transform.position, true);
								}
								else
								{
									LookAtTarget(TargetObject);
								}	
							}
							
							else
							{	
							
							}
						}
					}
				}
			}
			
			if (!refreshView)
			{
				//PlayerMask is all objects on the Player layer
			
				if (Physics.Raycast (screenRay, out rayHit, 1000.0f, PlayerMask) && confirmed)
				{	
						// Clicking the player during the player's combat turn passes control to
						// the monsters. The current mode is stored in PreviousGameMode first.
						refreshView = true;
						
						ResetTarget("Player");
						TargetObject = rayHit.collider.gameObject;
            
						inGameGUIScript.SetTargetPlayer(true);
						
						previousTargetObject = TargetObject;
						
						if (inGameGUIScript.CombatMode)
						{
							if (inGameGUIScript.GameMode == GameModeOption.playerturn)
							{
								inGameGUIScript.PreviousGameMode = inGameGUIScript.GameMode;
								inGameGUIScript.SetGameMode (GameModeOption.monsterturn);
							}
						}
				}
			}
			
			//Checks to see if the player is clicking on a breakable object
			
			if (!refreshView)
			{
				if (Physics.Raycast (screenRay, out rayHit, 1000.0f, BreakableMask) && confirmed)
				{
					refreshView = true;
					
					ResetTarget("Breakable");
					
					//What you have clicked on becomes the target
					TargetObject = rayHit.collider.gameObject;
				
					// The Breakable component may sit on the collider or on its parent.
					if (TargetObject.GetComponent<Breakable>() == null)
					{
						TargetObject = rayHit.collider.gameObject.transform.parent.gameObject;
					}
				
					breakableScript = TargetObject.GetComponent<Breakable>();
					inGameGUIScript.SetTargetBreakable(TargetObject);
				
					// Within one tile, BreakObject starts an attack at once. Otherwise the player
					// walks over, and case 29 of CheckCollisionType breaks the object on arrival.
					if (Vector3.Distance(transform.position, TargetObject.transform.position) > 1.0f)
					{
						CheckNavigation(TargetObject.transform.position, true);
					}
				
					else
					{
						BreakObject();
					}
				}
			}
			
			//Checks to see if the player clicked on a treasure chest (to record its inventory)
			
			if (!refreshView)
			{
				if (Physics.Raycast (screenRay, out rayHit, 1000.0f, TreasureChestMask) && confirmed)
				{
					GameObject treasureChestToUse = null;
					
					// The collider tagged TreasureChest is the chest itself. Any other hit
					// collider is a child, so its parent is used.
					if (rayHit.collider.gameObject.tag == "TreasureChest")
					{
						treasureChestToUse = rayHit.collider.gameObject;
					}
					
					else
					{
						treasureChestToUse = rayHit.collider.transform.parent.gameObject;
					}
					
					// Only chests holding items or gold can be targets. An empty chest lets the
					// click fall through to the later masks.
					if (treasureChestToUse.GetComponent<TreasureChest>().InventoryList.Count > 0 ||
						treasureChestToUse.GetComponent<TreasureChest>().Gold > 0)
					{
						refreshView = true;
						
						ResetTarget("TreasureChest");
						
						//What you have clicked on becomes the target
						TargetObject = treasureChestToUse;
						TreasureChestScript = TargetObject.GetComponent<TreasureChest>();
						
						inGameGUIScript.SetTargetTreasureChest(TargetObject);
						
							// Large chests can be used from up to 1.5 away, others from 1.0.
							if (Vector3.Distance(transform.position, TargetObject.transform.position) > (TreasureChestScript.LargeObject ? 1.5f : 1.0f))
							{
								CheckNavigation(TargetObject.transform.position, true);
							}
							else
							{
								if (TargetObject != previousTargetObject)
								{
									inGameGUIScript.SetTargetTreasureChest(TargetObject);
									previousTargetObject = TargetObject;
									LookAtTarget(TargetObject);
								}
								
								// An open chest needs nothing more. A closed chest starts opening,
								// and a locked one tries to use a key from the inventory.
								switch (TreasureChestScript.State)
								{
									case TreasureChestState.open:
										break;
									
									case TreasureChestState.closed:
										TreasureChestScript.SetState (TreasureChestState.opening);
										break;
								
									case TreasureChestState.locked:
										UnlockTreasureChest();
										break;
								} 
							}
					}
				}
			}
			
			//Checks to see if the player clicked on an Altar
			if (!refreshView)
			{
				// Altars respond only outside combat and only to colliders tagged Altar.
				if (Physics.Raycast (screenRay, out rayHit, 1000.0f, AltarMask) && confirmed &&
					(rayHit.collider.gameObject.tag == "Altar") && !inGameGUIScript.CombatMode)
				{
					refreshView = true;
					GameObject altarObject = null;
					// The Altar component may be on the collider or its parent.
					altarScript = rayHit.collider.gameObject.GetComponent<Altar>();
					if (altarScript != null)
					{
						altarObject = rayHit.collider.gameObject;
					}
					else
					{
						altarObject = rayHit.collider.transform.parent.gameObject;
					}
					
					ResetTarget("Altar");
					
					//What you have clicked on becomes the target
					TargetObject = altarObject;
					altarScript = TargetObject.GetComponent<Altar>();
					
					inGameGUIScript.SetTargetAltar(TargetObject);
					
					if (Vector3.Distance(transform.position, TargetObject.transform.position) > 1.5f)
					{
						CheckNavigation(TargetObject.transform.position, true);
					}
					else
					{
						if (TargetObject != previousTargetObject)
						{
							inGameGUIScript.SetTargetAltar(TargetObject);
							previousTargetObject = TargetObject;
							LookAtTarget(TargetObject);
						}
						// Standing within 1.5 of the altar opens the shop mode.
						inGameGUIScript.SetGameMode(GameModeOption.shop);
					}
				}
			}
			
			//Checks to see if the player clicked on a "floor switch"
			if (!refreshView)
			{
				if (Physics.Raycast (screenRay, out rayHit, 1000.0f, SwitchMask) && confirmed &&
					(rayHit.collider.gameObject.GetComponent<Lever>() != null))
				{
					refreshView = true;
					
					ResetTarget("Switch");
					
					//What you have clicked on becomes the target
					TargetObject = rayHit.collider.gameObject;
					switchScript = TargetObject.GetComponent<Lever>();
					
					inGameGUIScript.SetTargetSwitch(TargetObject);
					
					if (Vector3.Distance(transform.position, TargetObject.transform.position) > 1.0f)
					{
						CheckNavigation(TargetObject.transform.position, true);
					}
					else
					{
						// The lever is flipped only when it is idle, so clicks during its
						// animation don't trigger it again.
						if (switchScript.AnimationState == (int)LeverState.idle)
						{
							LookAtTarget(TargetObject);
							switchScript.FlipSwitch();
						}
						
						if (TargetObject != previousTargetObject)
						{	
							previousTargetObject = TargetObject;
							LookAtTarget(TargetObject);
						}
						
						else
						{
						}
					}
				}
			}
			
			//Checks to see if the player clicked on a door
			
			if (!refreshView)
			{
				// Doors respond to clicks only outside combat.
				if (!inGameGUIScript.CombatMode && Physics.Raycast (screenRay, out rayHit, 1000.0f, DoorMask) && confirmed)
				
				{
					refreshView = true;
					
					ResetTarget(String.Empty);
					
					//What you have clicked on becomes the target
					TargetObject = rayHit.collider.gameObject;
					doorScript = rayHit.collider.gameObject.GetComponent<PortalManager>();
					
					if (Vector3.Distance(transform.position, TargetObject.transform.position) > 1.0f)
					{
						// For an open door, the goal is half a tile past the door along its
						// forward axis, so the player walks through. A closed door's own position
						// is the goal, and CheckCollisionType opens it on contact.
						CheckNavigation(TargetObject.transform.position + TargetObject.transform.forward * (doorScript.State == DoorState.open ? 0.5f : 0.0f), true);
					}
					
					else
					{
						switch (doorScript.State)
						{
							case DoorState.open:								
								CheckNavigation(TargetObject.transform.position + TargetObject.transform.forward * 0.5f, true);
								break;
							
							case DoorState.closed:
								doorScript.SetState(DoorState.open);
								break;
							
							case DoorState.locked:
								// CheckAndUnlock uses up one unit of the required key, and only
								// then does the door open.
								if (CheckAndUnlock (doorScript.RequiredKey))
								{
									doorScript.SetState(DoorState.open);
								}
								
								else
								{
								}
								break;
						}
					}
				}
			}
			
			//NavigationMask is the Navigation Layer. This will be the grey square on the map in front of the player prefab
			
			if (!refreshView)
			{
				// Floor blocks take the click and do nothing, so the floor behind them can't be
				// reached by clicking.
				if (Physics.Raycast (screenRay, out rayHit, 1000.0f, FloorBlockMask) && confirmed)
				{
					refreshView = true;
				}
			}
			
			if (!refreshView)
			{
				// A plain floor click clears every target and walks to the rounded hit point.
				if (Physics.Raycast (screenRay, out rayHit, 1000.0f, NavigationMask) && confirmed)
				{
					refreshView = true;
					
					ResetTarget(String.Empty);
					
					TargetObject = null;
					TargetObjectScript = null;
					previousTargetObject = null;	
					
					CheckNavigation (rayHit.point, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Plans a walk to targetPosition. It picks the goal tile, picks the first axis, points the
	/// player, and when clicked is true, pays and starts running. For a target object not on layer
	/// 11 or 23, the goal becomes the nearest of its four neighbours that is free. That lets the
	/// player stand beside a monster or chest instead of walking into it. Update also calls this
	/// with clicked false to turn onto the second axis after the first leg.
	/// </summary>
	void CheckNavigation (Vector3 targetPosition, bool clicked)
	{	
		targetPositionRounded = PositionRounded(targetPosition);
		navPositionRounded = targetPositionRounded;
		
		if (TargetObject != null && TargetObject.layer != 11 && TargetObject.layer != 23)
		{
			float distance = 1000.0f;
			float tempDistance = 1000.0f;
			
			for (int i = 0; i < 4; i++)
			{
				RaycastHit[] tileHits;
				
				// A ray starts 4 units above the neighbour tile and runs 5 units down. The tile
				// counts as free only if that ray hits exactly one collider on FreeTilesMask, and
				// that collider is on layer 12.
				tileHits = Physics.RaycastAll (targetPositionRounded + adjacentTileVector[i] + new Vector3(0.0f, 4.0f, 0.0f), -Vector3.up, 5.0f, FreeTilesMask);
				
				if (tileHits.Length == 1 && tileHits[0].collider.gameObject.layer == 12)
				{	
					tempDistance = Vector3.Distance (PositionRounded(transform.position), targetPositionRounded + adjacentTileVector[i]);
										
					// Uses <=, so among equally close free tiles the last one in
					// adjacentTileVector order wins. The 1000 starting value marks that no free
					// tile was found, in which case the goal stays the target tile.
					if (tempDistance <= distance)
					{
						distance = tempDistance;
						tweenTargetPositionRounded = targetPositionRounded + adjacentTileVector[i];
					}
				}
			}
			
			if (distance != 1000.0f)
			{	
				navPositionRounded = tweenTargetPositionRounded;
			}
		}
		
		deltaX = Mathf.Abs(navPositionRounded.x - transform.position.x);
		deltaZ = Mathf.Abs(navPositionRounded.z - transform.position.z);
	
		// The shorter axis is walked first; a zero distance on x means z only. For example, from
		// (0,0,0) to (2,0,5), deltaX 2 <= deltaZ 5 gives xFirst true, so the player walks 2 along
		// x and then 5 along z.
		if (deltaX > 0.0f)
		{
			if (deltaZ > 0.0f)
			{
				xFirst = (deltaX <= deltaZ);
			}
		
			else
			{
				xFirst = true;
			}
		}
	
		else
		{
			xFirst = false;
		}	
		
		SetOrientation();
		
		// If the chosen direction is blocked right away, the other axis is tried. No further check
		// is made here, so a player blocked both ways is caught by the clicked branch below.
		if (CheckForwardCollision())
		{
			xFirst = !xFirst;
			SetOrientation();
		}
		
		if (clicked)
		{
			// The movement cost is charged once per accepted click, and only when the first step
			// is clear. Each tile reached is also charged in Update.
			if (!inGameGUIScript.CombatMode || ActionPoints >= MovementCost)
			{
				if (!CheckForwardCollision())
				{	
					if (inGameGUIScript.CombatMode)
					{
						ActionPoints -= MovementCost;
						if (ActionPoints < 0)
						{
							ActionPoints = 0;
						}
					}
					
					switch (State)
					{
						case PlayerState.idle:
							StartRunning();
							break;
						
						case PlayerState.combatstance:
							StartRunning();
							break;
					}
					previousTargetPositionRounded = targetPositionRounded;
					// Moves the destination marker to the clicked tile, not the adjusted neighbour
					// tile.
					touchObject.transform.position = targetPositionRounded;
				}
			}
		}
	}
	
	/// <summary>
	/// Casts a ray 0.51 ahead (just over half a tile) from 0.05 above the feet against
	/// CollisionMask, and stores the hit in forwardHit for CheckCollisionType. Some hits don't
	/// count as blocking: open doors on layer 11, layer 16 objects that are not the current target,
	/// and anything on layer 23.
	/// </summary>
	bool CheckForwardCollision()
	{
		Ray collisionRay = new Ray (transform.position + new Vector3(0.0f, 0.05f, 0.0f), transform.forward);
		
		bool returnBool = Physics.Raycast (collisionRay, out forwardHit, 0.51f, CollisionMask);
		
		if (returnBool)
		{
			if (forwardHit.collider.gameObject.layer == 11)
			{
				// This overwrites the shared doorScript field with the door just hit.
				doorScript = forwardHit.collider.gameObject.GetComponent<PortalManager>();
			
				if (doorScript.State == DoorState.open)
				{
					returnBool = false;
				}
			}
			
			if (forwardHit.collider.gameObject.layer == 16 && TargetObject != forwardHit.collider.gameObject)
			{
				returnBool = false;
			}
			
			if (forwardHit.collider.gameObject.layer == 23)
			{
				returnBool = false;
			}
		}
		
		return returnBool;
	}
	
	/// <summary>
	/// Runs only after CheckForwardCollision returned true, and reacts to forwardHit by its layer.
	/// Reaching the current target uses it: attack, open, loot, flip, shop or break. Any other
	/// object in the way goes through TurnOrStop, which tries the other axis or stops.
	/// </summary>
	void CheckCollisionType()
	{
		switch (forwardHit.collider.gameObject.layer) 
		{
			
		case 10:
			if ((forwardHit.collider.gameObject == TargetObject))
			{
				StopWalking();
				Attack();
			}
		
			else
			{
				TurnOrStop();
			}
			break;
		
		case 11:
			// In combat mode this case takes no action.
			if (!inGameGUIScript.CombatMode)
			{	
				doorScript = forwardHit.collider.gameObject.GetComponent<PortalManager>();
				
				if (forwardHit.collider.gameObject == TargetObject)
				{
					switch (doorScript.State)
					{
						case DoorState.open:
							break;
						case DoorState.closed:
							StopWalking();
							LookAtTarget(TargetObject);
							doorScript.SetState(DoorState.open);
							break;
							
						case DoorState.locked:
							StopWalking();
							if (CheckAndUnlock (doorScript.RequiredKey))
							{
								doorScript.SetState(DoorState.open);
							}
							
							else
							{
							}
							break;
					}
				}
				
				else
				{
					// A locked door that isn't the target still stops the player, and it opens if
					// a matching key is in the inventory.
					if (doorScript.State == DoorState.locked)
					{
						StopWalking();
						if (TargetObject != null)
						{
							LookAtTarget(TargetObject);
						}
						if (CheckAndUnlock (doorScript.RequiredKey))
						{
							doorScript.SetState(DoorState.open);
						}
					}
				}
			}
			break;
			
		case 15:
			if ((forwardHit.collider.gameObject == TargetObject))
			{
				StopWalking();
					
				if (TargetObject != previousTargetObject)
				{
					inGameGUIScript.SetTargetTreasureChest(TargetObject);
					previousTargetObject = TargetObject;
				}
				TreasureChestScript = TargetObject.GetComponent<TreasureChest>();
				
				switch (TreasureChestScript.State)
				{
					case TreasureChestState.open:
						break;
						
					case TreasureChestState.closed:
						TreasureChestScript.SetState (TreasureChestState.opening);
						break;
					
					case TreasureChestState.locked:
						UnlockTreasureChest();
						break;
				}
			}
			
			else
			{
				TurnOrStop();
			}
			break;
		
		case 16:
			if ((forwardHit.collider.gameObject == TargetObject))
			{
				StopWalking();
			}
			break;
		
		case 25:
			if ((forwardHit.collider.gameObject == TargetObject))
			{
				switchScript = TargetObject.GetComponent<Lever>();
				inGameGUIScript.SetTargetSwitch(TargetObject);
				
				StopWalking();
				
				if (switchScript.AnimationState == (int)LeverState.idle)
				{
					LookAtTarget(TargetObject);
					switchScript.FlipSwitch();
				}
				
				// The GUI target highlights are updated only when the lever is a new target.
				if (TargetObject != previousTargetObject)
				{
					inGameGUIScript.SetTargetMonster(null);
					inGameGUIScript.SetTargetPlayer(false);
					inGameGUIScript.SetTargetTreasureChest(null);
					inGameGUIScript.SetTargetBreakable(null);
					inGameGUIScript.SetTargetAltar(null);
					inGameGUIScript.SetTargetSwitch(TargetObject);
					previousTargetObject = TargetObject;
				}
				
				else
				{
				}
			}
			
			else
			{
				TurnOrStop();
			}
			break;
		
		case 28:
			if ((forwardHit.collider.gameObject == TargetObject))
			{
				// A target on this layer without the Altar tag, or an altar during combat, is
				// treated like any other obstacle.
				if (forwardHit.collider.gameObject.tag == "Altar" && !inGameGUIScript.CombatMode)
				{
					StopWalking();
					
					if (TargetObject != previousTargetObject)
					{
						inGameGUIScript.SetTargetAltar(TargetObject);
						previousTargetObject = TargetObject;
					}
					
					altarScript = TargetObject.GetComponent<Altar>();
					inGameGUIScript.SetGameMode(GameModeOption.shop);
				}
				
				else
				{
					TurnOrStop();
				}
			}
			
			else
			{
				TurnOrStop();
			}
			break;
			
		case 29:
			//Should only stop if the particular breakable is hit
			if ((forwardHit.collider.gameObject == TargetObject))
			{
				breakableScript = TargetObject.GetComponent<Breakable>();
				StopWalking();
				BreakObject();
			}
			
			else
			{
				TurnOrStop();
			}
			break;
		
		default:
			TurnOrStop();
			break;
		}
	}
	
	/// <summary>
	/// Compares the remaining distance with the clicked tile, not the adjusted goal. If the other
	/// axis still has distance left, the player turns onto it. Otherwise the player stops, because
	/// the obstacle is on the last leg. For example, xFirst true, blocked, with deltaZ 3: the
	/// player turns to walk along z.
	/// </summary>
	void TurnOrStop()
	{
		deltaX = Mathf.Abs(targetPositionRounded.x - transform.position.x);
		deltaZ = Mathf.Abs(targetPositionRounded.z - transform.position.z);

		if ((xFirst && deltaZ > 0.0f)  ||  (!xFirst && deltaX > 0.0f))
		{		
			xFirst = !xFirst;
			SetOrientation();
		}	
		
		else
		{
			StopWalking();
		}
	}
	
	/// <summary>
	/// Casts a ray from half a unit above the player's tile toward the target tile against
	/// LineOfSightMask. The sight line counts as clear when nothing is hit, or when the hit is the
	/// player's own collider. This also overwrites the shared positionRounded and
	/// targetPositionRounded fields.
	/// </summary>
	bool LineOfSight (Vector3 targetPosition)
	{
		positionRounded = PositionRounded(transform.position);
		targetPositionRounded = PositionRounded(targetPosition);
		
		RaycastHit hit;
		
		bool returnBool = !Physics.Raycast (positionRounded + new Vector3(0.0f, 0.5f, 0.0f), targetPositionRounded - positionRounded, out hit, (targetPositionRounded - positionRounded).magnitude, LineOfSightMask);
		
		if (hit.collider == gameObject.collider)
		{
			returnBool = true;
		}
		
		return returnBool;
	}
	
	/// <summary>
	/// Called once per attack from the Update timeline. breakingObject is set by BreakObject and
	/// decides whether the target is a monster or a breakable.
	/// </summary>
	void ExecuteAttack()
	{	
		int totalDamage = 0;
		
		LookAtTarget(TargetObject);
		
		audioSource[1].clip = HitSound[UnityEngine.Random.Range(0,HitSound.Length)];
		audioSource[1].Play();
		
		if (!breakingObject)
		{
			// Adds the damage for the current load-out, then the card bonuses; Warcry is used up
			// by this hit. For example, dual axes with AxeDamage 3, Focus and Warcry give 3 + 3 +
			// 1 + 3 = 10.
			if (LoadOut == PlayerLoadOut.axe || LoadOut == PlayerLoadOut.axeshield)
			{
				totalDamage += rightWeaponDamage;
			}
			
			if (LoadOut == PlayerLoadOut.dualaxe)
			{
				totalDamage += rightWeaponDamage + leftWeaponDamage;
			}
			
			if (FocusActive)
			{
				totalDamage++;
			}
			
			if (WarcryActive)
			{
				totalDamage += 3;
				WarcryActive = false;
			}
			
			TargetObjectScript.ReceiveDamage(gameObject, totalDamage);
		}
		
		else
		{
			// A broken object clears the whole target state, so the next click starts fresh.
			breakableScript.Break();
			ResetTarget(String.Empty);
			breakableScript = null;
			TargetObject = null;
			previousTargetObject = null;
			breakingObject = false;
		}
	}
	
	/// <summary>
	/// Armor, then ExtraArmor (paid for with one action point, if any are left), then the card
	/// reductions are taken off the incoming damage. Anything above zero is taken from health. It
	/// returns the damage actually applied, or 0 for a block. For example, 5 damage, Armor 1, 2
	/// action points and axe-and-shield (ExtraArmor 3) give 1 damage and leave 1 action point.
	/// Adding Stoneskin makes it 0, a block.
	/// </summary>
	public float ReceiveDamage (GameObject attacker, float damage, bool vampire)
	{
		damage -= (AncientArmor ? SuperArmor : Armor);
		
		if (ActionPoints > 0)
		{
			ActionPoints--;
			damage -= ExtraArmor;
		}
		
		if (StoneskinActive)
		{
			damage -= 1.0f;
		}
		
		if (DeflectActive)
		{
			damage -= 3.0f;
			DeflectActive = false;
		}
		
		if (damage > 0.0f)
		{
			audioSource[1].clip = ImpactSound[UnityEngine.Random.Range(0,ImpactSound.Length)];
			audioSource[1].Play();

			HealthPoints -= damage;
			
			// Health is clamped at zero, and the death state lets Update reload the scene once the
			// die clip ends.
			if (HealthPoints <= 0.0f)
			{
				HealthPoints = 0.0f;
				State = PlayerState.dead;
				PlayDead();
			}
			
			else
			{
				StopWalking();
				PlayHit();
			}
		}
		
		else
		{
			damage = 0.0f;
			audioSource[1].clip = BlockSound[UnityEngine.Random.Range(0,BlockSound.Length)];
			audioSource[1].Play();
		}
			
		// The player turns to face the attacker, except for attackers on layer 18 or a null
		// attacker.
		if (attacker != null)
		{
			if (attacker.layer != 18)
			{
				LookAtTarget(attacker);
			}
		}
		
		return damage;
	}
	
	/// <summary>
	/// Within 1.1 of the target, the player faces it directly. Farther away, the player faces along
	/// the current axis only, keeping the other coordinate, so the walk runs on one axis at a time.
	/// The yaw is saved for StopWalking to put back.
	/// </summary>
	void SetOrientation()
	{
		//Orients player after every step
		
		if (Vector3.Distance (transform.position, targetPositionRounded) < 1.1f)
		{
			transform.LookAt (new Vector3(targetPositionRounded.x, transform.position.y, targetPositionRounded.z));
		}
		
		else
		{
			if (xFirst)
			{
				transform.LookAt (new Vector3(targetPositionRounded.x, transform.position.y, transform.position.z));
			}
			else
			{
				transform.LookAt (new Vector3(transform.position.x, transform.position.y, targetPositionRounded.z));
			}
		}
		
		previousOrientation = transform.eulerAngles.y;
	}
	
	/// <summary>
	/// Faces the centre of the target's tile at the player's own height, so the player turns
	/// without tilting.
	/// </summary>
	void LookAtTarget (GameObject tObject)
	{
		Vector3 tempVector = PositionRounded(new Vector3 (tObject.transform.position.x, transform.position.y, tObject.transform.position.z));
		
		transform.LookAt (tempVector);
	}
	
	/// <summary>
	/// Clears every GUI target highlight except the named category. String.Empty clears them all.
	/// </summary>
	public void ResetTarget (string excludedObject)
	{
		if (excludedObject != "Player")
		{
			inGameGUIScript.SetTargetPlayer(false);
		}
		
		if (excludedObject != "Monster")
		{
			inGameGUIScript.SetTargetMonster(null);
		}
		
		if (excludedObject != "Breakable")
		{
			inGameGUIScript.SetTargetBreakable(null);
		}
		
		if (excludedObject != "TreasureChest")
		{
			inGameGUIScript.SetTargetTreasureChest(null);
		}
		
		if (excludedObject != "Switch")
		{
			inGameGUIScript.SetTargetSwitch(null);
		}
		
		if (excludedObject != "Altar")
		{
			inGameGUIScript.SetTargetAltar(null);
		}
	}
	
	/// <summary>
	/// Applies a load-out: shows the right models and sets weapon damage, ExtraArmor and
	/// CoolDownTime. WarmUpTime is 0.4 for all of them. Dual axes double the damage and the
	/// cool-down (1.2 against 0.6), and the shield gives 3 ExtraArmor instead of 1. A value without
	/// a case here leaves the models and stats as they were. In combat, the switch costs
	/// SwitchLoadOutCost, and saveGame asks GameDataManager to save.
	/// </summary>
	void SetLoadOut (PlayerLoadOut newLoadOut, bool saveGame)
	{
		if (PlayerActive)
		{
			if (inGameGUIScript != null && inGameGUIScript.CombatMode)
			{
				ActionPoints -= SwitchLoadOutCost;
			}
		}
		
		LoadOut = newLoadOut;
		WarmUpTime = 0.4f;
		
		switch (LoadOut)
		{
			case PlayerLoadOut.axe:
				LeftAxeModel.renderer.enabled = false;
				RightAxeModel.renderer.enabled = true;
				ShieldModel.renderer.enabled = false;
				HammerModel.renderer.enabled = false;
		
				leftWeaponDamage = 0;
				rightWeaponDamage = AxeDamage;
				ExtraArmor = 1.0f;
				CoolDownTime = 0.6f;
				break;
			
			case PlayerLoadOut.dualaxe:
					LeftAxeModel.renderer.enabled = true;
					RightAxeModel.renderer.enabled = true;
					ShieldModel.renderer.enabled = false;
					HammerModel.renderer.enabled = false;
			
					leftWeaponDamage = AxeDamage;
					rightWeaponDamage = AxeDamage;
					ExtraArmor = 1.0f;
					CoolDownTime = 1.2f;
					break;
				
			case PlayerLoadOut.axeshield:
				LeftAxeModel.renderer.enabled = false;
				RightAxeModel.renderer.enabled = true;
				ShieldModel.renderer.enabled = true;
				HammerModel.renderer.enabled = false;
			
				leftWeaponDamage = 0;
				rightWeaponDamage = AxeDamage;
				ExtraArmor = 3.0f;
				CoolDownTime = 0.6f;
				break;
		}
		
		// Keeps Update's change check from firing again for this load-out.
		previousLoadOut = LoadOut;
	
		if (gameDataManagerScript != null && saveGame)
		{
			gameDataManagerScript.SaveGameData();
		}
	}
	
	/// <summary>
	/// previousPositionRounded is reset only when the walk starts, so a click made mid-walk does
	/// not count the current tile as new again.
	/// </summary>
	void StartRunning()
	{
		if (State != PlayerState.walk)
		{
			previousPositionRounded = positionRounded;
			State = PlayerState.walk;
		}
		
		running = true;
		PlayRun();
	}
	
	/// <summary>
	/// Snaps the player to the tile centre and puts back the yaw from SetOrientation. Callers that
	/// need a different facing, such as LookAtTarget, must call it after this.
	/// </summary>
	void StopWalking()
	{
		State = PlayerState.combatstance;
		positionRounded = PositionRounded(transform.position);
		previousPositionRounded = positionRounded;
		transform.position = positionRounded;
		transform.eulerAngles = new Vector3(0.0f, previousOrientation, 0.0f);
		PlayIdle();
	}
	
	/// <summary>
	/// Starts an attack only when both attack clips are at rest (not started, or at least 0.99
	/// through) and action points allow it. It snaps to the tile, faces the target and resets the
	/// Update attack timeline.
	/// </summary>
	public void Attack()
	{
			if (!inGameGUIScript.CombatMode || ActionPoints >= AttackCost)
			{
				if (State != PlayerState.attack)
				{
					if (animation["attack-dual-axes"].normalizedTime == 0.0f || animation["attack-dual-axes"].normalizedTime >= 0.99f)
					{
						if (animation["attack-axe-shield"].normalizedTime == 0.0f || animation["attack-axe-shield"].normalizedTime >= 0.99f)
						{
							State = PlayerState.attack;
							transform.position = PositionRounded(transform.position);
							LookAtTarget(TargetObject);
							PlayAttack();
							attackTimer = 0.0f;
							coolDownActive = false;
							swooshPlayed = false;	
							
							if (inGameGUIScript.CombatMode)
							{
								ActionPoints -= AttackCost;
								if (ActionPoints < 0)
								{
									ActionPoints = 0;
								}
							}
						}
					}
				}
			}
	}
	
	void StopAttacking()
	{
		State = PlayerState.combatstance;
		PlayIdle();
	}
	
	/// <summary>
	/// breakingObject is true only when Attack will pass its action point check, so ExecuteAttack
	/// breaks the object instead of damaging a monster.
	/// </summary>
	public void BreakObject()
	{
		breakingObject = !inGameGUIScript.CombatMode || ActionPoints >= AttackCost;
		Attack();
	}
	
	/// <summary>
	/// Heals half of max health, up to the maximum, and uses one healing potion from the first
	/// matching stack. For example, max 20 at 15 goes to 25 and is clamped to 20. The game saves
	/// even when nothing was drunk.
	/// </summary>
	public void DrinkPotion()
	{
		if (HealthPoints < MaxHealthPoints)
		{
			if (!inGameGUIScript.CombatMode || ActionPoints >= DrinkPotionCost)
			{
				HealthPoints += 0.5f*MaxHealthPoints;
				
				if (HealthPoints > MaxHealthPoints)
				{
					HealthPoints = MaxHealthPoints;
				}
				
				DecreaseInventoryItemCounter(InventoryItem.healingpotion);
				
				if (inGameGUIScript.CombatMode)
				{
					ActionPoints -= DrinkPotionCost;
				}
				
				if (ActionPoints < 0)
				{
					ActionPoints = 0;
				}
			}
		}
		
		SaveGame();
	}
	
	/// <summary>
	/// Restores full health and uses one restoration card. This is allowed only in combat when the
	/// GUI's previous mode was the player turn.
	/// </summary>
	public void ActivateRevival()
	{
		if (HealthPoints < MaxHealthPoints && inGameGUIScript.CombatMode && inGameGUIScript.PreviousGameMode == GameModeOption.playerturn)
		{
			HealthPoints = MaxHealthPoints;
			DecreaseBattleCardCounter(BattleCard.restoration);		
			
			if (ActionPoints < 0)
			{
				ActionPoints = 0;
			}
		}
		
		SaveGame();
	}
	
	/// <summary>
	/// Each card effect can be active only once at a time, and using one takes one card off its
	/// stack.
	/// </summary>
	public void ActivateFocus()
	{
		if (inGameGUIScript.CombatMode && inGameGUIScript.PreviousGameMode == GameModeOption.playerturn && !FocusActive)
		{
			FocusActive = true;
			DecreaseBattleCardCounter(BattleCard.focus);
		}
	}
	
	public void ActivateWarcry()
	{
		if (inGameGUIScript.CombatMode && inGameGUIScript.PreviousGameMode == GameModeOption.playerturn && !WarcryActive)
		{
			WarcryActive = true;
			DecreaseBattleCardCounter(BattleCard.warcry);
		}
	}
	
	public void ActivateStoneskin()
	{
		if (inGameGUIScript.CombatMode && inGameGUIScript.PreviousGameMode == GameModeOption.playerturn && !StoneskinActive)
		{
			StoneskinActive = true;
			DecreaseBattleCardCounter(BattleCard.stoneskin);
		}
	}
	
	public void ActivateDeflect()
	{
		if (inGameGUIScript.CombatMode && inGameGUIScript.PreviousGameMode == GameModeOption.playerturn && !DeflectActive)
		{
			DeflectActive = true;
			DecreaseBattleCardCounter(BattleCard.deflect);
		}
	}
	
	/// <summary>
	/// Takes one from the first matching card stack and removes the stack at zero. A card not in
	/// the list changes nothing.
	/// </summary>
	private void DecreaseBattleCardCounter(BattleCard bc)
	{
		for (int i = 0; i < BattleCardList.Count; i++)
		{
			if (BattleCardList[i] == bc)
			{
				BattleCardListCounter[i]--;
				if (BattleCardListCounter[i] <= 0)
				{
					BattleCardList.RemoveAt(i);
					BattleCardListCounter.RemoveAt(i);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Same as the card version, but removes the entry from all three parallel inventory lists so
	/// they stay aligned.
	/// </summary>
	private void DecreaseInventoryItemCounter(InventoryItem invItem)
	{
		for (int i = 0; i < InventoryList.Count; i++)
		{
			if (InventoryList[i] == invItem)
			{
				InventoryListCounter[i]--;
				if (InventoryListCounter[i] <= 0)
				{
					InventoryList.RemoveAt(i);
					InventoryListCounter.RemoveAt(i);
					InventoryListParameter.RemoveAt(i);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Items stack by item and parameter together. A matching pair adds to its count, and any other
	/// pair starts a new stack with count 1. For example, a key with parameter 2 next to a stack of
	/// parameter 1 keys gets its own entry. Shield, axe and armor pickups also change equipment and
	/// tell LevelEvents which object gave them.
	/// </summary>
	public void PickUpItem (GameObject spawnObject, InventoryItem ItemID, int ItemParameter)
	{
		int count = 0;
		bool itemFound = false;
		if (InventoryList.Contains(ItemID))
		{
			foreach (InventoryItem ii in InventoryList)
			{
				if (ii == ItemID)
				{
					if (InventoryListParameter[count] == ItemParameter)
					{
						InventoryListCounter[count]++;
						itemFound = true;
					}
				}
				count++;
			}
			if (!itemFound)
			{
				InventoryList.Add (ItemID);
				InventoryListCounter.Add(1);
				InventoryListParameter.Add(ItemParameter);
			}
		}
		
		else
		{
			InventoryList.Add (ItemID);
			InventoryListCounter.Add(1);
			InventoryListParameter.Add(ItemParameter);
		}
	
		if (ItemID == InventoryItem.shield)
		{
			SwitchToAxeShield();
			
			if (levelEvents)
			{
				levelEventsScript.CheckTreasureChestEvent(spawnObject);
			}
		}
		
		// SwitchToDualAxe checks the stack count itself, so a first axe changes nothing.
		if (ItemID == InventoryItem.axe)
		{
			SwitchToDualAxe();
			
			if (levelEvents)
			{
				levelEventsScript.CheckTreasureChestEvent(spawnObject);
			}
		}
		
		if (ItemID == InventoryItem.armor)
		{
			SwitchToAncientArmor();
			// Picking up armor also restores full health.
			HealthPoints = MaxHealthPoints;
			
			if (levelEvents)
			{
				levelEventsScript.CheckTreasureChestEvent(spawnObject);
			}
		}
		
		SaveGame();
	}
	
	/// <summary>
	/// A card costs 300 gold. With less gold nothing happens.
	/// </summary>
	public void BuyBattleCard (GameObject spawnObject, BattleCard ItemID)
	{
		if (Gold >= 300)
		{
			Gold -= 300;
			PickUpBattleCard (spawnObject, ItemID);
		}
	}

	public void PickUpBattleCard (GameObject spawnObject, BattleCard ItemID)
	{
		int count = 0;
		bool itemFound = false;
		if (BattleCardList.Contains(ItemID))
		{
			foreach (BattleCard ii in BattleCardList)
			{
				if (ii == ItemID)
				{
					BattleCardListCounter[count]++;
					itemFound = true;
				}
				count++;
			}
			if (!itemFound)
			{
				BattleCardList.Add (ItemID);
				BattleCardListCounter.Add(1);
			}
		}
		
		else
		{
			BattleCardList.Add (ItemID);
			BattleCardListCounter.Add(1);
		}
	
		SaveGame();
	}
	
	/// <summary>
	/// When the chest being looted has no items left, every target is cleared so the next click
	/// starts fresh.
	/// </summary>
	public void PickUpGold (int PickedUpGold)
	{
		Gold += PickedUpGold;
		if (TreasureChestScript != null && TreasureChestScript.InventoryList.Count == 0)
		{
			TargetObject = null;
			previousTargetObject = null; 
	
			inGameGUIScript.SetTargetTreasureChest(null);
			inGameGUIScript.SetTargetMonster(null);
			inGameGUIScript.SetTargetSwitch(null);
			inGameGUIScript.SetTargetPlayer(false);
		}
	}
	
	public void UnlockTreasureChest ()
	{
		// Unlocking is only possible outside combat. Without the key, the chest is set back to
		// locked.
		if (!inGameGUIScript.CombatMode)
		{
			if (CheckAndUnlock(TreasureChestScript.RequiredKey))
			{	
				TreasureChestScript.SetState(TreasureChestState.opening);
				SaveGame();
			}
		
			else
			{
				TreasureChestScript.SetState(TreasureChestState.locked);
			}
		}
	}
	
	/// <summary>
	/// Uses one unit of the first stack of the required item, removing the stack from all three
	/// lists when it was the last unit. It returns whether the item was found.
	/// </summary>
	private bool CheckAndUnlock (InventoryItem requiredObject)
	{
		bool foundObject = false;
		
		if (InventoryList.Contains (requiredObject))
		{
			for (int i = 0; i < InventoryList.Count ; i++)
			{
				if (InventoryList[i] == requiredObject)
				{
					foundObject = true;
					if (InventoryListCounter[i] > 1)
					{
						InventoryListCounter[i]--;
					}
				
					else
					{
						InventoryList.RemoveAt(i);
						InventoryListCounter.RemoveAt(i);
						InventoryListParameter.RemoveAt(i);
					}
					break;
				}
			}
		}
		
		return foundObject;
	}
	
	public void SwitchToDualAxe()
	{
		// Dual wield is chosen only when the first inventory stack holds exactly two. The fallback
		// used when the inventory is loaded puts InventoryItem.axe in that first place.
		if (InventoryListCounter[0] == 2)
		{	
			SetLoadOut (PlayerLoadOut.dualaxe, true);
		}
	}
	
	public void SwitchToAxeShield()
	{
		SetLoadOut (PlayerLoadOut.axeshield, true);
	}
	
	public void SwitchToAncientArmor()
	{
		AncientArmor = true;
		PlayerModel.renderer.material = AncientArmorMaterial;
	}
	
	/// <summary>
	/// Looks up GameDataManager on every call and does nothing if it is missing. It also keeps the
	/// reference, so SetLoadOut can save through it.
	/// </summary>
	void SaveGame()
	{
		GameObject gameDataManagerObject = GameObject.Find("GameDataManager");
		if (gameDataManagerObject)
		{
			gameDataManagerScript = gameDataManagerObject.GetComponent<GameDataManager>();
			gameDataManagerScript.SaveGameData();
		}
	}
	
	/// <summary>
	/// Rounds each axis to the nearest whole tile. Mathf.Round sends .5 to the even integer, so 2.5
	/// gives 2 and 3.5 gives 4.
	/// </summary>
	Vector3 PositionRounded (Vector3 positionVector)
	{
		return new Vector3(Mathf.Round(positionVector.x), Mathf.Round(positionVector.y), Mathf.Round(positionVector.z));
	}
	
	public void PlayIdle()
	{		
		animation.CrossFade ("idle", 0.2f);
	}
	
	public void PlayWalk()
	{	
		animation.CrossFade ("walk", 0.1f);
	}
	
	public void PlayRun()
	{	
		animation.CrossFade ("run", 0.1f);
	}
	
	public void PlayAttack()
	{	
		if (LoadOut == PlayerLoadOut.dualaxe)
		{
			animation.CrossFade ("attack-dual-axes", 0.1f);
		}
		
		else
		{
			animation.CrossFade ("attack-axe-shield", 0.1f);
		}
	}
	
	public void PlayHit()
	{	
		animation.CrossFade ("shield-block", 0.1f);
	}
	
	public void PlayDead()
	{	
		animation.CrossFade ("die", 0.1f);
	}
	
	void PauseAllAnimations()
	{
		animation["idle"].speed = 0;
		animation["run"].speed = 0;
		animation["attack-axe-shield"].speed = 0;
		animation["attack-dual-axes"].speed = 0;
		animation["attack-two-handed-hammer"].speed = 0;
		animation["shield-block"].speed = 0;
		animation["die"].speed = 0;
	}
	
	/// <summary>
	/// Idle speed is randomised a little. shield-block is put on animation layer 10 so the hit
	/// reaction blends over the other clips.
	/// </summary>
	void PlayAllAnimations()
	{
		animation["idle"].speed = UnityEngine.Random.Range(0.9f, 1.1f);
		animation["run"].speed = 1.8f;
		animation["attack-axe-shield"].speed = 1.25f;
		animation["attack-dual-axes"].speed = 1.25f;
		animation["attack-two-handed-hammer"].speed = 1.25f;
		animation["shield-block"].layer = 10;
		animation["shield-block"].speed = 1.0f;
		animation["die"].speed = 1.0f;
	}

	void OnGUI() 
	{	
		// The combat action GUI is drawn only while alive during either combat turn; the last
		// argument tells whether it is the player's turn.
		if ((inGameGUIScript != null && inGameGUIScript.CombatMode) &&
			(inGameGUIScript.GameMode == GameModeOption.playerturn || inGameGUIScript.GameMode == GameModeOption.monsterturn) &&
			(HealthPoints > 0.0f))
		{
			combatActionGUIScript.DrawGUI(gameObject, 1.1f, ActionPoints, (inGameGUIScript.GameMode == GameModeOption.playerturn));
		}

		if (State == PlayerState.dead && animation["die"].normalizedTime >= 0.99f && utilsScript != null)
		{
			utilsScript.DisplayLoadingText();
		}
	}
	
	/// <summary>
	/// Saves the player to PlayerPrefs. The global keys are written every time while the player is
	/// active. A second copy with the level number on each key is written only when that level is
	/// not "Current Level", and LoadPlayerData reads it back on entering that level. Position and
	/// rotation are saved only in the global keys.
	/// </summary>
	public void SavePlayerData()
	{
		if (dungeonManagerScript == null)
		{
			GameObject dungeonManagerObject = GameObject.Find("Dungeon Manager");
			if (dungeonManagerObject)
			{
				dungeonManagerScript = dungeonManagerObject.GetComponent<DungeonManager>();
			}
		}
		
		if (dungeonManagerScript != null)
		{
			Level = dungeonManagerScript.Level;
		}
		
		int saveLoadOut = (int)LoadOut;
		int[] tempInventoryArray = new int[InventoryList.Count];
		int[] tempBattleCardArray = new int[BattleCardList.Count];
		
		if (PlayerActive)
		{
			if (Level != PlayerPrefs.GetInt("Current Level"))
			{
				PlayerPrefs.SetInt ("Player Load-Out " + Level, saveLoadOut);
				PlayerPrefsX.SetBool ("Player Armor " + Level, AncientArmor);
				PlayerPrefs.SetFloat ("Player HealthPoints " + Level, HealthPoints);
				PlayerPrefs.SetInt ("Player ActionPoints " + Level, ActionPoints);
				
				if (InventoryList.Count > 0)
				{
					for (int i = 0; i < InventoryList.Count; i++)
					{
						tempInventoryArray[i] = (int)InventoryList[i];
					}
					PlayerPrefsX.SetIntArray ("Player Inventory List " + Level, tempInventoryArray);
					PlayerPrefsX.SetIntArray ("Player Inventory List Counter " + Level, InventoryListCounter.ToArray());
					PlayerPrefsX.SetIntArray ("Player Inventory List Parameter " + Level, InventoryListParameter.ToArray());
				}
				else
				{
					PlayerPrefsX.SetIntArray ("Player Inventory List " + Level, tempInventoryArray);
					PlayerPrefsX.SetIntArray ("Player Inventory List Counter " + Level, InventoryListCounter.ToArray());
					PlayerPrefsX.SetIntArray ("Player Inventory List Parameter " + Level, InventoryListParameter.ToArray());
				}
				
				PlayerPrefs.SetInt ("Player Gold " + Level, Gold);
				
				if (BattleCardList.Count > 0)
				{
					for (int i = 0; i < BattleCardList.Count; i++)
					{
						tempBattleCardArray[i] = (int)BattleCardList[i];
					}
					PlayerPrefsX.SetIntArray ("Player Battle Card List " + Level, tempBattleCardArray);
					PlayerPrefsX.SetIntArray ("Player Battle Card List Counter " + Level, BattleCardListCounter.ToArray());
				}
				else
				{
					PlayerPrefsX.SetIntArray ("Player Battle Card List " + Level, tempBattleCardArray);
					PlayerPrefsX.SetIntArray ("Player Battle Card List Counter " + Level, BattleCardListCounter.ToArray());
				}
			}
			
			PlayerPrefsX.SetVector3 ("Player Position", PositionRounded(transform.position));
			PlayerPrefs.SetInt ("Player Rotation", Mathf.RoundToInt(transform.eulerAngles.y));
			PlayerPrefs.SetInt ("Player Load-Out", saveLoadOut);
			PlayerPrefsX.SetBool ("Player Armor", AncientArmor);
			PlayerPrefs.SetFloat ("Player HealthPoints", HealthPoints);
			PlayerPrefs.SetInt ("Player ActionPoints", ActionPoints);
			
			if (InventoryList.Count > 0)
			{
				for (int i = 0; i < InventoryList.Count; i++)
				{
					tempInventoryArray[i] = (int)InventoryList[i];
				}
				PlayerPrefsX.SetIntArray ("Player Inventory List", tempInventoryArray);
				PlayerPrefsX.SetIntArray ("Player Inventory List Counter", InventoryListCounter.ToArray());
				PlayerPrefsX.SetIntArray ("Player Inventory List Parameter", InventoryListParameter.ToArray());
			}
			else
			{
				PlayerPrefsX.SetIntArray ("Player Inventory List", tempInventoryArray);
				PlayerPrefsX.SetIntArray ("Player Inventory List Counter", InventoryListCounter.ToArray());
				PlayerPrefsX.SetIntArray ("Player Inventory List Parameter", InventoryListParameter.ToArray());
			}
			
			PlayerPrefs.SetInt ("Player Gold", Gold);
			
			if (BattleCardList.Count > 0)
			{
				for (int i = 0; i < BattleCardList.Count; i++)
				{
					tempBattleCardArray[i] = (int)BattleCardList[i];
				}
				PlayerPrefsX.SetIntArray ("Player Battle Card List", tempBattleCardArray);
				PlayerPrefsX.SetIntArray ("Player Battle Card List Counter", BattleCardListCounter.ToArray());
			}
			else
			{
				PlayerPrefsX.SetIntArray ("Player Battle Card List", tempBattleCardArray);
				PlayerPrefsX.SetIntArray ("Player Battle Card List Counter", BattleCardListCounter.ToArray());
			}
		}
	}
	
	public void LoadPlayerData()
	{ 
		int loadLevel = 0;
		DungeonManager tempDungeonManagerScript = null;
		GameObject tempDungeonManagerObject = GameObject.Find("Dungeon Manager");
		if (tempDungeonManagerObject != null)
		{
			tempDungeonManagerScript = tempDungeonManagerObject.GetComponent<DungeonManager>();
			loadLevel = tempDungeonManagerScript.Level;
		}
		
		// A per-level copy is used when the level is known, is not "Current Level" and has saved
		// data. Otherwise the global keys are read.
		if (loadLevel != PlayerPrefs.GetInt("Current Level") && loadLevel != 0 && PlayerPrefs.HasKey("Player HealthPoints " + loadLevel))
		{
			loadedHealthPoints = PlayerPrefs.GetFloat ("Player HealthPoints " + loadLevel);
			loadedActionPoints = PlayerPrefs.GetInt ("Player ActionPoints " + loadLevel);
			
			loadedLoadOut = (PlayerLoadOut)PlayerPrefs.GetInt("Player Load-Out " + loadLevel);
			LoadOut = loadedLoadOut;
			
			AncientArmor = PlayerPrefsX.GetBool("Player Armor " + loadLevel);
			if (AncientArmor)
			{
				SwitchToAncientArmor();
			}
			
			loadedInventoryArray = PlayerPrefsX.GetIntArray ("Player Inventory List " + loadLevel);
			loadedInventoryCounterArray = PlayerPrefsX.GetIntArray("Player Inventory List Counter " + loadLevel);
			loadedInventoryParameterArray = PlayerPrefsX.GetIntArray("Player Inventory List Parameter " + loadLevel);
		
			loadedGold = PlayerPrefs.GetInt ("Player Gold " + loadLevel);
			
			loadedBattleCardArray = PlayerPrefsX.GetIntArray ("Player Battle Card List " + loadLevel, 0, 0);
			loadedBattleCardCounterArray = PlayerPrefsX.GetIntArray("Player Battle Card List Counter " + loadLevel, 0, 0);
		}
		
		else
		{
			// Position and rotation are restored only when reloading the level that was current
			// when saving.
			if (PlayerActive && loadLevel == PlayerPrefs.GetInt("Current Level"))
			{		
				transform.position = PlayerPrefsX.GetVector3 ("Player Position");
				transform.eulerAngles = new Vector3(0.0f, PlayerPrefs.GetInt ("Player Rotation"), 0.0f);
			}
			
			// Missing health or action point keys fall back to the maximum values.
			loadedHealthPoints = PlayerPrefs.HasKey ("Player HealthPoints") ? PlayerPrefs.GetFloat ("Player HealthPoints") : MaxHealthPoints;
			loadedActionPoints = PlayerPrefs.HasKey ("Player ActionPoints") ? PlayerPrefs.GetInt ("Player ActionPoints") : MaxActionPoints;
			
			loadedLoadOut = (PlayerLoadOut)PlayerPrefs.GetInt("Player Load-Out");
			LoadOut = loadedLoadOut;
		
			AncientArmor = PlayerPrefsX.GetBool("Player Armor");
			if (AncientArmor)
			{
				SwitchToAncientArmor();
			}
			
			loadedInventoryArray = PlayerPrefsX.GetIntArray ("Player Inventory List", (int)InventoryItem.axe, 1);
			// From level 5 upward, the fallback for the counter array passes 2 instead of 1, which
			// SwitchToDualAxe reads as two axes.
			loadedInventoryCounterArray = PlayerPrefsX.GetIntArray("Player Inventory List Counter", 1, (loadLevel >= 5) ? 2 : 1);
			loadedInventoryParameterArray = PlayerPrefsX.GetIntArray("Player Inventory List Parameter", 0, 1);
		
			loadedGold = PlayerPrefs.GetInt ("Player Gold");
			
			loadedBattleCardArray = PlayerPrefsX.GetIntArray ("Player Battle Card List", 0, 0);
			loadedBattleCardCounterArray = PlayerPrefsX.GetIntArray("Player Battle Card List Counter", 0, 0);
		}
	}
	
	void OnEnable()
	{
		
	}
}
