/*
 * Moves the camera rig after the tagged character. X follows the target plus a side offset and can
 * blend to a locked X. Y chases a height target with Lerp outside a dead band, and with the
 * rigidbody's vertical speed in FixedUpdate. Z is a smoothed distance that grows with speed and
 * extra zoom. Other scripts drive it through SetPos, SetAddZoom and the lockX, lockXPos,
 * heightTarget and zDistance fields. Each Update ends by clamping X to minX..maxX unless the
 * target lies inside one of disableLimitsBounds.
 */
using UnityEngine;

[System.Serializable]
public class FollowCharacter : MonoBehaviour {

	public Transform character;
	public Vector3 targetPos;
	public string playerTag = "Player";
	public Rigidbody characterRigidbody;
	public SideMovement sideMovementScript;
	
	public FloatLerp smoothSideOffset;
	public float sideOffset = 0.5f;
	public float sideOffsetSpeed = 1.0f;
	public float characterXPos;
	
	public bool lockX;
	public FloatLerp lockXTransition;
	public float lockXTransitionSpeed = 2.0f;
	public float lockXPos;
	public float targetXPos;
	
	public float heightSpeed = 2.0f;
	public float deltaHeight;
	public float deltaHeightSpeed = 0.5f;
	public float heightTarget;
	public float lockVelocityFollowUntil;
	public float verticalCameraVelocity;
	public float maxHeightOffset = 0.5f; 
	public float minHeightOffset;
	
	public float zDistance = 12.0f;
	
	public AnimationCurve zDistanceSpeedCurve;
	public float zDistanceTime = 0.5f;
	public FloatSmoothDamp smoothZDistance;
	public float cameraLocationZoom;

	public FloatLerp addZoom;
	public bool changedZoom;
	public int addZoomPriority = 0;
	
	public float minX;
	public float maxX;

	public Bounds[] disableLimitsBounds;
	
	public bool setTargetPos;
	public Vector3 newTargetPos;
	
	/// <summary>
	/// The position is used by the next Update only, replacing the character position for that one
	/// frame, so a caller must repeat it on every frame to hold the camera.
	/// </summary>
	public virtual void  SetPos ( Vector3 tpos ){
		setTargetPos = true;
		newTargetPos = tpos;
	}
	
	/// <summary>
	/// Within a frame, the request with the highest priority wins, and a later call with equal
	/// priority replaces an earlier one.
	/// </summary>
	public virtual void  SetAddZoom ( float newZoom ,   int priority  ){
		if(priority >= addZoomPriority){
			addZoom.target = newZoom;
			addZoomPriority = priority;
			changedZoom = true;
		}
	}

	public virtual void  GetPlayer (){
		GameObject newCharacter;
		newCharacter= GameObject.FindGameObjectWithTag(playerTag);

		if(newCharacter != null){
			character = newCharacter.transform;
			characterRigidbody = newCharacter.GetComponent<Rigidbody>();
			sideMovementScript = newCharacter.GetComponentInChildren<SideMovement>();
		}
	}

	public virtual void  Start (){
		// A speed of zero is treated as unset and replaced by 8.
		if(addZoom.speed == 0)
			addZoom.speed = 8.0f;
		
		GetPlayer();
		CameraClampXVals cKXVals = FindObjectOfType(typeof(CameraClampXVals)) as CameraClampXVals;
		if(cKXVals != null){
			minX = cKXVals.minX;
			maxX = cKXVals.maxX;
		}
		smoothZDistance.current = zDistance;
		smoothZDistance.target = zDistance;

		targetPos = transform.position;
		
	}

