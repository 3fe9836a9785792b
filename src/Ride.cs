/*
 * Lets a character mount and ride a flying creature tagged targetTag; this component sits on a
 * child of the rider, whose parent holds the Collider, Rigidbody and CharacterScriptMng.
 * LateUpdate refreshes the target list on getTimer, then drives the ToggleBoolean ride. On
 * mounting it picks the closest target, disables the rider's physics and movement scripts and
 * hands flight input to the mount's wingedFlight. Each riding frame it snaps the rider to the
 * mount, mirrors both by side, tilts the rider to the mount's angle and aims the rein IK, and on
 * dismount it restores everything and launches the rider off. When not riding, falling fast near a
 * target mounts automatically.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ride : MonoBehaviour {

	public GameObject[] targets;
	public GameObject closest;

	public Transform angleHandle;
	public string angleHandleName = "Angle Handle";
	
	public CharacterScriptMng rideMng;
	
	public string targetTag = "Ride";
	public Timer getTimer;

	public AnimationClip rideAnimation;

	public ToggleBoolean ride;
	public float blendSpeed = 8;
	public float lockDist = 0.5f;
	
	public Collider col;
	public Rigidbody rb;
	public CharacterScriptMng charMng;

	public FollowCharacter followChar;
	public float zoomOut = 8;
	
	public int side;
	public KeyCode testKey;

	public float angle;
	public float angleOffset;

	public float currentGriffinAngle;
	public float angleMultiplier = 1;
	
	public float rideAngleSpeed = 4;
	
	public PlayLoopAnimation rideAnim;

	public Transform reinPos;
	public float reinIKSeparation = 0.05f;
	
	public string reinName = "Rein";
	
	public IK2D ikLeft;
	public IK2D ikRight;
	
	public float seatDist = 1.5f;

	public string unMountAnimString = "Scream";
	public PlayStillAnimation unMountAnim;
	
	public bool mountLVLEND_Bounded;
	public Health endLevelMountHealth;
	public bool changeEndDelay = true;
	public float spiralDelay = 2.5f;
	public float backToIslandDelay = 3.8f;
	
	public float forceAIUntil;
	public ToggleBoolean forcingAI;
	public float mountFallSpeed = -2;

	public Vector3 jumpOutVel = new Vector3(0,6,0);
	public ToggleBoolean goingRight;
	public float changeSideDelay = 5;
	
	public bool dontRide;
	
	public float unMountDirSpeed = 6;
	public float unMountRideDownVel = 2;

	/// <summary>
	/// Re-enables the mount's AI for duration seconds during a ride; the riding branch turns it off
	/// again once that time passes.
	/// </summary>
	public virtual void ForceAIDuration (float duration){
		forceAIUntil = Time.time + duration;
	}

	public virtual void GetTargets (){
		targets = GameObject.FindGameObjectsWithTag(targetTag);
	}
	
	public virtual void StartOutRiding (){
		ride.current = true;
	}
	
	/// <summary>
	/// A zero interval for getTimer falls back to 5; col, rb and charMng must exist on the parent,
	/// because the ride logic uses them unguarded.
	/// </summary>
	public virtual void Start (){
		if (getTimer.every == 0) getTimer.every = 5;

		col = transform.parent.GetComponent<Collider>();
		rb = transform.parent.GetComponent<Rigidbody>();
		charMng = transform.parent.GetComponent<CharacterScriptMng>();

		followChar = (FollowCharacter) FindObjectOfType(typeof(FollowCharacter));

		rideAnim = GetComponent<PlayLoopAnimation>();
	}

	public virtual void LateUpdate (){
		// dontRide clears the request each frame, and the seat check further down also respects
		// it.
		if (dontRide) ride.current = false;

		getTimer.Update();
		if (getTimer.current) GetTargets();

		if (Input.GetKeyDown(testKey)) ride.current = !ride.current;
		
		ride.Update();

		// Mounting runs once, on the frame ride turns true. If no target is found, closest is null
		// and the riding branch below clears ride and calls FakeDestroy on the rider.
		if (ride.toggledTrue){
			closest = FindUtility.GetClosest(transform.position, targets);
			if (closest != null){
				rideMng = closest.transform.root.GetComponentInChildren<CharacterScriptMng>();
				
				col.enabled = false;
				rb.isKinematic = true;
				
				if (rideMng.wingedFlightAI != null){
					rideMng.wingedFlightAI.enabled = false;
					// The mount's facing comes from the sign of its root X scale: positive gives
					// side 1 and negative gives -1.
					rideMng.wingedFlight.side = (int) Mathf.Sign(closest.transform.root.localScale.x);

					//mounting a bounded griffin
					if (rideMng.health.boundHealth){
						// Keeping the bound mount's Health lets the not-riding branch end the
						// level once that Health is gone or at zero.
						mountLVLEND_Bounded = true;
						endLevelMountHealth = rideMng.health;
					}
				}
				
				SetScripts(false);
				
				side = (int) Mathf.Sign(closest.transform.root.localScale.x);
				
				angleHandle = closest.transform.Find(angleHandleName);
				
				reinPos = closest.transform.Find(reinName);
				
				rideAnim.animationPlay.current = true;
				
				if (ikLeft != null && ikRight != null && reinPos != null){
					ikLeft.updateIK.current = true;
					ikRight.updateIK.current = true;
				}

				charMng.frameGroups.SetFrame("Right Leg","Side");

				Transform unMountTransform = closest.transform.root.Find(unMountAnimString);
				if (unMountTransform != null) unMountAnim = unMountTransform.GetComponent<PlayStillAnimation>();
				if (unMountAnim != null) unMountAnim.playDelayed.current = false;
				
				charMng.health.riding = true;
			}
		}
		// On dismount, physics and scripts come back and the mount's flap times and curve list are
		// reset. Its AI is re-enabled with disableUntil a second ahead, and its velocity is
		// swapped for a slow downward drift.
		if (ride.toggledFalse){
			col.enabled = true;
			rb.isKinematic = false;
			
			Vector3 storeVel = Vector3.zero;
			if (rideMng != null && rideMng.wingedFlightAI != null){
				rideMng.wingedFlight.lastFlapLeftTime = 0;
				rideMng.wingedFlight.lastFlapRightTime = 0;
				rideMng.wingedFlightAI.enabled = true;
				((IList)rideMng.wingedFlight.fCurveArray).Clear();
				rideMng.wingedFlight.disableUntil = Time.time + 1;

				storeVel = rideMng.rb.velocity;
				rideMng.rb.velocity = Vector3.down * unMountRideDownVel;
			}
			
			SetScripts(true);
			
			// The rider leaves with jumpOutVel plus the mount's stored velocity, minus input X
			// times unMountDirSpeed; for example, jumpOutVel (0,6,0), mount velocity (3,0,0) and
			// input X 1 give (-3,6,0) with the default speed 6.
			charMng.rb.velocity = jumpOutVel + storeVel;
			Vector3 newVel = charMng.rb.velocity;
			newVel.x = charMng.rb.velocity.x - charMng.input.inputAxis.current.x * unMountDirSpeed;
			charMng.rb.velocity = newVel;
			
			charMng.groundAngle.angleOffset = 0;
			
			rideAnim.animationPlay.current = false;
			
			if (ikLeft != null && ikRight != null && reinPos != null){
				ikLeft.updateIK.current = false;
				ikRight.updateIK.current = false;
			}
			
			charMng.jumpSwim.ApplyJump();

			if (unMountAnim != null) unMountAnim.playDelayed.current = true;
			charMng.health.riding = false;
		}
		
		if (ride.current){
			if (closest != null){
				// forcingAI enables the mount's AI every frame while the window lasts, and its
				// toggledFalse edge disables it once when the window ends.
				if (Time.time < forceAIUntil){
					forcingAI.current = true;
					rideMng.wingedFlightAI.enabled = true;
				} else forcingAI.current = false;
				forcingAI.Update();
				if (forcingAI.toggledFalse) rideMng.wingedFlightAI.enabled = false;
				
				if (followChar != null) followChar.SetAddZoom(zoomOut, 0);
				
				rideMng.wingedFlight.SetSide(side);
				
				// Both the mount and the rider get their absolute X scale times side, so they face
				// the same way.
				float setX = Mathf.Abs(closest.transform.root.localScale.x) *side;
				Vector3 tempS = closest.transform.root.localScale;
				tempS.x = setX;
				closest.transform.root.localScale = tempS;
				
				// Within lockDist the rider snaps onto the mount; beyond it, the parent eases
				// toward the mount at a rate of blendSpeed per second.
				if (Vector3.Distance(transform.position, closest.transform.position) < lockDist) transform.parent.position = closest.transform.position;
				else transform.parent.position = Vector3.Lerp(transform.parent.position, closest.transform.position, Time.deltaTime * blendSpeed);
				
				charMng.sideMovement.currentSide = side;
				float setScaleX = Mathf.Abs(transform.parent.localScale.x) *side;
				Vector3 tempS2 = transform.parent.localScale;
				tempS2.x = setScaleX;
				transform.parent.localScale = tempS2;
				
				// Input maps to flaps relative to facing: at side 1, pushing X below -0.5 flaps
				// left, and at side -1 the mapping is mirrored. Pushing Y above 0.5 flaps both.
				if (charMng.sideMovement.currentSide == 1){
					rideMng.wingedFlight.flapLeft = charMng.input.inputAxis.current.x < -0.5f;
					rideMng.wingedFlight.flapRight = charMng.input.inputAxis.current.x > 0.5f;
				}
				else {
					rideMng.wingedFlight.flapLeft = charMng.input.inputAxis.current.x > 0.5f;
					rideMng.wingedFlight.flapRight = charMng.input.inputAxis.current.x < -0.5f;
				}
				if (charMng.input.inputAxis.current.y > 0.5f){
					rideMng.wingedFlight.flapLeft = true;
					rideMng.wingedFlight.flapRight = true;
				}
				
				if (rideMng.rb.velocity.x < 0) goingRight.current = true;
				else goingRight.current = false;
				goingRight.Update();
				
				charMng.isGrounded.isGrounded = false;
				
				// The mount's tilt is the angle in degrees from its centre to angleHandle. For
				// side -1, 180 is subtracted, so a handle straight left of a side -1 mount gives
				// 0, like a handle straight right of a side 1 mount; DeltaAngle then wraps the
				// value into -180..180.
				currentGriffinAngle = (Mathf.Atan2 (angleHandle.position.y - closest.transform.position.y, angleHandle.position.x - closest.transform.position.x)) * Mathf.Rad2Deg;
				if (side == -1) currentGriffinAngle -= 180;
				
				angle = Mathf.DeltaAngle (0, currentGriffinAngle + (angleOffset *side));
				
				// The X and Y Euler angles are zeroed one at a time so that only Z tilt remains,
				// then Z is eased toward angle times angleMultiplier.
				Vector3 parentAngles = transform.parent.eulerAngles;
				parentAngles.x = 0;
				transform.parent.eulerAngles = parentAngles;
				parentAngles = transform.parent.eulerAngles;
				parentAngles.y = 0;
				transform.parent.eulerAngles = parentAngles;
				
				float blend = Mathf.LerpAngle (transform.parent.eulerAngles.z, angle * angleMultiplier, Time.deltaTime * rideAngleSpeed);
				
				parentAngles = transform.parent.eulerAngles;
				parentAngles.z = blend;
				transform.parent.eulerAngles = parentAngles;
				
				if (ikLeft != null && ikRight != null && reinPos != null){
					// The two hand targets sit reinIKSeparation either side of the rein along its
					// right axis.
					ikLeft.targetPos = reinPos.position + reinPos.right * reinIKSeparation;
					ikRight.targetPos = reinPos.position - reinPos.right * reinIKSeparation;
				}
				
				if (charMng.input.inputButtonB.pressed) ride.current = false;

				charMng.health.mountHealth = rideMng.health.health;
				// The mount's health is mirrored to the rider, and the mount's death ends the ride
				// and calls FakeDestroy on the rider.
				if (rideMng.health.health <= 0){
					ride.current = false;
					charMng.health.FakeDestroy();
				}
			}
			else {
				ride.current = false;
				charMng.health.FakeDestroy();
			}
		}
		else {
			//end the level if the bounded griffin dies
			if (mountLVLEND_Bounded){
				// A bound mount whose Health is destroyed or at zero or below ends the level, and
				// changeEndDelay replaces the death delays first.
				if (endLevelMountHealth == null || endLevelMountHealth.health <= 0){
					if (changeEndDelay){
						charMng.death.backToIslandDelay = backToIslandDelay;
						charMng.death.optionsDelayAfterDeath = spiralDelay;
					}
					charMng.death.endLevel.current = true;
				}
			}
			// Auto-mount: any target within seatDist while the rider falls faster than
			// mountFallSpeed (-2 by default) sets ride, so mounting happens on the next
			// LateUpdate.
			for (int i = 0; i < targets.Length; i++){
				if (targets[i] == null) continue;
				float dist = Vector3.Distance(targets[i].transform.position, transform.position);
				if (dist < seatDist)
					if (charMng.rb.velocity.y < mountFallSpeed){
						if (!dontRide)
							ride.current = true;
					}
			}
		}
	}

	public virtual void SetSide (int newSide){
		side = newSide;
		rideMng.wingedFlight.SetSide(side);
	}
	
	/// <summary>
	/// Turns the rider's movement, animation, attack and effect components on or off as a group;
	/// mounting disables them and dismounting re-enables them.
	/// </summary>
	public virtual void SetScripts (bool setEnabled){
		charMng.idleAnimation.enabled = setEnabled;
		charMng.sideMovement.enabled = setEnabled;
		charMng.sideMovementAnimation.enabled = setEnabled;
		charMng.jumpSwim.enabled = setEnabled;
		charMng.jumpSwimAnimation.enabled = setEnabled;
		charMng.lookUp.enabled = setEnabled;
		charMng.crouch.enabled = setEnabled;
		charMng.meleeAttack.enabled = setEnabled;
		charMng.feetParticle.enabled = setEnabled;
		charMng.bounceSound.enabled = setEnabled;
	}
}
