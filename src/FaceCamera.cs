/*
 * Each frame, in edit mode too, turns the object to face the main camera, then rotates it by
 * offset in Euler degrees.
 */
using UnityEngine;
[ExecuteInEditMode]

[System.Serializable]
public class FaceCamera : MonoBehaviour {

	public Vector3 offset;
	public void Start () {
		if(Camera.main!=null)
		{
			transform.LookAt(Camera.main.transform.position,Vector3.up);
			transform.Rotate(offset);
		}
	}
	public void Update () {
		
		if(Camera.main!=null)
		{
			transform.LookAt(Camera.main.transform.position,Vector3.up);
			transform.Rotate(offset);
		}
	}
}
