/*
 * Turns the object about the world up axis toward the main camera, applying that yaw on top of the
 * rotation it had at Start.
 */
using UnityEngine;

[System.Serializable]
public class FaceCamera2D : MonoBehaviour {

	public Quaternion defaultRotaiton;
	public void Start () {
		defaultRotaiton=transform.rotation;
	}
	
	// Update is called once per frame
	public void Update () {
		float angle=Mathf.Atan2(Camera.main.transform.position.x - transform.position.x, 
	                                  Camera.main.transform.position.z - transform.position.z) * 180 / 3.14159265f;
		transform.rotation=defaultRotaiton*Quaternion.Euler(0,angle,0);
	}
}
