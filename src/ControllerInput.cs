/*
 * Turns touches, the mouse, input axes and input buttons into a smoothed direction axis and four
 * button states, and drives a three-part on-screen controller from them. Start locates the
 * start/select, d-pad and buttons objects by name and records their default viewport positions and
 * rotations. Each fixed step clears the states, gathers input (through ProcessTouch for screen
 * points) and advances the buttons and axis. Each Update then moves, tilts and scales the three
 * parts and copies the states into their press animations. A touch that hits a TouchPoint is
 * consumed instead and pushes disableUntil forward, which gates all user input.
 */
using UnityEngine;

[System.Serializable]

public class ControllerInput : MonoBehaviour {
	public ControllerType controllerType = ControllerType.User;
	public string startSelectName = "StartSelect Position";
	public string buttonsName = "Buttons Position";
	public string dPadName = "DPad Position";
	
	public Transform startSelectTransform;
	public Transform dPadTransform;
	public Transform buttonsTransform;
	
	public ButtonPressAnimation startAnimation;
	public ButtonPressAnimation selectAnimation;
	public DPadAnimation dPadAnimation;
	public ButtonPressAnimation buttonAAnimation;
	public ButtonPressAnimation buttonBAnimation;
	
	public Camera sceneCamera;
	public bool useMainCamera = true;
	/// <summary>
	/// currentSize is written by ControllerSize; the distance bounds are in viewport units.
	/// </summary>
	public float maxSize = 1.4f, minSize = .4f, minDistance = .3f, maxDistance = 1f, currentSize;
	
	public ViewportPosition startSelectPositionScript;
	public ViewportPosition dPadViewportPositionScript;
	public ViewportPosition buttonsViewportPositionScript;
	
	public Button startButton;
	public Button selectButton;
	
	public Vector2SmoothDamp inputAxis;
	public Button inputButtonA;
	public Button inputButtonB;
	
	public Vector3 defaultStartSelectViewportPosition;
	public Vector3 defaultDPadViewportPosition, defaultButtonsViewportPosition;
	
	public Vector2SmoothDamp dPadOffset, buttonsOffset;
	public float thumbAngleAdjust = 5;
	public float dPadThumbAngleOffset, buttonsThumbAngleOffset;
	public FloatSmoothDamp dPadAngle, buttonsAngle;
	
	public Quaternion defaultStartSelectRotation, defaultDPadRotation, defaultButtonsRotation;
	
	public Vector2 minDeltaTouchSpace = new Vector2(.05f, .08f);
	
	public Vector2 maxOffset = new Vector2(.2f, .2f), maxTouchViewportDistance = new Vector2(.04f, .05f);
	public float maxTouchDelta = .25f, minTouchDelta = .02f;
	public float ignoreCenterWidth = .15f, doubleButtonWidth = .05f;
	public bool defaultInputAnimatesController = true;
	public float lastControllerTouchTime;
	
	public float startSelectAreaRadius = .1f;
	/// <summary>
	/// Static, so one value is shared by every instance; SetSmoothDampTime copies them into the
	/// smoothers each frame, so runtime changes apply on the next Update.
	/// </summary>
	public static float inputTime = .01f, offsetTime = .15f, angleTime = .1f;
	/// <summary>
	/// User input is read only while Time.time is past this value.
	/// </summary>
	public float disableUntil;
	
	public void DisableOneSecond() {
		disableUntil = Time.time + 1;
	}
	
	public void DisableFiveSeconds() {
		disableUntil = Time.time + 5;
	}
	
	public TouchPoint[] tPoints;
	public float TP_Radius = .1f;
	public float disableTPDuration = .4f;
	
	public virtual void Start () {
		GetDpadValues();

		if ( useMainCamera )
			sceneCamera = Camera.main;
		
		SetSmoothDampTime();
		
		GetTouchPoints();
	}
	
