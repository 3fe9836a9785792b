/*
 * Bobs the object up and down on a sine of Time.time, choosing each frame between pushing a
 * rigidbody, nudging the current height, or setting height from the Start position.
 */
using UnityEngine;

[System.Serializable]
public class VerticalSinMotion : MonoBehaviour
{
	
	public float speed;
	public float multiplier;
	
	public bool additive;
	
	[Space(20)]
	public bool useRigidbody;
	
	float defaultYPosition;
	
	public virtual void Start ()
	{
		defaultYPosition = this.transform.position.y;	
	}
	// Update is called once per frame
	public virtual void Update ()
	{
		
		if (useRigidbody) {
			this.GetComponent<Rigidbody> ().AddForce (Vector3.up * Mathf.Sin (Time.time * speed) * multiplier);	
			return;
		}
		
		if (additive) {
			Vector3 position = this.transform.position;
			position.y = transform.position.y + Mathf.Sin (Time.time * speed) * multiplier * Time.deltaTime;
			this.transform.position = position;
		} else {
			Vector3 position = this.transform.position;
			// Absolute mode keeps height within multiplier of the start height; for example,
			// multiplier 2 from y 5 gives 3 to 7.
			position.y = defaultYPosition + Mathf.Sin (Time.time * speed) * multiplier;
			this.transform.position = position;
		}
		
	}
}
