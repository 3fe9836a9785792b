/*
 * Launches the object along a ballistic arc in the XY plane from a random speed and angle, moving
 * it by hand each frame and keeping it turned along its path.
 */
using UnityEngine;

[System.Serializable] public class RandomProjectile : MonoBehaviour {

	public float minVelocity 	= 2;
	public float maxVelocity 	= 3;
	public float minAngle 		= 0;
	public float maxAngle 		= 90;
	
	public int side				= 1;
	
	private Vector2 velocity;
	public float gravity = 10;
	// Use this for initialization
	void Start () {

		float launchAngle 	= Random.Range(minAngle, maxAngle);
		float launchVel		= Random.Range(minVelocity, maxVelocity);
		// Angle 60 at speed 2 gives velocity about (1, 1.73).
		velocity.x = launchVel * Mathf.Cos(launchAngle * Mathf.Deg2Rad);
		velocity.y = launchVel * Mathf.Sin(launchAngle * Mathf.Deg2Rad);
		// side -1 mirrors the launch to the left.
		velocity.x *= side;
		
		transform.rotation = Quaternion.identity;
		// Atan2 of the negated velocity points the object's local x axis opposite its travel.
		transform.RotateAround(transform.position, Vector3.forward, Mathf.Atan2(-velocity.y, -velocity.x) * Mathf.Rad2Deg);
	}
	
	// Update is called once per frame
	void Update () {
	
		// Gravity is applied before moving.
		velocity.y -= gravity * Time.deltaTime;
		
		Vector3 newPosition = transform.position;
		newPosition.x += velocity.x * Time.deltaTime;
		transform.position = newPosition;
		newPosition = transform.position;
		newPosition.y += velocity.y * Time.deltaTime;
		transform.position = newPosition;
		
		transform.rotation = Quaternion.identity;
		transform.RotateAround(transform.position, Vector3.forward, Mathf.Atan2(-velocity.y, -velocity.x) * Mathf.Rad2Deg);
	}
}
