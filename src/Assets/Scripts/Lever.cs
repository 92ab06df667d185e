/*
 * Animates a lever and the bridge it controls, and switches which collision planes block the
 * player. FlipSwitch toggles Activated and asks a GameDataManager to save. Update then runs a
 * three-state machine: idle notices that Activated differs from PreviouslyActivated and makes
 * everything unwalkable, state 1 turns the lever handle to its target angle, and state 2 moves or
 * rotates the bridge over TimerDuration seconds before setting the final layers. Start places the
 * lever and bridge directly in their resting pose for the current Activated value, with no
 * animation.
 */
using System;
using UnityEngine;

public class Lever : MonoBehaviour
{
	
	public bool Activated;
	/// <summary>
	/// Holds the state that the last finished animation ended in. A mismatch with Activated is what
	/// starts the sequence in Update.
	/// </summary>
	private bool PreviouslyActivated;
	
	/// <summary>
	/// Compared with the cast LeverState.idle and with the literals 1 and 2, so those values must
	/// stay in step with the enum.
	/// </summary>
	public int AnimationState;
	
	/*
	0 = idle
	1 = turning the lever
	2 = bridge rising/falling, collider layers changing
	*/
	
	public float Timer;
	/// <summary>
	/// Timer counts up to this many seconds during state 2 and is reset to 0 at the end.
	/// </summary>
	public float TimerDuration = 4.0f;

	public GameObject LeverObject;
	public float DeactivatedAngle;
	/// <summary>
	/// The handle angle is clamped between DeactivatedAngle and this value, so DeactivatedAngle
	/// must not exceed it. With 0 and 45 at RotationSpeed 60, a flip takes 0.75 seconds.
	/// </summary>
	public float ActivatedAngle = 45.0f;
	
	private float CurrentAngle;
	/// <summary>
	/// Degrees per second of handle rotation.
	/// </summary>
	private float RotationSpeed = 60.0f;
	
	public GameObject BridgeObject;
	public GameObject BridgeObject2;
	public LeverType Type;
	public BridgeType BridgeShape;
	
	/// <summary>
	/// For vertical bridges, Start overwrites the start position with the bridge's scene position.
	/// BridgeObject2 uses the same local start and end positions as the first bridge.
	/// </summary>
	public Vector3 BridgeStartPosition;
	public Vector3 BridgeEndPosition;
	
	/// <summary>
	/// World Y rotation the current turn lerps from. It is reassigned after each turn completes.
	/// </summary>
	public float BridgeStartRotation;
	/// <summary>
	/// Added to the rounded bridge angle before it is matched to 0, 90, 180 or 270.
	/// </summary>
	public int AngleOffset;
	public bool RotateRight;
	public float BridgeTargetRotation;
	
	public GameObject CollisionPlane1;
	public GameObject CollisionPlane2;
	public GameObject CollisionPlane3;
	public GameObject CollisionPlane4;
	