	public virtual void GetTouchPoints() {
		// Only objects found at this call are kept, so TouchPoints created later are not tested
		// unless this runs again.
		tPoints = FindObjectsOfType<TouchPoint>();
		
		for ( int i = 0; i < tPoints.Length; i ++ ) {
			TouchPointDialog[] dialogs = tPoints[i].GetComponentsInChildren<TouchPointDialog>();

			if ( ! ( dialogs == null ) ) {
				for ( int j = 0; j < dialogs.Length; j ++ ) {
					// Dialogs that already have a controller keep it.
					if ( dialogs[j].controller == null )
						dialogs[j].controller =  this;
				}
			}
		}
	}
	
	public virtual void GetDpadValues () {
		// Scans every active GameObject and matches names exactly; the loop stops once all three
		// are set, and a same-named object met before then replaces an earlier match.
		GameObject[] goList = FindObjectsOfType<GameObject>();
		 
		for ( int i = 0; i < goList.Length; i ++ ) {
			 if ( goList[i].name == startSelectName )
			 	startSelectTransform = goList[i].transform;
			 
			 if ( goList[i].name == buttonsName )
			 	buttonsTransform = goList[i].transform;
			 
			 if ( goList[i].name == dPadName )
			 	dPadTransform = goList[i].transform;
			 
			 if ( buttonsTransform != null && dPadTransform != null && startSelectTransform != null ) {
				 	break;
			 }
		}

		// The children are looked up by fixed names. The positions and rotations captured here are
		// the bases that Update adds offsets and tilt to.
		if ( dPadTransform != null && buttonsTransform != null && startSelectTransform != null ) {
			startAnimation = startSelectTransform.FindChild("Start Button").GetComponent<ButtonPressAnimation>();
			selectAnimation = startSelectTransform.FindChild("Select Button").GetComponent<ButtonPressAnimation>();
			
			dPadAnimation = dPadTransform.FindChild("DPad").GetComponent<DPadAnimation>();
			buttonAAnimation = buttonsTransform.FindChild("Button A").GetComponent<ButtonPressAnimation>();
			buttonBAnimation = buttonsTransform.FindChild("Button B").GetComponent<ButtonPressAnimation>();
			
			startSelectPositionScript = startSelectTransform.GetComponent<ViewportPosition>();
			dPadViewportPositionScript = dPadTransform.GetComponent<ViewportPosition>();
			buttonsViewportPositionScript = buttonsTransform.GetComponent<ViewportPosition>();
			
			defaultStartSelectViewportPosition = startSelectPositionScript.viewportPosition;
			defaultDPadViewportPosition = dPadViewportPositionScript.viewportPosition;
			defaultButtonsViewportPosition = buttonsViewportPositionScript.viewportPosition;
			
			defaultStartSelectRotation = startSelectTransform.localRotation;
			defaultDPadRotation = dPadTransform.localRotation;
			defaultButtonsRotation = buttonsTransform.localRotation;
		}
	}
	
	public virtual void ControllerSize () {
		float
		dist = Vector3.Distance(defaultDPadViewportPosition, defaultButtonsViewportPosition);
		
		// Mathf.Lerp clamps its factor to 0..1. Example: a distance of .65 gives (.65-.3)/.7 = .5,
		// so the size is .4 + .5*1 = .9.
		currentSize = Mathf.Lerp(minSize, maxSize, (dist - minDistance) / (maxDistance - minDistance) );
		
		Vector3
		newSize = Vector3.one * currentSize;
		
		startSelectTransform.localScale = newSize;
		dPadTransform.localScale = newSize;
		buttonsTransform.localScale = newSize;
	}
	
	public virtual void SetSmoothDampTime() {
		dPadOffset.time = offsetTime;
		buttonsOffset.time = offsetTime;
		inputAxis.time = inputTime;
		dPadAngle.time = angleTime;
		buttonsAngle.time = angleTime;
	}
	
