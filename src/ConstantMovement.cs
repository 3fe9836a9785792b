using UnityEngine;
[System.Serializable]
public class ConstantMovement: MonoBehaviour{
	public Vector3 addPos;

	// Use this for initialization
	public virtual void  Start (){
	
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		// addPos is a speed in world units per second, so the drift does not depend on frame rate.
		transform.position = transform.position + addPos * Time.deltaTime;
	}
}
