/*
 * Pushes this object's ControllerInput to the right so its character walks into the level. Start
 * turns the X limits into world positions when relative is set and centres area on the object.
 * FixedUpdate latches enterLevel once X exceeds enterXPos, then, after startTime seconds of level
 * time, sets input X to 1 while X stays above finalXPosition. Falling back to finalXPosition or
 * leaving the area clears the latch, and setting cancel stops it for good.
 */
using UnityEngine;

[System.Serializable]
public class ProsperoEnterLevel : MonoBehaviour {

	public bool relative = true;
	public float finalXPosition;
	
	public ControllerInput input;

	public float enterXPos = 8;

	public bool enterLevel;
	
	public float startTime = 1;

	public bool useArea;
	public bool centerArea = true;
	public Bounds area;

	public bool cancel;

	public virtual void Start (){
		input = (ControllerInput) transform.parent.GetComponentInChildren(typeof(ControllerInput));
		if (centerArea) area.center = transform.position;
		if (relative){
			finalXPosition += transform.position.x;
			enterXPos += transform.position.x;
		}
	}

	public virtual void FixedUpdate (){
		if (cancel) return;
		if (!useArea || area.Contains(transform.position)){
			if (transform.position.x > enterXPos) enterLevel = true;
			if (transform.position.x > finalXPosition){
				if (Time.timeSinceLevelLoad > startTime && enterLevel) input.inputAxis.current.x = 1;
			} else enterLevel = false;
		} else enterLevel = false;
	}

	public virtual void CancelEnterLevel (){
		cancel = true;
	}

	public virtual void OnDrawGizmosSelected (){
	}
}
