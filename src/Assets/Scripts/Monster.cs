/*
 * Drives one monster in tile-based, turn-based combat. Update runs a state machine (alert, walk,
 * combat stance, attack, hit, dead) that acts only while the in-game GUI reports a monster turn
 * and names this object as the active monster. CheckNavigation picks a free tile next to the
 * player and decides which axis to walk first; the walk state then moves along that axis, snapping
 * to whole-unit tile centres and spending action points per tile. Attacking and blocking in
 * ReceiveDamage draw on the same action-point pool, and DefensiveActions points are held back each
 * turn for blocking. LineOfSight, SetOrientation and CheckNavigation all overwrite the shared
 * positionRounded and playerPositionRounded fields, so the order of these calls within a frame
 * matters. An end-boss monster also aims a flickering lightning beam at the player and teleports
 * between rooms as its health crosses quarter marks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monster : MonoBehaviour {
	
	/// <summary>
	/// Set through SetState, which also runs the enter actions for the new state. Assigning it
	/// directly skips those actions, except that Awake reads a value of dead to place an
	/// already-dead monster.
	/// </summary>
	public MonsterState State;
	
	public int HealthPoints;
	public int MaxHealthPoints = 5;
	
	public int ActionPoints;
	public int MaxActionPoints = 2;
	/// <summary>
	/// Action points held in reserve. Every spending check compares against DefensiveActions plus
	/// the cost, so these points survive the monster's turn and are used up by ReceiveDamage to
	/// block.
	/// </summary>
	public int DefensiveActions = 1;
	public int MovementCost = 1;
	public int AttackCost = 1;
	public int RangedAttackCost = 2;
	
	public int ChanceToHit = 50;
	public int AttackDamage = 2;
	public int RangedAttackDamage = 2;
	
	public GameObject MonsterModel;
	public GameObject LOSGameObject;
	
	public MonsterLoadOut LoadOut;
	private MonsterLoadOut previousLoadOut;
	public GameObject LeftMeleeWeapon;
	public GameObject RightMeleeWeapon;
	public GameObject LeftRangedWeapon;
	public GameObject RightRangedWeapon;
	private Weapon leftWeaponScript;
	private Weapon rightWeaponScript;
	/// <summary>
	/// Set by SetWeapons from the load-out. A ranged monster always uses the second attack's
	/// animation and timings.
	/// </summary>
	private bool rangedWeapon;
	/// <summary>
	/// Distance in units within which the monster attacks instead of walking. SetWeapons fills it
	/// from the hand chosen by the load-out, falling back to 1.0 when that weapon has no Weapon
	/// component.
	/// </summary>
	private float weaponRange;
	
	public int Armor;
	/// <summary>
	/// Subtracted from incoming damage only when a reserved action point is spent on a block.
	/// SetWeapons sums it from the enabled weapons and raises it to at least 1.
	/// </summary>
	public int ExtraArmor;
	
	public bool Healer;
	public bool Vampire;
	
	private bool activeTurn;
	private bool moveThisTurn;
	private bool arrivedOnNewTile;
	
	public float Attack2Frequency;
	public float WarmUpTimeAttack1 = 0.5f;
	public float CoolDownTimeAttack1 = 1.0f;
	public float WarmUpTimeAttack2 = 0.5f;
	public float CoolDownTimeAttack2 = 1.0f;
	private float hitCoolDownTime = 0.25f;
	private float warmUpTime;
	private float coolDownTime;
	private bool coolDownActive;
	public float attackTimer;
	private bool swooshPlayed;
	private float hitTimer;
	
	public float WalkSpeed = 1.0f;
	public float AttackAnimSpeed = 1.0f;
	public float HitAnimSpeed = 1.0f;
	public float DieAnimSpeed = 1.0f;
	public float WalkAnimSpeed;
	
	private float triggerDistance = 0.05f;
	public float BarHeightOffset = 1.5f;
	
	private Vector3 positionRounded;
	private Vector3 tweenTargetPositionRounded;
	private Vector3 previousPositionRounded;
	
	private GameObject playerObject;
	private PlayerControls playerScript;
	
	private Vector3 playerPosition;
	private Vector3 playerPositionRounded;
	private Vector3 tempPlayerPositionRounded;
	
	/// <summary>
	/// The first four entries are the orthogonal neighbours and the last four are the diagonals.
	/// CheckNavigation depends on this order, trying indices 0 to 3 before 4 to 7.
	/// </summary>
	private Vector3[] adjacentTileVector;
	
	private float deltaX;
	private float deltaZ;
	/// <summary>
	/// True when the monster walks along x before z. CheckNavigation chooses the value, TurnOrStop
	/// flips it, and SetOrientation uses it to face along that axis.
	/// </summary>
	public bool xFirst;
	/// <summary>
	/// Filled by CheckForwardCollision. The walk state reads the layer of the hit collider to
	/// decide how to react.
	/// </summary>
	private RaycastHit forwardHit;
	
	public LayerMask CollisionMask;
	public LayerMask LineOfSightMask;
	public LayerMask FreeTilesMask;
	
	private float dyingTimer;
	public float alertTimer;
	
	public List<InventoryItem> InventoryList;
	public List<int> InventoryListParameter;
	public int Gold;
	
	private InGameGUI inGameGUIScript;
	private CombatActionGUI combatActionGUIScript;
	/// <summary>
	/// Lets Update change animation speeds only on the frame the GUI game mode changes, rather than
	/// every frame.
	/// </summary>
	private GameModeOption previousGameMode;
	
	public GUISkin DQSkin;
	public Texture2D HealthBarTexture;
	public Texture2D ActionBarTexture;
	public Texture2D BarBGTexture;
	
	public bool EndBoss;
	public GameObject LightningObject;
	public GameObject LightningModel;
	public Material[] LightningMaterials;
	private int currentLightningMaterial;
	private float lightningTimer;
	public Light LightningLight;
	public ParticleEmitter TeleportationParticles;
	
	public GameObject[] TeleportRooms;
	/// <summary>
	/// Index into TeleportRooms where the boss is now. It starts at 0, so the first teleport always
	/// goes to another room.
	/// </summary>
	private int currentRoom;
	private int newRoom;
	
	public float walkAnimTime;
	
	public bool FootStepSounds = true;
	/// <summary>
	/// Alternates between -1 and 1 so that each walk cycle plays exactly two footsteps, one on each
	/// audio source.
	/// </summary>
	public int currentFoot = -1;
	public AudioClip[] footStepSound;
	public AudioClip[] AttackSound;
	public AudioClip[] HitSound;
	public AudioClip[] MissSound;
	public AudioClip[] BlockSound;
	public AudioClip[] ImpactSound;
	public AudioSource[] audioSource;
	
	private LevelEvents levelEventsScript;
	/// <summary>
	/// True only when a LevelEvents object was found in Start. This lets death notifications be
	/// skipped in levels without one.
	/// </summary>
	private bool levelEvents;
	
	void Awake () {
		// A monster placed as dead keeps that state. Any other starting state is replaced by
		// combat stance, which also snaps the monster to its tile.
		if( State != MonsterState.dead ){
			SetState( MonsterState.combatstance );	
		}
		HealthPoints = State != MonsterState.dead ? MaxHealthPoints : 0;
		// A living monster starts with just its defensive points, so it can block during the
		// player's first turn before BeginTurn refills its pool.
		ActionPoints = State != MonsterState.dead ? DefensiveActions : 0;
		
		adjacentTileVector = new Vector3[8];
		adjacentTileVector[0] = new Vector3( 0, 0, 1 );
		adjacentTileVector[1] = new Vector3( 1, 0, 0 );
		adjacentTileVector[2] = new Vector3( 0, 0, -1 );
		adjacentTileVector[3] = new Vector3( -1, 0, 0 );
		adjacentTileVector[4] = new Vector3( -1, 0, 1 );
		adjacentTileVector[5] = new Vector3( 1, 0, 1 );
		adjacentTileVector[6] = new Vector3( 1, 0, -1 );
		adjacentTileVector[7] = new Vector3( -1, 0, -1 );
		
		positionRounded = PositionRounded( transform.position );
		previousPositionRounded = positionRounded;
		
		SetLoadOut( LoadOut );
		PlayAllAnimations();
		
		// An already-dead monster drops nothing when found. Its lists are emptied and it is posed
		// on the last frame of its dead animation.
		if( State == MonsterState.dead ){
			HealthPoints = 0;
			InventoryList.Clear();
			InventoryListParameter.Clear();
			PlayDead();
		}
	
	}
	
	// Use this for initialization
	void Start () {
		useGUILayout = false;
		
		// The player, the GUI and the level events are looked up by object name. The first two
		// must exist in the scene, because their components are used without null checks.
		playerObject = GameObject.Find( "Dwarf" );
		playerScript = playerObject.GetComponent<PlayerControls>();
		
		inGameGUIScript = GameObject.Find( "In-Game GUI" ).GetComponent<InGameGUI>();
		combatActionGUIScript = GameObject.Find( "In-Game GUI" ).GetComponent<CombatActionGUI>();
		previousGameMode = GameModeOption.play;
		
		GameObject Events = GameObject.Find( "LevelEvents" );
		if( Events != null ){
			levelEventsScript = Events.GetComponent<LevelEvents>();
			levelEvents = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Animation speeds change only when the game mode changes. Menus, the map, inventory and
		// pause freeze every clip by setting its speed to 0, and any other mode restores the
		// speeds.
		if( previousGameMode != inGameGUIScript.GameMode ){
			if( inGameGUIScript.GameMode == GameModeOption.paused ||
				inGameGUIScript.GameMode == GameModeOption.ingamemenu ||
				inGameGUIScript.GameMode == GameModeOption.map ||
				inGameGUIScript.GameMode == GameModeOption.inventory ){
					PauseAllAnimations();
			} else {
				PlayAllAnimations();
			}
		
			previousGameMode = inGameGUIScript.GameMode;
		}
		
		// HealthPoints may also be set to 0 from outside ReceiveDamage. This check catches that
		// case and still runs the death actions once.
		if( HealthPoints == 0 && State != MonsterState.dead ){
			SetState( MonsterState.dead );	
		}
			
		if( LoadOut != previousLoadOut ){
			SetLoadOut( LoadOut );
		}
			
		if( EndBoss ){
			// The beam's z scale is set to the distance to a point 0.5 above the player's feet,
			// plus 0.5, so that after LookAt it reaches from the boss to the player.
			LightningObject.transform.localScale = new Vector3( 1, 1, Vector3.Distance( LightningObject.transform.position, playerObject.transform.position + new Vector3( 0, 0.5f, 0 ) ) + 0.5f );	
			LightningObject.transform.LookAt( playerObject.transform.position + new Vector3( 0, 0.5f, 0 ) );
			lightningTimer += Time.deltaTime;
			// Every 0.1 s the beam swaps between the first three LightningMaterials and picks a
			// random light intensity and range. Subtracting 0.1 instead of zeroing keeps the
			// leftover time, so the flicker rate does not depend on frame rate.
			if( lightningTimer >= 0.1f ){
				currentLightningMaterial++;
				if( currentLightningMaterial >= 3 ){
					currentLightningMaterial = 0;
				}
				LightningModel.renderer.material = LightningMaterials[currentLightningMaterial];
				LightningLight.intensity = Random.Range( 2f, 4f );
				LightningLight.range = Random.Range( 2f, 3f );
				lightningTimer -= 0.1f;
			}
		}
		
		
		switch( State ){
		case MonsterState.dead:
			break;
		case MonsterState.endofturn:
			break;
		case MonsterState.idle:
			SetState( MonsterState.combatstance );
			break;
		case MonsterState.alert:
			if( inGameGUIScript.GameMode == GameModeOption.monsterturn && inGameGUIScript.ActiveMonsterObject == gameObject ){
				// After a one-second pause the monster walks if the player is farther than 1.10
				// units. That is just over one orthogonal tile, so a diagonal neighbour at about
				// 1.41 units also makes it walk rather than attack.
				if( alertTimer > 1f ){
					if( Vector3.Distance( playerObject.transform.position, transform.position ) > 1.10f ) { 
						SetState( MonsterState.walk );
					} else {
						SetState( MonsterState.attack );
					}
				} else { 
					alertTimer += Time.deltaTime;
				}
			}
			break;
		case MonsterState.walk:
			
			if( FootStepSounds ){
				walkAnimTime = animation[ "walk" ].normalizedTime;
				// Only the fractional part of normalizedTime is kept, because normalizedTime keeps
				// growing on a looping clip. The first foot sounds between 0.05 and 0.55 of the
				// cycle and the second from 0.55 on. The weight check keeps steps silent while the
				// walk clip is still fading in.
				walkAnimTime = walkAnimTime - Mathf.Floor( walkAnimTime );
				if( animation.IsPlaying( "walk" ) && animation[ "walk" ].weight > 0.8f ){
					if( currentFoot == -1 && walkAnimTime >= 0.05f && walkAnimTime < 0.55f ){
						audioSource[0].clip = footStepSound[ Random.Range( 0, footStepSound.Length ) ];
						audioSource[0].Play();
						currentFoot = 1;
					}
					if( currentFoot == 1 && walkAnimTime >= 0.55f ){
						audioSource[1].clip = footStepSound[ Random.Range( 0, footStepSound.Length ) ];
						audioSource[1].Play();
						currentFoot = -1;
					}
				}
			}
			
			if( inGameGUIScript.GameMode == GameModeOption.monsterturn && inGameGUIScript.ActiveMonsterObject == gameObject ){

				// The forward ray reaches just over half a tile. A wall sends the monster back to
				// its last tile centre, the player ends the turn, and a monster or anything else
				// makes it re-plan its route to the target.
				if( CheckForwardCollision() ){
					switch( forwardHit.collider.gameObject.layer ){
					case 21: // wall
						transform.position = positionRounded;
						SetState( MonsterState.combatstance );
						break;
					case 10: // player
						SetState( MonsterState.combatstance );
						EndTurn();
						break;
					case 15: // monster
						CheckNavigation( playerPositionRounded );
						break;
					default:
						CheckNavigation( playerPositionRounded );
						break;
					}
				}		
				
				if( State == MonsterState.walk ){
				
					// The snap tolerance equals one frame's step. For example, at WalkSpeed 1 and
					// 60 frames per second it is about 0.0167, so the monster can't step past a
					// tile centre without triggering the snap.
					triggerDistance = WalkSpeed * Time.deltaTime;
					arrivedOnNewTile = false;
					
					positionRounded = PositionRounded( transform.position );

					// The rounded position differs from the previous one once the monster is over
					// halfway into the next tile. The snap below then fires when it reaches that
					// tile's centre.
					if( Vector3.Distance( positionRounded, previousPositionRounded ) > 0.0f ){

						
						if( Mathf.Abs( transform.position.x - positionRounded.x ) <= triggerDistance ){

							if( Mathf.Abs( transform.position.z - positionRounded.z ) <= triggerDistance ){
								transform.position = positionRounded;
								previousPositionRounded = positionRounded;
							
								// Once on a new tile the monster stops if the player is within
								// weapon range and visible. Otherwise it keeps walking only if it
								// can still pay for a move without touching its reserve, and it
								// refreshes the player's position so the next re-plan uses it.
								if( Vector3.Distance( PositionRounded( playerObject.transform.position ), positionRounded ) <= weaponRange && LineOfSight() ){
									SetState( MonsterState.combatstance );
								} else {
									if( ActionPoints >= DefensiveActions + MovementCost ){
										arrivedOnNewTile = true;
										playerPosition = playerObject.transform.position;
										playerPositionRounded = PositionRounded( playerPosition ); 
									} else {	
										SetState( MonsterState.combatstance );
									} 
								}
							}
						}
						
					}
					
					if( State == MonsterState.walk ){
				
						// In this branch deltaZ is the value left from the last CheckNavigation or
						// z-axis step. When the x gap closes and z is also done the monster stops.
						// Otherwise it snaps x, pays for the move, and CheckNavigation re-plans,
						// which can turn it onto z.
						if( xFirst ){
							
							deltaX = Mathf.Abs( tweenTargetPositionRounded.x - transform.position.x );
							if( deltaX <= triggerDistance ){
								if( deltaZ <= triggerDistance ){
									SetState( MonsterState.combatstance );
								} else {
									transform.position = new Vector3( tweenTargetPositionRounded.x, transform.position.y, transform.position.z );
									if( ActionPoints >= DefensiveActions + MovementCost ){
										ActionPoints -= MovementCost;
									}
									CheckNavigation( playerPositionRounded );
								}
							} else {
								if( arrivedOnNewTile && ActionPoints >= DefensiveActions + MovementCost ){
									ActionPoints -= MovementCost;								
								}
								// Translate moves along local forward. SetOrientation has already
								// turned that direction along the current axis.
								transform.Translate( 0, 0, WalkSpeed * Time.deltaTime );
							}
						} else {
							
							deltaZ = Mathf.Abs( tweenTargetPositionRounded.z - transform.position.z );
							if( deltaZ <= triggerDistance ){
								if( deltaX <= triggerDistance ){
									SetState( MonsterState.combatstance );
								} else {
									transform.position = new Vector3( transform.position.x, transform.position.y, tweenTargetPositionRounded.z );
									if( ActionPoints >= DefensiveActions + MovementCost ){
										ActionPoints -= MovementCost;
									}
									CheckNavigation( playerPositionRounded );
								}
							} else {
								if( arrivedOnNewTile ){
									ActionPoints -= MovementCost;								
								}
								transform.Translate( 0, 0, WalkSpeed * Time.deltaTime );
							}
						}
					}
				}
			}
			break;
		case MonsterState.combatstance:
			if( inGameGUIScript.GameMode == GameModeOption.monsterturn && inGameGUIScript.ActiveMonsterObject == gameObject ){
				// Decision order: end the turn if the player is dead, attack if the player is in
				// range and visible, walk if the player is only visible, and otherwise end the
				// turn. Each option needs the reserve plus its cost, so with 2 points, 1 reserved
				// and costs of 1, the monster gets exactly one move or one attack.
				if( playerScript.HealthPoints <= 0 ){
					EndTurn();
				} else if( Vector3.Distance( playerObject.transform.position, transform.position ) <= weaponRange && LineOfSight() ){
					if( Healer ){
						if( ActionPoints >= DefensiveActions + AttackCost ){
						} else {
							EndTurn();	
						}	
					} else {
						if( ActionPoints >= DefensiveActions + AttackCost ){
							SetState( MonsterState.attack );
						} else {
							EndTurn();
						}
					}
				} else if( LineOfSight() ){
					
					if( ActionPoints >= DefensiveActions + MovementCost ){
						playerPositionRounded = PositionRounded( playerObject.transform.position );
						CheckNavigation( playerPositionRounded );
						// CheckNavigation clears moveThisTurn and ends the turn itself when no
						// free tile surrounds the player. Because of that, the else branch can
						// also run after the turn has already ended.
						if( moveThisTurn ){
							ActionPoints -= MovementCost;
							SetState( MonsterState.walk );
						} else {
							EndTurn();	
						}
					} else {
						EndTurn();	
					}
				} else {
					EndTurn();	
				}
			}
			break;
		case MonsterState.attack:
			if( inGameGUIScript.GameMode == GameModeOption.monsterturn && inGameGUIScript.ActiveMonsterObject == gameObject ){
				if( !coolDownActive ){
					
					if( !swooshPlayed ){
						// The swoosh sound plays at 75% of the warm-up. For example, with a 0.5 s
						// warm-up it plays at 0.375 s and the hit lands after 0.5 s.
						if( attackTimer >= ( EndBoss ? 0.75f : 0.75f ) * warmUpTime ){
							audioSource[0].clip = AttackSound[ Random.Range( 0, AttackSound.Length ) ];
							audioSource[0].Play();
							swooshPlayed = true;
						}
					}
					
					if( attackTimer > warmUpTime ){
						
						// If the player has moved out of range during the warm-up, the monster
						// walks instead of striking. It only strikes while it can afford the
						// attack cost above its reserve, but cool-down starts either way.
						if( Vector3.Distance( playerObject.transform.position, transform.position ) <= weaponRange ){
							SetOrientation();
							if( ActionPoints >= DefensiveActions + AttackCost ){
								Attack( "Light" );
							}
							coolDownActive = true;
						} else {
							if( ActionPoints >= DefensiveActions + MovementCost ){
								ActionPoints -= MovementCost;
								SetState( MonsterState.walk );
							}
						}
						
					}
					attackTimer += Time.deltaTime;
				} else {
					if( EndBoss && attackTimer >= coolDownTime ){
						LightningObject.SetActiveRecursively( false );
					}
					// Leaving the attack state waits for both the cool-down time and the end of
					// both attack clips, so the next decision never cuts off a swing.
					if( attackTimer > coolDownTime && !animation.IsPlaying( "attack" ) && !animation.IsPlaying( "attack2" ) ){
						attackTimer = 0;
						coolDownActive = false;
						swooshPlayed = false;
						SetState( MonsterState.combatstance );
					} else {
						attackTimer += Time.deltaTime;
					}
				}
			}
			break;
		case MonsterState.hit:
			// The hit reaction lasts hitCoolDownTime (0.25 s) before the monster returns to combat
			// stance.
			if( hitTimer > hitCoolDownTime ){
				SetState( MonsterState.combatstance );
			}
			hitTimer += Time.deltaTime;
			break;
		}
	}
		
	void OnGUI () {
		GUI.skin = DQSkin;
		// Bars are sized for a 768-pixel-high screen and scaled from there. For example, a
		// 1080-pixel screen gives a scale of about 1.41.
		float uiScale = Screen.height / 768.0f;

		if( inGameGUIScript != null && inGameGUIScript.CombatMode ) {
			if( inGameGUIScript.GameMode == GameModeOption.playerturn || inGameGUIScript.GameMode == GameModeOption.monsterturn ) {
				
				if( HealthPoints > 0 && State != MonsterState.dead ){
					combatActionGUIScript.DrawGUI( gameObject, BarHeightOffset, ActionPoints, ( inGameGUIScript.GameMode == GameModeOption.monsterturn ) );
				}
			}
		}
		
		
		
		if( inGameGUIScript.GameMode == GameModeOption.paused || inGameGUIScript.GameMode == GameModeOption.playerturn || inGameGUIScript.GameMode == GameModeOption.monsterturn ){
			if( State != MonsterState.dead ){
				Vector3 guiPosition = Camera.main.WorldToScreenPoint( transform.position + new Vector3( 0, BarHeightOffset, 0 ) );
				
				// HealthPoints is copied into a float first so the division isn't an integer
				// division. For example, 3 of 5 HP at scale 1 fills 37.2 of the 62 pixels.
				float width = HealthPoints;
				width = ( width / MaxHealthPoints ) * ( 62.0f * uiScale );
				
				// WorldToScreenPoint measures y from the bottom, while GUI rectangles measure it
				// from the top, hence Screen.height minus y.
				GUI.DrawTexture( new Rect( guiPosition.x - ( 32 * uiScale ), Screen.height - guiPosition.y + ( 5f * uiScale ), 64 * uiScale, 8 * uiScale ), BarBGTexture );
				GUI.DrawTexture( new Rect( guiPosition.x - ( 31 * uiScale ), Screen.height - guiPosition.y + ( 6 * uiScale ), width, 6 * uiScale ), HealthBarTexture, ScaleMode.ScaleAndCrop );
			}
		}

	}
	
	void SetState( MonsterState newState ){
		// State is assigned before the switch. When the walk case calls CheckNavigation, it
		// therefore sees walk already set and does not call SetState(walk) again.
		State = newState;
		switch( State ){
		case MonsterState.dead:
			// Moving the body to the dead-monster layer and the line-of-sight object to the
			// default layer takes them out of the layers the living monsters' masks use.
			gameObject.layer = 16; // deadmonsters
			if( LOSGameObject != null ){
				LOSGameObject.layer = 0; // default
			}
			
			inGameGUIScript.CheckForMonsters();
			
			if( levelEvents ){
				levelEventsScript.CheckMonsterEvent( gameObject );
			}
			
			// Gold drops once and is then zeroed. Only the first inventory item drops, together
			// with its parameter from the same index, so the two lists must stay the same length.
			if( Gold > 0 ){
				inGameGUIScript.SpawnGold( gameObject, Gold );
				Gold = 0;
			}
			
			if( InventoryList.Count > 0 ){
				inGameGUIScript.SpawnItem( gameObject, InventoryList[ 0 ], InventoryListParameter[ 0 ] );
				InventoryList.RemoveAt( 0 );
				InventoryListParameter.RemoveAt( 0 );
			}

			inGameGUIScript.SetTargetMonster( null );
			break;
		case MonsterState.idle:
			// Idle rounds the position, and Update switches idle to combat stance on the next
			// frame.
			transform.position = new Vector3( Mathf.Round( transform.position.x ), Mathf.Round( transform.position.y ), Mathf.Round( transform.position.z ) );
			PlayIdle();
			break;
		case MonsterState.alert:
			alertTimer = 0;
			SetOrientation();
			PlayIdle();
			break;
		case MonsterState.walk:
			playerPosition = playerObject.transform.position;
			playerPositionRounded = PositionRounded( playerPosition );
			CheckNavigation( playerPositionRounded );
			PlayWalk();
			break;
		case MonsterState.combatstance:
			PlayIdle();
			positionRounded = PositionRounded( transform.position );
			// Resetting previousPositionRounded to the current tile keeps the walk state from
			// treating this tile as newly reached.
			previousPositionRounded = positionRounded;
			transform.position = positionRounded;
			break;
		case MonsterState.attack:
			SetOrientation();
			transform.position = new Vector3( Mathf.Round( transform.position.x ), Mathf.Round( transform.position.y ), Mathf.Round( transform.position.z ) );
			// Orientation is set again after rounding, because snapping to the tile changes the
			// direction to the player.
			SetOrientation();
			if( !rangedWeapon ){
				float attackRandomNumber = Random.value;
				// Attack2Frequency is the chance of the second attack. For example, at 0.3 a
				// random value above 0.3, about 70% of the time, picks the first attack, and 0
				// always picks it.
				if( Attack2Frequency == 0 || attackRandomNumber > Attack2Frequency ){
					coolDownTime = CoolDownTimeAttack1;
					warmUpTime = WarmUpTimeAttack1;
					PlayAttack1();
				} else {
					coolDownTime = CoolDownTimeAttack2;
					warmUpTime = WarmUpTimeAttack2;
					PlayAttack2();
				}
			} else {
				coolDownTime = CoolDownTimeAttack2;
				warmUpTime = WarmUpTimeAttack2;
				PlayAttack2();
			}
			break;
		case MonsterState.hit:
			hitTimer = 0;
			PlayHit();
			break;
		case MonsterState.endofturn:
			PlayIdle();
			break;
		}
	}
	
	public void BeginTurn(){
		activeTurn = true;
		
		// Points do not carry over. Each turn starts at MaxActionPoints, whatever was left or
		// spent on blocks.
		ActionPoints = MaxActionPoints;
		if( ActionPoints > MaxActionPoints ){
			ActionPoints = MaxActionPoints;
		}
		SetState( MonsterState.combatstance );
	}
	
	public void EndTurn(){
		activeTurn = false;
		// The monster faces the player and switches to end of turn before the GUI is told.
		// EndMonsterTurn may then hand the turn to another monster.
		LookAtTarget( playerObject );
		SetState( MonsterState.endofturn );
		inGameGUIScript.EndMonsterTurn();		
	}
	
	private void CheckNavigation( Vector3 targetPos ){
		moveThisTurn = true;
		
		positionRounded = PositionRounded( transform.position );
		
		float closestTileDistance = 1000.0f;
		float tileDistance = 1000.0f;
		
		// Downward rays start 4 units above each neighbour of the target and reach 5 units. A
		// neighbour counts as free only when exactly one collider is hit and it is on the tile
		// layer. Ties in distance go to the later neighbour because of the <= test.
		for( int i = 0; i < 4; i++ ){
			RaycastHit[] hits = Physics.RaycastAll( targetPos + adjacentTileVector[ i ] + new Vector3( 0f, 4f, 0f ),-1f*Vector3.up, 5.0f, FreeTilesMask );
			if( hits.Length == 1 ){
				if( hits[ 0 ].collider.gameObject.layer == 12){ //tile
					tileDistance = Vector3.Distance( positionRounded, targetPos + adjacentTileVector[ i ] );
					if( tileDistance <= closestTileDistance ){
						closestTileDistance = tileDistance;
						tweenTargetPositionRounded = targetPos + adjacentTileVector[ i ];
					}
				}
			}
		}
		
		// Diagonal neighbours are tried only when no orthogonal one is free. If none is free
		// either, the monster gives up and ends its turn.
		if( closestTileDistance == 1000.0f ){
			for( int i = 4; i < 8; i++ ){
				RaycastHit[] hits = Physics.RaycastAll( targetPos + adjacentTileVector[ i ] + new Vector3( 0f, 4f, 0f ),-1f*Vector3.up, 5.0f, FreeTilesMask );
				if( hits.Length == 1 ){
					if( hits[ 0 ].collider.gameObject.layer == 12){ //tile
						tileDistance = Vector3.Distance( positionRounded, targetPos + adjacentTileVector[ i ] );
						if( tileDistance <= closestTileDistance ){
							closestTileDistance = tileDistance;
							tweenTargetPositionRounded = targetPos + adjacentTileVector[ i ];
						}
					}
				}
			}
			
			if(closestTileDistance == 1000f){
				moveThisTurn = false;
				EndTurn();
			}
		}
		
		if( moveThisTurn ){
			deltaX = Mathf.Abs( tweenTargetPositionRounded.x - positionRounded.x );
			deltaZ = Mathf.Abs( tweenTargetPositionRounded.z - positionRounded.z );
			
			// When both gaps are non-zero, the axis with the smaller gap is walked first. For
			// example, from (0,0,0) to (3,0,1) the z gap of 1 is smaller than the x gap of 3, so
			// xFirst becomes false and the monster walks z first.
			if( deltaX > 0 ){
				if( deltaZ > 0 ){
					if( deltaX < deltaZ ){
						xFirst = true;
					} else {
						xFirst = false;
					}
				} else {
					xFirst = true;
				}
			} else {
				xFirst = false;
			}
			
			SetOrientation();
			
			if( CheckForwardCollision() ){
				TurnOrStop();
			} else {
				if( State != MonsterState.walk ){
					SetState( MonsterState.walk );	
				}
			}
		}
	}
	
	private void TurnOrStop(){
		// The gaps are taken from the actual position. The monster turns onto the other axis if
		// distance remains there, and otherwise ends its turn where it stands.
		deltaX = Mathf.Abs( tweenTargetPositionRounded.x - transform.position.x );
		deltaZ = Mathf.Abs( tweenTargetPositionRounded.z - transform.position.z );
		
		if( xFirst && deltaZ > 0 || !xFirst && deltaX > 0 ){
			xFirst = !xFirst;
			SetOrientation();
		} else {
			moveThisTurn = false;
			EndTurn();	
		}
		
	}
	
	private bool CheckForwardCollision(){
		// The ray starts 0.05 above the feet and reaches 0.51, just past the edge of the current
		// tile.
		Ray forwardRay = new Ray( transform.position + new Vector3( 0, 0.05f, 0 ), transform.forward );

		bool returnValue = Physics.Raycast( forwardRay, out forwardHit, 0.51f, CollisionMask );
		Debug.DrawRay( transform.position + new Vector3( 0, 0.05f, 0 ), transform.forward * 0.51f, Color.blue );		
		return returnValue;
	}
	
	private bool LineOfSight(){
		Vector3 losPosition;
		// Both rounded position fields are overwritten here as a side effect, which callers later
		// in the same frame also read.
		positionRounded = PositionRounded( transform.position );
		playerPositionRounded = PositionRounded( playerObject.transform.position );
		
		losPosition = positionRounded;
		RaycastHit hit;
		bool tReturnValue = !Physics.Raycast( losPosition + new Vector3( 0, 0.5f, 0 ), playerPositionRounded - losPosition, out hit, ( playerPositionRounded - losPosition ).magnitude, LineOfSightMask );
		// A hit on the monster's own collider is not treated as blocking the view.
		if( hit.collider == gameObject.collider ){
			tReturnValue = true;	
		}
		
		Debug.DrawLine( losPosition + new Vector3( 0, 0.5f, 0 ), playerPositionRounded + new Vector3( 0, 0.5f, 0 ), ( tReturnValue ? Color.green : Color.red ) );
		return tReturnValue;
	}
	
	private void SetOrientation(){
		// The player's height is replaced by the monster's. Within weapon range and outside the
		// walk state the monster faces the player directly. Otherwise it faces along its walking
		// axis, toward the player's x or z.
		playerPositionRounded = PositionRounded( new Vector3( playerObject.transform.position.x, transform.position.y, playerObject.transform.position.z  ) );
		if( Vector3.Distance( transform.position, playerPositionRounded ) <= weaponRange && State != MonsterState.walk ){
			transform.LookAt( new Vector3( playerPositionRounded.x, transform.position.y, playerPositionRounded.z ) );
		} else {
			if( xFirst ){
				transform.LookAt( new Vector3( playerPositionRounded.x, transform.position.y, transform.position.z ) );
			} else {
				transform.LookAt( new Vector3( transform.position.x, transform.position.y, playerPositionRounded.z ) );
			}
		}
	}
	
	private void Attack( string attackType ){
		if( attackType == "Light" ){
			ActionPoints -= AttackCost;
		}
		if( attackType == "Ranged" ){
			ActionPoints -= RangedAttackCost;
		}
		// Points are clamped at 0, so an attack made with too few points can't leave a negative
		// pool.
		if( ActionPoints < 0 ) ActionPoints = 0;
		
		playerPositionRounded = PositionRounded( playerObject.transform.position );
		
		audioSource[1].clip = HitSound[ Random.Range( 0, HitSound.Length ) ];
		audioSource[1].Play();
		
		if( attackType == "Light" ){
			float drainedHP = playerScript.ReceiveDamage( gameObject, AttackDamage, Vampire );
			
			// Vampire healing is capped at 2 HP and truncated to a whole number. For example, 3.5
			// drained heals 2 and 1.7 heals 1, never above MaxHealthPoints.
			if( Vampire && drainedHP > 0 ){
				if( drainedHP > 2 ) drainedHP = 2;
				
				HealthPoints += (int)drainedHP;
				if( HealthPoints > MaxHealthPoints ) HealthPoints = MaxHealthPoints;
			}
		}
		if( attackType == "Ranged" ){
			playerScript.ReceiveDamage( gameObject, RangedAttackDamage, Vampire );
		}
		if( EndBoss ){
			LightningObject.SetActiveRecursively( true );
		}
	}
	
	public void ReceiveDamage( GameObject attacker, int damage ){
		int startHealthPoints = HealthPoints;
		// Armor always applies. A block also spends one action point to subtract ExtraArmor. For
		// example, 4 damage against Armor 1, ExtraArmor 1 and 1 point deals 2, and the next hit
		// deals 3. Results of 0 or less only play the block sound.
		damage -= Armor;
		if( ActionPoints > 0 ){
			ActionPoints--;
			damage -= ExtraArmor;
		}
		
		if( damage > 0 ){
			audioSource[1].clip = ImpactSound[ Random.Range( 0, ImpactSound.Length ) ];
			audioSource[1].Play();
			
			HealthPoints -= damage;
			if( HealthPoints <= 0 ){
				HealthPoints = 0;
				// The die clip is started before the dead state runs its drops and notifications,
				// so the fall animation plays rather than the static dead pose.
				PlayDie();
				SetState( MonsterState.dead );
			} else {
				SetState( MonsterState.hit );
				if( EndBoss ){
					// The boss teleports whenever a hit carries its health across 75%, 50% or 25%
					// of its maximum. For example, with a maximum of 20, going from 16 to 14
					// crosses 15.
					if( ( startHealthPoints >= 0.75f * MaxHealthPoints && HealthPoints < 0.75f * MaxHealthPoints ) || ( startHealthPoints >= 0.5f * MaxHealthPoints && HealthPoints < 0.5f * MaxHealthPoints ) || ( startHealthPoints >= 0.25f * MaxHealthPoints && HealthPoints < 0.25f * MaxHealthPoints ) ){
						TeleportToRoom();
					}
				}
			}
			
			if( attacker != null ){
				LookAtTarget( attacker );
			}
		} else {
			damage = 0;
			
			audioSource[1].clip = BlockSound[ Random.Range( 0, BlockSound.Length ) ];
			audioSource[1].Play();
		}
		
	}
	
	private void LookAtTarget( GameObject tObject ){
		if( tObject != null ){
			// The target's x and z are rounded and the monster's own height is kept, so it turns
			// only around its vertical axis to face the target's tile centre.
			transform.LookAt( new Vector3( Mathf.Round( tObject.transform.position.x ), transform.position.y, Mathf.Round( tObject.transform.position.z ) ) );
		}
	}
	
	private Vector3 PositionRounded( Vector3 positionVector ){
		return new Vector3( Mathf.Round( positionVector.x ), Mathf.Round( positionVector.y ), Mathf.Round( positionVector.z ) );
	}
	
	
	private void SetLoadOut( MonsterLoadOut newLoadOut ){
		LoadOut = newLoadOut;
		// Arguments: which of the left melee, right melee, left ranged and right ranged weapons to
		// enable, which hand gives the range, whether the load-out is ranged, and which attack
		// timings to use. Spells changes no weapon and keeps the previous range.
		switch( LoadOut ){
		case MonsterLoadOut.sword:
			SetWeapons( false, true, false, false, "right", false, 1 );		
			break;
		case MonsterLoadOut.swordshield:
			SetWeapons( true, true, false, false, "right", false, 1 );	
			break;
		case MonsterLoadOut.bow:
			SetWeapons( false, false, true, false, "left", true, 2 );	
			break;
		case MonsterLoadOut.twohandedsword:
			SetWeapons( true, false, false, false, "left", false, 1 );
			break;
		case MonsterLoadOut.halberd:
			SetWeapons( false, true, false, false, "right", false, 1 );
			break;
		case MonsterLoadOut.hook:
			SetWeapons( false, true, false, false, "right", false, 1 );
			break;
		case MonsterLoadOut.spells:
			break;
		case MonsterLoadOut.healingstaff:
			SetWeapons( false, false, false, true, "right", true, 1 );
			break;
		case MonsterLoadOut.lichstaff:
			SetWeapons( false, false, true, false, "left", true, 1 );
			break;
		}
		// Recording the applied load-out lets Update reapply it only when LoadOut is changed from
		// outside.
		previousLoadOut = LoadOut;
	}
	
	private void SetWeapons( bool LMW, bool RMW, bool LRW, bool RRW, string leftright, bool RW, int attackNumber ){
		if( LeftMeleeWeapon != null && LeftMeleeWeapon.GetComponent<Weapon>() != null ){
			LeftMeleeWeapon.GetComponent<Weapon>().SetActive( LMW );
		}
		if( RightMeleeWeapon != null && RightMeleeWeapon.GetComponent<Weapon>() != null ){
			RightMeleeWeapon.GetComponent<Weapon>().SetActive( RMW );
		}
		if( LeftRangedWeapon != null && LeftRangedWeapon.GetComponent<Weapon>() != null ){
			LeftRangedWeapon.GetComponent<Weapon>().SetActive( LRW );
		}
		if( RightRangedWeapon != null && RightRangedWeapon.GetComponent<Weapon>() != null ){
			RightRangedWeapon.GetComponent<Weapon>().SetActive( RRW );
		}
		
		// If the hand chosen for range has no enabled weapon, weaponRange keeps its previous
		// value.
		leftWeaponScript = null;
		rightWeaponScript = null;
		ExtraArmor = 0;
		
		if( LMW && LeftMeleeWeapon != null ){
			leftWeaponScript = LeftMeleeWeapon.GetComponent<Weapon>();
			if( leftright == "left" ){
				weaponRange = ( leftWeaponScript != null ) ? leftWeaponScript.Range : 1.0f;
			}
			if( leftWeaponScript != null ){
				ExtraArmor += leftWeaponScript.Armor;
			}
		}
		if( LRW && LeftRangedWeapon != null ){
			leftWeaponScript = LeftRangedWeapon.GetComponent<Weapon>();
			if( leftright == "left" ){
				weaponRange = ( leftWeaponScript != null ) ? leftWeaponScript.Range : 1.0f;
			}
			if( leftWeaponScript != null ){
				ExtraArmor += leftWeaponScript.Armor;
			}
		}
		if( RMW && RightMeleeWeapon != null ){
			rightWeaponScript = RightMeleeWeapon.GetComponent<Weapon>();
			if( leftright == "right" ){
				weaponRange = ( rightWeaponScript != null ) ? rightWeaponScript.Range : 1.0f;
			}
			if( rightWeaponScript != null ){
				ExtraArmor += rightWeaponScript.Armor;
			}
		}
		if( RRW && RightRangedWeapon != null ){
			rightWeaponScript = RightRangedWeapon.GetComponent<Weapon>();
			if( leftright == "right" ){
				weaponRange = ( rightWeaponScript != null ) ? rightWeaponScript.Range : 1.0f;
			}
			if( rightWeaponScript != null ){
				ExtraArmor += rightWeaponScript.Armor;
			}
		}
		
		rangedWeapon = RW;
		
		// The minimum of 1 makes every block reduce damage by at least one point, even with no
		// armoured weapon.
		if( ExtraArmor == 0 ){
			ExtraArmor = 1;
		}
		
		if( attackNumber == 1 ){
			warmUpTime = WarmUpTimeAttack1;
			coolDownTime = CoolDownTimeAttack1;
		} else {
			warmUpTime = WarmUpTimeAttack2;
			coolDownTime = CoolDownTimeAttack2;
		}
	}
	
	private void TeleportToRoom(){
		// Above a quarter of its health the boss picks a random room among 0, 1 and 2 that differs
		// from the current one. Below a quarter it always heads for room 0, and does nothing if it
		// is already there.
		if( HealthPoints >= 0.25f * MaxHealthPoints ){
			while( newRoom == currentRoom ){
				newRoom = Random.Range( 0, 3 );
			}
		} else {
			newRoom = 0;
		}
		if( newRoom != currentRoom ){
			TeleportationParticles.transform.position = transform.position;
			TeleportationParticles.Emit();
			gameObject.transform.parent = TeleportRooms[ newRoom ].transform;
			
			if( newRoom == 0 ){
				gameObject.transform.localPosition = new Vector3( 0.5f, 0, 0.5f );	
			}
			if( newRoom ==1 ){
				gameObject.transform.localPosition = new Vector3( -0.5f, 0, -0.5f );	
			}
			if( newRoom ==2 ){
				gameObject.transform.localPosition = new Vector3( 0.5f, 0, 0.5f );	
			}
			if( newRoom ==3 ){
				gameObject.transform.localPosition = new Vector3( 0.5f, 0, -1.5f );	
			}
			// The whole monster is deactivated after moving, so it leaves the fight. The GUI then
			// drops it as the target and recounts the monsters.
			gameObject.SetActiveRecursively( false );
			inGameGUIScript.SetTargetMonster( null );
			inGameGUIScript.CheckForMonsters();
			currentRoom = newRoom;
		}
	}
	
	public void PlayIdle(){
		animation.CrossFade( "idle", 0.2f );
	}
	
	public void PlayWalk(){
		animation.CrossFade( "walk", 0.1f );
	}
	
	public void PlayAttack1(){
		animation.CrossFade( "attack", 0.1f );	
	}
	
	public void PlayAttack2(){
		animation.CrossFade( "attack2", 0.1f );	
	}
	
	public void PlayHit(){
		animation.CrossFade( "hit", 0.1f );	
	}
	
	public void PlayDie(){
		animation.CrossFade( "die", 0.1f );	
	}
	
	public void PlayDead(){
		// Sampling at normalizedTime 1 and then disabling the clip poses the monster on the last
		// frame of its dead animation without playing it.
		animation.Play( "dead", PlayMode.StopAll );
		animation[ "dead" ].normalizedTime = 1.0f;
		animation[ "dead" ].enabled = true;
	    animation.Sample();
	    animation[ "dead" ].enabled = false;
	}
		
	private void PauseAllAnimations(){
		animation[ "idle" ].speed = 0.0f;
		animation[ "walk" ].speed = 0.0f;	
		animation[ "attack" ].speed = 0.0f;	
		if( animation[ "attack2" ] != null ){
			animation[ "attack2" ].speed = 0.0f;	
		}
		animation[ "hit" ].speed = 0.0f;	
		animation[ "die" ].speed = 0.0f;	
		animation[ "dead" ].speed = 0.0f;	
	}
	
	private void PlayAllAnimations(){
		// Idle speed varies between 0.9 and 1.1 so that several monsters don't breathe in step.
		// The hit clip goes on layer 10 so its crossfade takes priority over lower-layer clips.
		animation[ "idle" ].speed = Random.Range( 0.9f, 1.1f );
		animation[ "walk" ].speed = WalkAnimSpeed;
		animation[ "attack" ].speed = AttackAnimSpeed;
		if( animation[ "attack2" ] != null ){
			animation[ "attack2" ].speed = AttackAnimSpeed;
		}
		animation[ "hit" ].speed = HitAnimSpeed;
		animation[ "hit" ].layer = 10;
		animation[ "die" ].speed = DieAnimSpeed;
		animation[ "dead" ].speed = DieAnimSpeed;
	}
		
	public void CheckState(){
		// Reapplies the dead setup from Awake: health 0, no drops and the static dead pose.
		if( State == MonsterState.dead ){
			HealthPoints = 0;
			InventoryList.Clear();
			InventoryListParameter.Clear();
			PlayDead();
		}
	}
	
	void OnEnable(){
		if( State == MonsterState.dead ){
			gameObject.layer = 16; // deadmonsters
			if( LOSGameObject != null ){
				LOSGameObject.layer = 0; // default
			}
		} else {
			// The player is looked up again here, because OnEnable can run before Start has set
			// playerObject.
			playerObject = GameObject.Find( "Dwarf" );
			LookAtTarget( playerObject );
		}
		
		if( EndBoss ){
			LightningObject.SetActiveRecursively( false );
		}
	}
	
	void OnDisable(){
		if( State == MonsterState.dead ){
			gameObject.layer = 16; // deadmonsters
			if( LOSGameObject != null ){
				LOSGameObject.layer = 0; // default
			}
		} else {
			// A living monster that is switched off is put back in combat stance, which snaps it
			// to its tile centre for when it is enabled again.
			SetState( MonsterState.combatstance );
		}
	}
	
	void OnDestroy () {
		// Only a dead monster triggers a recount when destroyed, and only if Start has already
		// found the GUI.
		if( State == MonsterState.dead && inGameGUIScript != null ){
			inGameGUIScript.CheckForMonsters();
		}	
	}
}
