/*
 * Setting shakeNow triggers one strong quake. The next Update clears the flag and sets highQuake
 * on the Shakiness component of the main camera's parent, or on the last one found.
 */
using UnityEngine;

[System.Serializable]
public class CameraShake : MonoBehaviour {

	public bool shakeNow;
	public Shakiness cameraShakiness;
	
	public virtual void  Start () {}
	
	public virtual void  Update () {
	
		if(shakeNow){
			shakeNow = false;
			if(Camera.main.transform.parent != null)
				cameraShakiness = Camera.main.transform.parent.GetComponent(typeof(Shakiness)) as Shakiness;
				
			if(cameraShakiness != null)
				cameraShakiness.highQuake = true;
				
		}
	
	}

}
