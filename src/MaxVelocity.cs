/*
 * After disableUntil, caps a Rigidbody's velocity either by clamping x and y to ranges or by
 * limiting its speed to maxVel. A body falling below minYPosition is moved back up to
 * loopBackYPos.
 */
using UnityEngine;

[System.Serializable]
public class MaxVelocity : MonoBehaviour
{
	public float maxVel;
	public bool useRange;
	public float xMin;
	public float xMax;
	public float yMin;
	public float yMax;
	public float disableUntil;
	public Rigidbody rb;
	
	public float minYPosition = -150;
	public float loopBackYPos = 100;
	
	public MaxRigidbodyDeltaPos delta;
	
	public virtual void Start (){
		rb = GetComponent<Rigidbody>();
		delta = GetComponent<MaxRigidbodyDeltaPos>();
	}
	
	public virtual void FixedUpdate (){
		if (Time.time > disableUntil){
			if (useRange){
				var velocity = rb.velocity;
				velocity.x = Mathf.Clamp(rb.velocity.x, xMin, xMax);
				rb.velocity = velocity;
				velocity = rb.velocity;
				velocity.y = Mathf.Clamp(rb.velocity.y, yMin, yMax);
				rb.velocity = velocity;
			}
			else {
				if (rb.velocity.magnitude > maxVel) rb.velocity = rb.velocity.normalized*maxVel;
			}
		}
		
		if (transform.position.y < minYPosition){
			var position = transform.position;
			position.y = loopBackYPos;
			transform.position = position;
			// Resetting previousPosition stops MaxRigidbodyDeltaPos from treating the jump as a
			// move and pulling the body back.
			if (delta != null) delta.previousPosition = transform.position;
		}
	}
}