	public virtual void FixedUpdate () {
		// The axis target and all four buttons are cleared every step, so a button counts as
		// pressed only in steps where some source presses it again. During a disable period they
		// stay cleared.
		if ( controllerType == ControllerType.User ) {
			inputAxis.target = Vector2.zero;
			
			inputButtonA.pressed = false;
			inputButtonB.pressed = false;
			
			startButton.pressed = false;
			selectButton.pressed = false;
			
			if ( Time.time > disableUntil ) {
				foreach ( Touch t in Input.touches ) {
					ProcessTouch(t.position);
				}
				
				// Adds to whatever ProcessTouch set, and a touch contributes ±1, so a touch plus a
				// key in the same direction gives a target of 2.
				inputAxis.target.x += Input.GetAxis( "Player One Horizontal Axis" ) + Input.GetAxis( "Player One Horizontal Axis Joystick" );
				inputAxis.target.y += Input.GetAxis( "Player One Vertical Axis" ) + Input.GetAxis ( "Player One Vertical Axis Joystick" );
			}
		}
		// The left mouse button is handled as one touch at the cursor.
		if ( Time.time > disableUntil && Input.GetMouseButton(0) && controllerType == ControllerType.User ) {
			ProcessTouch( new Vector2( Input.mousePosition.x, Input.mousePosition.y ) );
		}
		
		// Hardware buttons set the press animations directly, as well as the logical buttons.
		if ( Time.time > disableUntil && controllerType == ControllerType.User && defaultInputAnimatesController ) {
			if ( Input.GetButton( p1_ButtonA ) ) {
				buttonAAnimation.pressed = true;
				inputButtonA.pressed = true;
			}
			
			if ( Input.GetButton( p1_ButtonB ) ) {
				buttonBAnimation.pressed = true;
				inputButtonB.pressed = true;
			}
			
			if ( Input.GetButton( p1_Select ) ) {
				selectAnimation.pressed = true;
				selectButton.pressed = true;
			}
			
			if ( Input.GetButton( p1_Start ) ) {
				startAnimation.pressed = true;
				startButton.pressed = true;
			}
		}
				
		// These advance on every fixed step, whatever the controllerType.
		startButton.Update();
		selectButton.Update();
		
		inputButtonA.Update();
		inputButtonB.Update();
		
		inputAxis.SmoothDamp();
	}
	
	public virtual void Update () {
		SetSmoothDampTime();
		
		if ( controllerType == ControllerType.User ) {
			// The offsets are applied before they are smoothed, so the position uses the previous
			// frame's current offset.
			dPadViewportPositionScript.viewportPosition = defaultDPadViewportPosition + (Vector3)dPadOffset.current;
			buttonsViewportPositionScript.viewportPosition = defaultButtonsViewportPosition + (Vector3)buttonsOffset.current;
		
			dPadOffset.SmoothDamp();
			buttonsOffset.SmoothDamp();
			
			// Resetting to the default rotation before Rotate keeps the tilt from building up
			// across frames.
			dPadTransform.localRotation = defaultDPadRotation;
			buttonsTransform.localRotation = defaultButtonsRotation;
			
			// Example with thumbAngleAdjust 5: a d-pad at viewport x .25 gets Lerp(-5,5,.5) = 0,
			// and one at x 0 gets -5. A buttons group at x .75 gets (1-.75)*2 = .5, which also
			// gives 0.
			dPadAngle.target = Mathf.Lerp( -thumbAngleAdjust, thumbAngleAdjust, dPadViewportPositionScript.viewportPosition.x * 2 ) + dPadThumbAngleOffset;
			buttonsAngle.target = Mathf.Lerp( thumbAngleAdjust, -thumbAngleAdjust, ( 1 - buttonsViewportPositionScript.viewportPosition.x ) * 2 ) + buttonsThumbAngleOffset;
			
			dPadAngle.SmoothDamp();
			buttonsAngle.SmoothDamp();
			
			dPadTransform.Rotate( new Vector3(0, 0, dPadAngle.current), Space.World );
			buttonsTransform.Rotate( new Vector3(0, 0, buttonsAngle.current), Space.World );
			
			startAnimation.pressed = startButton.pressed;
			selectAnimation.pressed = selectButton.pressed;
			
			dPadAnimation.horizontalAxis.target = inputAxis.current.x;
			dPadAnimation.verticalAxis.target = inputAxis.current.y;
			
			buttonAAnimation.pressed = inputButtonA.pressed;
			buttonBAnimation.pressed = inputButtonB.pressed;
			
			// The size comes only from the default positions, so it changes only if those defaults
			// change.
			ControllerSize();
		}
	}
	
