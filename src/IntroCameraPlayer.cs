/*
 * Drives the camera during an intro. It smooth-damps toward a target transform plus a Y offset
 * read from a curve over its own X, and pushes a lerped Z value into FollowCharacter's zDistance.
 * A change entry fires when its trigger is set or the camera enters its bounds, switching the
 * target or the zoom. The changeTarget and changeZoom flags are cleared after use, so each switch
 * happens once, while trigger itself can be set again.
 */
using UnityEngine;

[System.Serializable]
public class IntroCamPlayer_ChangeTarget{
	public bool trigger;
	public Transform newTarget;
	public bool changeTarget;
	public Bounds changeOnBounds;
	
	public bool changeZoom;
	public float newZoom;

}

[System.Serializable]
public class IntroCameraPlayer : MonoBehaviour {
	public Transform targetTransform;
	public float yOffset;
	public AnimationCurve yOffsetCurve;
	public bool enableYOffsetCurve = true;
	public Vector3 vel;
	public float smooth = 0.5f;
	
	
	public IntroCamPlayer_ChangeTarget[] changeTgt;
	
	public FloatLerp cameraZPos;
	public FollowCharacter fChar;
	
	public virtual void  Start (){
	}
	
	public virtual void  Update (){
		
		
		cameraZPos.Lerp();
		
		if(targetTransform != null){
			if(enableYOffsetCurve)
				yOffset = yOffsetCurve.Evaluate(transform.position.x);
			
			transform.position = Vector3.SmoothDamp(transform.position, targetTransform.position + new Vector3(0, yOffset, 0), ref vel, smooth);
		}
		
		
		for(var z = 0; z < changeTgt.Length; z++){
			if(changeTgt[z].trigger || changeTgt[z].changeOnBounds.Contains(transform.position)){
				changeTgt[z].trigger = false;
				if(changeTgt[z].changeTarget){
					targetTransform = changeTgt[z].newTarget;
					changeTgt[z].changeTarget = false;
				}
				if(changeTgt[z].changeZoom){
					cameraZPos.target = changeTgt[z].newZoom;
					changeTgt[z].changeZoom = false;
				}
			}
		}
		
		
		// This overwrites zDistance on every frame while fChar is assigned.
		if(fChar != null)
			fChar.zDistance = cameraZPos.current;
	
	}
	
	public virtual void  OnDrawGizmosSelected (){}
	
}
