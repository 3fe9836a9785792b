/*
 * Runs a delayed sequence once the linked Trigger is first stepped on, and triggered then stays
 * true. After cameraLocDelay seconds the camera location is shown once, and it is hidden
 * showDuration seconds after it turned on. After animDelay seconds the animation plays once.
 */
using UnityEngine;

[System.Serializable]
public class TriggerAnimateObject : MonoBehaviour
{		
	public Trigger trigger;
	public ToggleBoolean triggered;
	
	[Space(30)]
	public bool cameraLocStarted;
	public PlayerCameraLocation cameraLoc;
	public float cameraLocDelay = 2;
	public float showDuration = 5;
	[Space(15)]
	public float fadeOut_anticiapte = 0.6f;
	
	[Space(30)]
	public bool animStarted;
	public TriggerAnimation anim;
	public float animDelay = 3;
	
	public virtual void Start () {}
	public virtual void Update () {
		
		if ( trigger != null )
		if ( trigger.stepped.toggledTrue )
		triggered.current = true;
		
		triggered.Update();
		
		if ( triggered.current ) {
			if ( cameraLoc != null ) {
				if ( cameraLoc.showLocation.current )
				if ( Time.time > cameraLoc.showLocation.toggledTrueTime + showDuration )
				cameraLoc.showLocation.current = false;
				
				if ( !cameraLocStarted ) {
					if ( Time.time > triggered.toggledTrueTime + cameraLocDelay ) {
						cameraLocStarted = true;
						cameraLoc.showLocation.current = true;
					}
					
					if ( fadeOut_anticiapte != 0 ) {
						// Starts the fade overlay early: with cameraLocDelay 2 and
						// fadeOut_anticiapte 0.6, the target is set from 1.4 seconds after the
						// trigger.
						if ( Time.time > triggered.toggledTrueTime + cameraLocDelay - fadeOut_anticiapte )
							cameraLoc.fadeCamera_Pause.overlayLerp.target = 1;
					}
				}
			}
			
			if ( !animStarted )
			if ( Time.time > triggered.toggledTrueTime + animDelay) {
				animStarted = true;
				anim.play = true;
			}
		}
	}
}
