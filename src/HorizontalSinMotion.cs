/*
 * Oscillates the object along x around its starting x, either by setting x to defaultXPosition +
 * sin(time * speed + offset) * multiplier or, with useRigidbody, by pushing it with a sinusoidal
 * force.
 */
using UnityEngine;

public class HorizontalSinMotion : MonoBehaviour{
	public float speed;
	public float multiplier;
	public float offset;

	public bool useRigidbody;
	public bool local;

	public float defaultXPosition;

	public virtual void Start(){
		if(!local) defaultXPosition = transform.position.x;
		else defaultXPosition = transform.localPosition.x;
	}
	
	// Update is called once per frame
	public virtual void Update(){
		if(useRigidbody)
			GetComponent<Rigidbody>().AddForce(Vector3.right * Mathf.Sin(Time.time * speed) * multiplier);
		else{
			if(!local) transform.position = new Vector3(defaultXPosition + Mathf.Sin(Time.time * speed + offset) * multiplier, transform.position.y, transform.position.z);
			else transform.localPosition = new Vector3(defaultXPosition + Mathf.Sin(Time.time * speed + offset) * multiplier, transform.localPosition.y, transform.localPosition.z);
		}
	}
}