	public virtual void  Update (){
		
		if(character == null)
			GetPlayer();
		
		if(setTargetPos){
			setTargetPos = false;
			targetPos = newTargetPos;
		}
		else if(character != null)
			targetPos = character.position;
		
		int sideMovementValue = 0;
		
		if(sideMovementScript != null)
			sideMovementValue = sideMovementScript.currentSide;
			
		smoothSideOffset.speed = sideOffsetSpeed;
		// The camera shifts opposite to the side value; for example, side 1 with sideOffset 0.5
		// targets -0.5.
		smoothSideOffset.target = - sideMovementValue * sideOffset;
		smoothSideOffset.Lerp();
		
		lockXTransition.speed = lockXTransitionSpeed;
		
		if(lockX)
			lockXTransition.target = 1;
		else
			lockXTransition.target = 0;
		lockXTransition.Lerp();
		
		float cPosX = 0;
		if(character != null)	
			cPosX = targetPos.x + smoothSideOffset.current;
			
		// lockXTransition runs from 0 to 1, so X blends from the followed position to lockXPos as
		// the lock fades in, and back again when it is released.
		targetXPos = Mathf.Lerp(cPosX, lockXPos, lockXTransition.current);
		
		Vector3 xPos = transform.position;
		xPos.x = targetXPos;
		transform.position = xPos;
		
		// This uses heightTarget as left by the previous Update and by any script that raised it
		// since; the new target is stored further down.
		deltaHeight = heightTarget - transform.position.y;
		
		// Above the band, only upward stored velocity is kept, and y is lerped toward heightTarget
		// + maxHeightOffset.
		if(deltaHeight > maxHeightOffset){
			verticalCameraVelocity = Mathf.Max(verticalCameraVelocity, 0);
			float newHeight = Mathf.Lerp(transform.position.y, heightTarget + maxHeightOffset, Time.deltaTime * heightSpeed);
			
			Vector3 newPos = transform.position;
			newPos.y = newHeight;
			transform.position = newPos;
		}
		if(deltaHeight < minHeightOffset){
			verticalCameraVelocity = Mathf.Min(verticalCameraVelocity, 0);
			float newHeight = Mathf.Lerp(transform.position.y, heightTarget - minHeightOffset, Time.deltaTime * heightSpeed);
			
			Vector3 newPos = transform.position;
			newPos.y = newHeight;
			transform.position = newPos;		
		}

		// Inside the dead band the stored vertical velocity is zeroed.
		if(deltaHeight > minHeightOffset && deltaHeight < maxHeightOffset)
			verticalCameraVelocity = 0;

		
		heightTarget = targetPos.y;
		
		// Zoom requests last one frame: without a SetAddZoom call since the last Update, the extra
		// zoom fades back to zero and the priority resets.
		if(!changedZoom)
			addZoom.target = 0;
		changedZoom = false;
		addZoomPriority = 0;
		
		addZoom.Lerp();
		
		smoothZDistance.time = zDistanceTime;
		
		if(characterRigidbody != null){
			// The target distance is the base distance plus the speed curve at the rigidbody's
			// speed, plus extra zoom and location zoom. Without a rigidbody the target keeps its
			// previous value.
			smoothZDistance.target = zDistance + zDistanceSpeedCurve.Evaluate(characterRigidbody.velocity.magnitude) + addZoom.current;
			smoothZDistance.target = smoothZDistance.target + cameraLocationZoom;
		}
		
		smoothZDistance.SmoothDamp();
		
		Vector3 zPos = transform.position;
		zPos.z = smoothZDistance.current;
		transform.position = zPos;
		
		bool disableLimits = false;
		
		// Any bounds containing the target point turn off the X clamp for this frame.
		for(int i = 0; i < disableLimitsBounds.Length; i++){
			if(disableLimitsBounds[i].Contains(targetPos)){
				disableLimits = true;
				break;
			}
		}
		
		if(!disableLimits){
			
			if(transform.position.x < minX){
				Vector3 clampPos = transform.position;
				clampPos.x = minX;
				transform.position = clampPos;
			}
			if(transform.position.x > maxX){
				Vector3 clampPos = transform.position;
				clampPos.x = maxX;
				transform.position = clampPos;
			}
		}
	}

	public virtual void  FixedUpdate (){
		
		// The velocity-based follow is suspended until lockVelocityFollowUntil has passed.
		if(Time.time > lockVelocityFollowUntil && characterRigidbody != null){
			
			verticalCameraVelocity = characterRigidbody.velocity.y;
			
			// The step scales with the distance to the height target, so the camera tracks
			// vertical speed harder the further it lags. For example, velocity -10, deltaHeight 2,
			// deltaHeightSpeed 0.5 and 0.02 s move it by -0.2.
			float newHeight = transform.position.y + verticalCameraVelocity * Time.deltaTime * Mathf.Abs(deltaHeight) * deltaHeightSpeed;
			Vector3 newPos = transform.position;
			newPos.y = newHeight;
			transform.position = newPos;
		}
	
	}
	
	public virtual void  OnDrawGizmosSelected (){}

}
