/*
 * Animates a screen transition by moving a material offset's x between closeOffset and openOffset
 * at openSpeed per second, and hides the renderer once the offset is fully open. It can open by
 * itself after openDelay seconds from startTime, which Start sets to the current time by default.
 * Set jumps the offset directly, and IsClosed reports whether the offset is within 0.05 of closed.
 */
using UnityEngine;

[System.Serializable]
public class ScreenSpiral : MonoBehaviour {

	public OffsetMaterial offsetMaterial;
	public bool open;
	public float openOffset;
	public float closeOffset;
	public float targetOffset;
	public float openSpeed;
	
	public bool openOnStartUp;
	public bool openedOnStartUp;
	public float openDelay;
	
	public bool startTimeIsCreateTime;
	public float startTime;
	
	public ScreenSpiral(){
		startTimeIsCreateTime = true;
	}
	
	public virtual void  Start (){
		if(open)
			offsetMaterial.offset.x = openOffset;
		else
			offsetMaterial.offset.x = closeOffset;
			
		if(startTimeIsCreateTime)
			startTime = Time.time;
	}
	
	public virtual void  Update (){
		
		if(!openedOnStartUp && openOnStartUp && Time.time - startTime > openDelay){
			open = true;
			openedOnStartUp = true;
		}
		
		if(open)
			targetOffset = openOffset;
		else
			targetOffset = closeOffset;
		
		offsetMaterial.offset.x = Mathf.MoveTowards(offsetMaterial.offset.x, targetOffset, Time.deltaTime * openSpeed);
		
		// Exact equality is reached because MoveTowards returns the target itself once it is
		// within one step.
		if(open && offsetMaterial.offset.x == openOffset)
			GetComponent<Renderer>().enabled = false;
		else
			GetComponent<Renderer>().enabled = true;
		
	}
	
	public virtual void  Set ( float offset ){
		offsetMaterial.offset.x = offset;
	}
	
	public virtual bool  IsClosed (){
		bool isclosed = Mathf.Abs(offsetMaterial.offset.x - closeOffset) < 0.05f? true : false;
		return isclosed;
	}

}