	// Use this for initialization
	void Start () {

		// Resting pose with no animation, matching the inspector value of Activated.
		CurrentAngle = (Activated ? ActivatedAngle : DeactivatedAngle);
		LeverObject.transform.localEulerAngles = new Vector3(0, 0, CurrentAngle);
		
		// Equal values keep Update in the idle state until the first flip.
		PreviouslyActivated = Activated;
		
		if(BridgeObject != null)
		{
			// Vertical
			if(Type == LeverType.verticaltranslate)
			{
				BridgeStartPosition = BridgeObject.transform.localPosition;
				if(Activated)
				{
					BridgeObject.transform.localPosition = BridgeEndPosition;
				}
				
				BridgeObject.layer = (Activated ? 12 : 28); // "Only Ground" : "Bridges Only"
				
				if(BridgeObject2 != null)
				{
					if(Activated)
					{
						BridgeObject2.transform.localPosition = BridgeEndPosition;
					}
					BridgeObject2.layer = (Activated ? 12 : 28);
				}
			}
			
			// Rotation
			if(Type == LeverType.rotation)
			{
				// Sets the world rotation, whereas vertical bridges use local positions.
				BridgeObject.transform.eulerAngles = new Vector3(0, BridgeStartRotation, 0);
				BridgeObject.layer = 12; // "Only Ground"
				SetRotationCollisionPlanes(BridgeStartRotation);
			}
		}
		if(Type == LeverType.verticaltranslate)
		{
			if(CollisionPlane1 != null)
			{
				CollisionPlane1.layer = (Activated ? 0 : 22); // "Player" : "InvisibleCollider"
			}
			if(CollisionPlane2 != null)
			{
				CollisionPlane2.layer = (Activated ? 0 : 22); // same ^
			}
			if(CollisionPlane3 != null)
			{
				CollisionPlane3.layer = (Activated ? 0 : 22); // same ^
			}
		}
		else
		{
			SetRotationCollisionPlanes(BridgeObject.transform.eulerAngles.y);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		switch(AnimationState)
		{
			case (int)LeverState.idle:
				// 0 = idle
				
				// On lever flip
				if(Activated != PreviouslyActivated)
				{
					// The handle starts turning next frame.
					AnimationState = 1;
					
					// Calculate target rotation
					if(Type == LeverType.rotation)
					{
						// The target is 90 degrees past the current world Y. For example, y = 0
						// turning left gives -90; see the end of state 2 for how that wraps.
						BridgeTargetRotation = BridgeObject.transform.eulerAngles.y + (90 * (RotateRight ? 1 : -1));
						
					}
					
					// All bridges/levers can't be stood on initially
					if(BridgeObject != null)
					{
						// The bridge and every plane become unwalkable while anything moves, and
						// their final layers are set only when state 2 ends.
						BridgeObject.layer = 28; // "Bridges Only"
					}
					if(BridgeObject2 != null)
					{
						BridgeObject2.layer = 28; // same ^
					}
					if(CollisionPlane1 != null)
					{
						CollisionPlane1.layer = 22; // "InvisibleCollider"
					}
					if(CollisionPlane2 != null)
					{
						CollisionPlane2.layer = 22; // same ^
					}
					if(CollisionPlane3 != null)
					{
						CollisionPlane3.layer = 22; // same ^
					}
					if(CollisionPlane4 != null)
					{
						CollisionPlane4.layer = 22; // same ^
					}
				}
				break;
				
			case 1:
				// 1 = turning the lever
				
				if(!Activated && CurrentAngle != DeactivatedAngle)
				{
					CurrentAngle -= RotationSpeed * Time.deltaTime;
					CurrentAngle = Mathf.Clamp(CurrentAngle, DeactivatedAngle, ActivatedAngle);
					LeverObject.transform.localEulerAngles = new Vector3(0, 0, CurrentAngle);
				}
				if(Activated && CurrentAngle != ActivatedAngle)
				{
					CurrentAngle += RotationSpeed * Time.deltaTime;
					CurrentAngle = Mathf.Clamp(CurrentAngle, DeactivatedAngle, ActivatedAngle);
					LeverObject.transform.localEulerAngles = new Vector3(0, 0, CurrentAngle);
				}
				
				// Reached last angle
				if(CurrentAngle == (Activated ? ActivatedAngle : DeactivatedAngle))
				{
					AnimationState = 2;
					if(BridgeObject != null)
					{
						// Uses the bridge's audio component, which must exist, and plays it as the
						// bridge starts to move.
						BridgeObject.audio.Play();
					}
				}
				
				break;
			
			case 2:
				// 2 = bridge rising/falling, swapping collider layers
				
				Timer += Time.deltaTime;

				// Move the bridge based on animation timer and activated bool
				if(BridgeObject != null)
				{
					if(Type == LeverType.verticaltranslate)
					{
						// The fraction runs forward when activating and backward when
						// deactivating. With TimerDuration 4 and Timer 1, activating gives 0.25
						// and deactivating gives 0.75. Lerp clamps the fraction, so a last frame
						// past the duration does not overshoot.
						BridgeObject.transform.localPosition = Vector3.Lerp(BridgeStartPosition, BridgeEndPosition, (Activated ? Timer / TimerDuration : (TimerDuration - Timer) / TimerDuration));
						if(BridgeObject2 != null)
						{
							BridgeObject2.transform.localPosition = Vector3.Lerp(BridgeStartPosition, BridgeEndPosition, (Activated ? Timer / TimerDuration : (TimerDuration - Timer) / TimerDuration));
						}
					}
					if(Type == LeverType.rotation)
					{
						BridgeObject.transform.eulerAngles = new Vector3(0, Mathf.Lerp(BridgeStartRotation, BridgeTargetRotation, Timer / TimerDuration), 0);
					}
				}

				// Reached the end of the timer
				if(Timer >= TimerDuration)
				{
					Timer = 0;
					if(BridgeObject != null)
					{
						if(Type == LeverType.verticaltranslate)
						{
							// Snaps to the exact end pose and sets the walkable layer once motion
							// is over.
							BridgeObject.transform.localPosition = (Activated ? BridgeEndPosition : BridgeStartPosition);
							BridgeObject.layer = (Activated ? 12 : 28); // "Only Ground" : "Bridges Only"
							if(BridgeObject2 != null)
							{
								BridgeObject2.transform.localPosition = (Activated ? BridgeEndPosition : BridgeStartPosition);
								BridgeObject2.layer = (Activated ? 12 : 28); // "Only Ground" : "Bridges Only"
							}
						}
						if(Type == LeverType.rotation)
						{
							// Rounding removes float drift. A target of -90 written to eulerAngles
							// reads back as 270, so the next start and the collision-plane lookup
							// both use 270.
							BridgeTargetRotation = Mathf.RoundToInt(BridgeTargetRotation);
							BridgeObject.transform.eulerAngles = new Vector3(0, BridgeTargetRotation, 0);
							BridgeStartRotation = BridgeObject.transform.eulerAngles.y;
							BridgeObject.layer = 12; // "Only Ground"
						}
					}
					if(Type == LeverType.verticaltranslate)
					{
						if(CollisionPlane1 != null)
						{
							CollisionPlane1.layer = (Activated ? 0 : 22); // "Player" : "InvisibleCollider"
						}
						if(CollisionPlane2 != null)
						{
							CollisionPlane2.layer = (Activated ? 0 : 22); // same ^
						}
						if(CollisionPlane3 != null)
						{
							CollisionPlane3.layer = (Activated ? 0 : 22); // same ^
						}
					}
					else
					{
						SetRotationCollisionPlanes(BridgeObject.transform.eulerAngles.y);
					}
					// Resyncing here ends the cycle. If Activated changed during state 2, the pose
					// shown reflects the latest value.
					PreviouslyActivated = Activated;
					AnimationState = (int)LeverState.idle;
				}
				
				break;
		}
	}
	
	/// <summary>
	/// Chooses which of the four planes block the player (layer 22) and which do not (layer 0) for
	/// the bridge's quarter-turn, with straight bridges blocking more sides. Angles are wrapped
	/// only once: 270 + 90 gives 0. Any result that is negative or not a multiple of 90 matches no
	/// case and leaves the layers unchanged.
	/// </summary>
	void SetRotationCollisionPlanes(float rotAngle)
	{
		// Correct rotAngle (0, 90, 180, 270) with any offset added
		int RotationAngle = Mathf.RoundToInt(rotAngle) + AngleOffset;
		if(RotationAngle >= 360)
		{
			RotationAngle -= 360;
		}
		
		switch(RotationAngle)
		{
			case 0:
				if(CollisionPlane1 != null)
				{
					CollisionPlane1.layer = 22; // "InvisibleCollider"
				}
				if(CollisionPlane2 != null)
				{
					CollisionPlane2.layer = 0; // "Player"
				}
				if(CollisionPlane3 != null)
				{
					CollisionPlane3.layer = (BridgeShape == BridgeType.straight ? 22 : 0); // "InvisibleCollider" : "Player"
				}
				if(CollisionPlane4 != null)
				{
					CollisionPlane4.layer = (BridgeShape == BridgeType.straight ? 22 : 0); // "InvisibleCollider" : "Player"
				}
				break;
			case 90:
				if(CollisionPlane1 != null)
				{
					CollisionPlane1.layer = (BridgeShape == BridgeType.straight ? 22 : 0); // "InvisibleCollider" : "Player"
				}
				if(CollisionPlane2 != null)
				{
					CollisionPlane2.layer = 22; // "InvisibleCollider"
				}
				if(CollisionPlane3 != null)
				{
					CollisionPlane3.layer = 0; // "Player"
				}
				if(CollisionPlane4 != null)
				{
					CollisionPlane4.layer = (BridgeShape == BridgeType.straight ? 22 : 0); // "InvisibleCollider" : "Player"
				}
				break;
			case 180:
				if(CollisionPlane1 != null)
				{
					CollisionPlane1.layer = (BridgeShape == BridgeType.straight ? 22 : 0); // "InvisibleCollider" : "Player"
				}
				if(CollisionPlane2 != null)
				{
					CollisionPlane2.layer = (BridgeShape == BridgeType.straight ? 22 : 0); // "InvisibleCollider" : "Player"
				}
				if(CollisionPlane3 != null)
				{
					CollisionPlane3.layer = (BridgeShape == BridgeType.straight ? 22 : 22); // "InvisibleCollider" : "InvisibleCollider"
				}
				if(CollisionPlane4 != null)
				{
					CollisionPlane4.layer = (BridgeShape == BridgeType.straight ? 0 : 0); // "Player" : "Player"
				}
				break;
			case 270:
				if(CollisionPlane1 != null)
				{
					CollisionPlane1.layer = (BridgeShape == BridgeType.straight ? 0 : 0); // "Player" : "Player"
				}
				if(CollisionPlane2 != null)
				{
					CollisionPlane2.layer = (BridgeShape == BridgeType.straight ? 22 : 0); // "InvisibleCollider" : "Player"
				}
				if(CollisionPlane3 != null)
				{
					CollisionPlane3.layer = (BridgeShape == BridgeType.straight ? 22 : 0); // "InvisibleCollider" : "Player"
				}
				if(CollisionPlane4 != null)
				{
					CollisionPlane4.layer = (BridgeShape == BridgeType.straight ? 22 : 22); // "InvisibleCollider" : "InvisibleCollider"
				}
				break;
		}
	}
	
	public void FlipSwitch()
	{
		// Update notices the change on its next frame and runs the animation.
		Activated = !Activated;
		
		// Save the lever state to the game data
		GameObject gameDataManagerObject = GameObject.Find("GameDataManager");
		// Saving happens only if an object named "GameDataManager" exists; the toggle takes effect
		// either way.
		if(gameDataManagerObject)
		{
			GameDataManager gameDataManagerScript = gameDataManagerObject.GetComponent<GameDataManager>();
			gameDataManagerScript.SaveGameData();
		}
	}
}
