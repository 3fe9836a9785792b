/*
 * Derives velocity and acceleration by finite differences of current, which the caller sets before
 * each Update.
 */
using UnityEngine;
[System.Serializable]
public class MeasureVector3 {
	public Vector3 current;
	public Vector3 previous;
	public Vector3 velocity;
	public Vector3 previousVelocity;
	public Vector3 acceleration;
	public virtual void  Update (){
		velocity = (current - previous) / Time.deltaTime;
		previous = current;
		acceleration = (velocity - previousVelocity) / Time.deltaTime;
		previousVelocity = velocity;
	}
}
