/*
 * Sets the Rigidbody's mass every frame by sampling a curve at the object's XY rotation angle.
 */
using UnityEngine;

[System.Serializable]
public class MassByAngle : MonoBehaviour {
	public Rigidbody rb;
	[Header("-------- Set curve to ping pong --------")]
	public AnimationCurve angleMassCurve;

	public void Start(){
		rb = GetComponent<Rigidbody>();
	}

	public void Update () {
		// Degrees run from -180 to 180; for example, a right axis pointing straight up gives 90.
		float angle = Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;
		rb.mass = angleMassCurve.Evaluate(angle);
	}
}