	/// <summary>
	/// When true, ProcessTouch stops after the TouchPoint checks.
	/// </summary>
	public bool noMobileInput = false;
	
	public string p1_ButtonA = "Player One A Button";
	public string p1_ButtonB = "Player One B Button";
	public string p1_Select = "Player One Select Button";
	public string p1_Start = "Player One Start Button";
	
	public virtual void ProcessTouch ( Vector2 touchPosition ) {
		
		Vector3
		touchPositionWorld = sceneCamera.ScreenToWorldPoint( new Vector3 (touchPosition.x, touchPosition.y, dPadViewportPositionScript.viewportPosition.z) );
		
		Vector2
		touchPositionViewport = sceneCamera.ScreenToViewportPoint( new Vector3 (touchPosition.x, touchPosition.y, 0 ) );
		
		// The first enabled point that matches takes the touch.
		for ( int i = 0; i < tPoints.Length; i++ ) {
			if ( tPoints[i].disable )
				continue;
			
			bool foundOne = false;
			
			if ( tPoints[i].useArea ) {
				if ( tPoints[i].TestAreaPos(touchPositionViewport) )
					foundOne = true;
			} else {
				Vector3
				pos = sceneCamera.WorldToViewportPoint( tPoints[i].transform.position );
				
				float
				dist = Vector3.Distance( pos, new Vector3( touchPositionViewport.x, touchPositionViewport.y, pos.z ) );
				
				// The z values are made equal, so only the viewport x and y distance counts
				// against TP_Radius.
				if ( dist < TP_Radius )
					foundOne = true;
			}
			
			if ( foundOne == true ) {
				tPoints[i].Use();
				
				for ( int ii = 0; ii < tPoints.Length; ii ++ ) {
					// Every point is disabled, the used one included, and controller input is
					// paused for the same time, so one touch cannot also work the pad.
					tPoints[ii].DisableFor(disableTPDuration);
				}

				disableUntil = Time.time + disableTPDuration;
				return;
			}
			
			
		}
		
		
		if ( noMobileInput )
			return;
		
		Vector3
		localTouch = startSelectTransform.InverseTransformPoint( touchPositionWorld );
		
		Vector2
		startSelectCenter = startSelectPositionScript.viewportPosition;
		
		// The radius is measured in viewport units around the start/select position. The side of
		// the object's local x axis that the touch falls on picks select (negative) or start.
		if ( ( Vector2.Distance( touchPositionViewport, startSelectCenter ) ) < startSelectAreaRadius ) {
			lastControllerTouchTime = Time.time;
			
			if ( localTouch.x < 0 ) {
				selectButton.pressed = true;
			}
			else {
				startButton.pressed = true;
			}
		}
		else {
			// The test uses screen pixels. With ignoreCenterWidth .15, the d-pad takes touches
			// left of 35% of the width, the buttons take touches right of 65%, and the middle 30%
			// does nothing.
			if ( touchPosition.x < ( Screen.width * ( .5f - ignoreCenterWidth ) ) ) {
			
				Vector2
				dPadCenter = dPadViewportPositionScript.viewportPosition,
				deltaDpad = ( touchPositionViewport - dPadCenter );
				
				// Touches too far from the d-pad, or inside its minTouchDelta dead zone, end the
				// method with no effect.
				if ( deltaDpad.magnitude > maxTouchDelta )
					return; 
				
				if ( deltaDpad.magnitude < minTouchDelta )
					return;
				
				// Once the touch leaves the box around the center, the pad follows it on that axis
				// so the touch ends up exactly at the box edge. Example: default x .15 and touch x
				// .25 give a delta of .1 > .04, so the offset becomes .25-.15-.04 = .06 and the
				// center moves to .21.
				if ( Mathf.Abs(deltaDpad.x) > maxTouchViewportDistance.x )
					dPadOffset.target.x = ((Vector2)touchPositionViewport).x - ((Vector2)defaultDPadViewportPosition).x - maxTouchViewportDistance.x * Mathf.Sign(deltaDpad.x);
				
				if ( Mathf.Abs(deltaDpad.y) > maxTouchViewportDistance.y )
					dPadOffset.target.y = ((Vector2)touchPositionViewport).y - ((Vector2)defaultDPadViewportPosition).y - maxTouchViewportDistance.y * Mathf.Sign(deltaDpad.y);
			
				// Caps the follow offset at ±maxOffset on each axis.
				if ( Mathf.Abs(dPadOffset.target.x) > maxOffset.x )
					dPadOffset.target.x = maxOffset.x * Mathf.Sign(dPadOffset.target.x);
				
				if ( Mathf.Abs(dPadOffset.target.y) > maxOffset.y )
					dPadOffset.target.y = maxOffset.y * Mathf.Sign(dPadOffset.target.y);
				
				localTouch = dPadTransform.InverseTransformPoint( touchPositionWorld );
				
				// Mathf.Sign returns 1 for 0, so x is always ±1. y is set only beyond
				// minDeltaTouchSpace.y, with its sign flipped, and then x is zeroed close to the
				// vertical line, so the corners give diagonals.
				inputAxis.target.x = Mathf.Sign(localTouch.x);
				
				if ( Mathf.Abs(localTouch.y) > minDeltaTouchSpace.y ) {
					inputAxis.target.y = Mathf.Sign(-localTouch.y);
					
					if ( Mathf.Abs(localTouch.x) < minDeltaTouchSpace.x )
						inputAxis.target.x = 0;
				}
				
				lastControllerTouchTime = Time.time;
			}
			
			if ( touchPosition.x > ( Screen.width * ( .5f + ignoreCenterWidth ) ) ) {
			
				Vector2
				buttonsCenter = buttonsViewportPositionScript.viewportPosition,
				deltaButton = ( touchPositionViewport - buttonsCenter );
				
				// Unlike the d-pad, the buttons have no minTouchDelta dead zone.
				if ( deltaButton.magnitude > maxTouchDelta )
					return; 
				
				if ( Mathf.Abs(deltaButton.x) > maxTouchViewportDistance.x )
					buttonsOffset.target.x = ((Vector2)touchPositionViewport).x - ((Vector2)defaultButtonsViewportPosition).x - maxTouchViewportDistance.x * Mathf.Sign(deltaButton.x);
				
				if ( Mathf.Abs(deltaButton.y) > maxTouchViewportDistance.y )
					buttonsOffset.target.y = ((Vector2)touchPositionViewport).y - ((Vector2)defaultButtonsViewportPosition).y - maxTouchViewportDistance.y * Mathf.Sign(deltaButton.y);
			
				if ( Mathf.Abs(buttonsOffset.target.x) > maxOffset.x )
					buttonsOffset.target.x = maxOffset.x * Mathf.Sign(buttonsOffset.target.x);
				
				if ( Mathf.Abs(buttonsOffset.target.y) > maxOffset.y )
					buttonsOffset.target.y = maxOffset.y * Mathf.Sign(buttonsOffset.target.y);
			
				localTouch = buttonsTransform.InverseTransformPoint( touchPositionWorld );
				
				// A takes local x above -doubleButtonWidth and B takes x below +doubleButtonWidth,
				// so a touch inside the middle .1-wide band presses both.
				if ( localTouch.x > -doubleButtonWidth ) {
					inputButtonA.pressed = true;
					lastControllerTouchTime = Time.time;
				} if ( localTouch.x < doubleButtonWidth ) {
					inputButtonB.pressed = true;
					lastControllerTouchTime = Time.time;
				}
			}
		}
	}
}
