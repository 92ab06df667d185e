/*
 * Cross-fades the object's legacy animation to the idle or walk clip on request.
 */
using UnityEngine;

public class PlayerAnimationManager : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	public void Idle ()
	{
		animation.CrossFade("idle", 0.2f);
	}
	
	public void Walk ()
	{
		animation.CrossFade("walk", 0.1f);
	}
}
