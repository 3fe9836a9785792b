/*
 * Each physics step, a Rigidbody that moved more than maxDelta plus extendMaxDelta is pulled back
 * to maxDelta along that move. The allowance then grows by extendMaxDeltaIncrement and decays
 * toward zero.
 */
using UnityEngine;

[System.Serializable]
public class MaxRigidbodyDeltaPos : MonoBehaviour
{
	//to prevent hitbox warping around level bounderies
	public Vector3 previousPosition;//the position from the last fixed frame.
	public float maxDelta = 0.5f;//the maximum distance between the last position.
	
	public float extendMaxDelta = 0.1f;
	public float extendMaxDeltaLimit = 1;
	public float extendMaxDeltaIncrement = 0.2f;
	public float extendMaxDeltaDecreaseSpeed = 0.1f;
	
	public bool disable;
	public float disableUntil;
	
	public Rigidbody rb;
	
	public virtual void Start (){
		previousPosition = GetComponent<Rigidbody>().position;
		rb = GetComponent<Rigidbody>();
	}
	
	public virtual void FixedUpdate (){
		if (disable) return;
		var direction = rb.position - previousPosition;
		if (direction.magnitude > maxDelta+extendMaxDelta && Time.time > disableUntil){
			// A 0.7 move with maxDelta 0.5 and allowance 0.1 is cut to 0.5, and the allowance
			// rises to 0.3.
			Vector3 pos = previousPosition+direction.normalized*maxDelta;
			rb.MovePosition(pos);
			transform.position = pos;
			if (extendMaxDelta < extendMaxDeltaLimit) extendMaxDelta += extendMaxDeltaIncrement;
		}
		previousPosition = rb.position;
		extendMaxDelta = Mathf.MoveTowards(extendMaxDelta, 0, Time.deltaTime * extendMaxDeltaDecreaseSpeed);
	}
}
