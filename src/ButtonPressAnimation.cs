/*
 * Moves and scales a transform toward a pressed pose with a damped spring that pulls springValue
 * toward 1 while pressed and 0 otherwise. The offsets are applied to the position and scale
 * captured in Start.
 */
using UnityEngine;

[System.Serializable]
public class ButtonPressAnimation : MonoBehaviour {
	
	public bool pressed;
	public float damp = 10;
	public float springForce = 10;
	
	private float springValue;
	private float springValueTarget;
	private float springValueVelocity;
	
	private Vector3 defaultPosition;
	private Vector3 defaultScale;
	
	public Vector3 pushDeltaPosition;
	public Vector3 pushDeltaScale;
	
	
	
	public virtual void Start ()
	{
		defaultPosition = transform.localPosition;
		defaultScale = transform.localScale;
	}
	
	public virtual void FixedUpdate (){
		
		if ( pressed ){
			springValueTarget = 1;
		} else springValueTarget = 0;
		
		
		// For example, with value 0, target 1, deltaTime 0.02 and springForce 10, velocity grows
		// by 0.2 this step.
		springValueVelocity += (springValueTarget - springValue) * Time.deltaTime * springForce;
		// Damping bleeds off velocity each step, so the value settles instead of oscillating.
		springValueVelocity = Mathf.Lerp(springValueVelocity, 0, Time.deltaTime * damp);
		springValue += springValueVelocity;
		
		transform.localPosition = defaultPosition + (pushDeltaPosition * springValue);
		transform.localScale = defaultScale + (pushDeltaScale * springValue);
		
		
	}
}
