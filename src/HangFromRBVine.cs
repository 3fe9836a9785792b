/*
 * Lets a character grab, swing on and drop from vines made of rigidbodies found by tag. GetVines
 * caches each vine's rigidbodies top to bottom, with normalized positions along the vine.
 * FixedUpdate picks the nearest segment and, while hanging, turns off the character's own
 * movement, ground and friction components, slides the grip down the vine, pushes the vine with
 * input and steers the character's velocity toward the grip. On release it restores those
 * components and queues the vine's layer reset; LateUpdate applies the hanging pose.
 */
using UnityEngine;

[System.Serializable]
public class Vine {

public Transform root;
public Rigidbody[] vineRBs;
public float[] vinePos;

}

[System.Serializable]
public class RestoreVineLayer {

public RestoreVineLayer(int setID, float setTime){
	vineID = setID;
	atTime = setTime;
}

public int vineID;
public float atTime;

}

[System.Serializable]
public class HangFromRBVine : MonoBehaviour
{

[Header("--------Autoget Components-----------")]
public Transform character;
public ControllerInput controller;
public SideMovement sideMovement;
public JumpSwim jumpSwim;
public Crouch crouch;
public LookUp lookUp;
public StopFrictionDrag stopFrictionDrag;
public ForceFriction forceFriction;
public p isGrounded;
public Rigidbody rb;
public MaxRigidbodyDeltaPos maxDeltaPos;
public SpineBalance spineBalance;
public MeleeAttack meleeAttack;
[Header("--------------Input------------------")]
public bool characterIsParent;
public Rigidbody targetRB;
public float targetRBDist;
public float pickVineDist;
public float posIterpolation;
public Vector3 hangOffset;
public Vector3 charCenterOffset;
public float vineForceMultiplier;
public float gravity;
public Vector3 jumpForce;
public int defaultVineLayer;
public int dontCollideLayer;
public float slideDownSpeed = 0.5f;
public float disableAfterDrop = 0.25f;
public float restoreDelay = 1.0f;
public float maxVel = 15.0f;
[Space(30)]
public Transform rotationBone;
public float angleOffset;
public Vector3 rotBoneAngleZero;
public float inertiaMultiplier;
public float loseInertiaDist = 1.0f;
public float loseInertiaMultiplier = 2.0f;
public float maxInertia = 40.0f;
public int ignoreUpperVines;
public MaintainAngle maintainAngle;
[Space(30)]
public Transform[] legs;
public float legsInertiaMultiplier;
[Space(30)]
public IK2D[] IKArms;
public bool useAllIK;
[Space(30)]
public bool debug = true;
[Header("--------------Values-----------------")]
public Timer getVineTimer;
public Vine[] vines;
public string vineTag = "Vine";
public Transform closestVineRoot;
public float closestVineRootDist;
public float characterVinePos;
public int closestVineID;
public int closestVineRBID;
public Vector3 vinePosWorld;
public Transform thisVine;
public Transform prevVine;
public float vinePosWorldLerp;
[Space(30)]
public ToggleBoolean hanging;
public int playerSide;
[Space(30)]
public Vector3 prevPos;
public Vector3 velocity;
public Vector3 acceleration;
public Vector3 prevVelocity;
[Space(30)]
public Vector3 vineForce;
public FloatSmoothDamp inertia;
public FloatSpring legsAngle;
public float disableUntil;
[Space(30)]
public UnityScript.Lang.Array restoreVineLayer;
public UnityScript.Lang.Array removeAtID;

/// <summary>
/// Every lookup except character searches under transform.parent, so this component needs a parent;
/// IKArms keeps its inspector list unless useAllIK is set.
/// </summary>
public virtual void Start (){
	if(characterIsParent) character = transform.parent;
	isGrounded = transform.parent.GetComponentInChildren<p>();
	controller = transform.parent.GetComponentInChildren<ControllerInput>();
	sideMovement = transform.parent.GetComponentInChildren<SideMovement>();
	jumpSwim = transform.parent.GetComponentInChildren<JumpSwim>();
	crouch = transform.parent.GetComponentInChildren<Crouch>();
	lookUp = transform.parent.GetComponentInChildren<LookUp>();
	stopFrictionDrag = transform.parent.GetComponentInChildren<StopFrictionDrag>();
	forceFriction = transform.parent.GetComponentInChildren<ForceFriction>();
	rb = transform.parent.GetComponentInChildren<Rigidbody>();
	maxDeltaPos = transform.parent.GetComponentInChildren<MaxRigidbodyDeltaPos>();
	spineBalance = transform.parent.GetComponentInChildren<SpineBalance>();
	meleeAttack = transform.parent.GetComponentInChildren<MeleeAttack>();
	maintainAngle = transform.parent.GetComponentInChildren<MaintainAngle>();

	if(useAllIK)
		IKArms = transform.parent.GetComponentsInChildren<IK2D>();

	GetVines();
	if(getVineTimer.every == 0) getVineTimer.every = 3.0f;
	restoreVineLayer = new UnityScript.Lang.Array();
}

/// <summary>
/// Rebuilds vines from scratch, so closestVineID and queued vine indices refer to positions in the
/// newest array.
/// </summary>
public virtual void GetVines(){
	var findVines = GameObject.FindGameObjectsWithTag(vineTag);

	vines = new Vine[findVines.Length];

	for(var i = 0; i < findVines.Length; i++){
		vines[i] = new Vine();

		vines[i].root = findVines[i].transform;
		vines[i].vineRBs = vines[i].root.GetComponentsInChildren<Rigidbody>() as Rigidbody[];

		SortRBByHeight(vines[i].vineRBs);

		// Example: top segment at y 10 and bottom at y 6 give a height of 4, so a segment at y 8
		// gets vinePos 0.5; the top gets 0 and the bottom 1.
		var vineHeight = vines[i].vineRBs[0].transform.position.y - vines[i].vineRBs[vines[i].vineRBs.Length-1].transform.position.y;

		vines[i].vinePos = new float[vines[i].vineRBs.Length];
		for(var j = 0; j < vines[i].vineRBs.Length; j++){
			vines[i].vinePos[j] = vines[i].vineRBs[0].position.y - vines[i].vineRBs[j].position.y;
			vines[i].vinePos[j] = vines[i].vinePos[j] / vineHeight;
		}
	}
}

/// <summary>
/// Sorts in place, highest y first: it finds the first adjacent pair out of order, swaps it and
/// restarts the scan by recursing, stopping once a scan finds no such pair.
/// </summary>
public virtual void SortRBByHeight(Rigidbody[] rbs){
	for(var i = 0; i < rbs.Length-1; i++){
		if(rbs[i].transform.position.y < rbs[i + 1].transform.position.y){
			var swapRB = rbs[i];
			rbs[i] = rbs[i + 1];
			rbs[i + 1] = swapRB;
			SortRBByHeight(rbs);

			break;
		}
	}
}

public virtual void FixedUpdate (){
	// Velocity and acceleration are finite differences of this transform's position between
	// physics steps; acceleration.x feeds the swing inertia.
	velocity = (transform.position - prevPos) / Time.deltaTime;
	prevPos = transform.position;
	
	acceleration = (velocity - prevVelocity) / Time.deltaTime;
	prevVelocity = velocity;

	getVineTimer.Update();
	if(getVineTimer.current) GetVines();

	// Walks backwards so RemoveAt does not shift entries still to be visited; entries with an
	// out-of-range vine index stay queued.
	for(var i = restoreVineLayer.length-1; i >= 0; i--){
		if(restoreVineLayer[i]==null){
			continue;
		}
		var currRestoreInfo = ((RestoreVineLayer) restoreVineLayer[i]);
		
		if (Time.time > currRestoreInfo.atTime) {
			if (vines == null) {
				continue;
			}
			
			if (currRestoreInfo.vineID >= vines.Length) {
				continue;
			}
			
			if (vines[currRestoreInfo.vineID] == null) {
				continue;
			}
			
			for (var j = 0; j < vines[currRestoreInfo.vineID].vineRBs.Length; j++) {
				if (vines[currRestoreInfo.vineID].vineRBs[j] == null) {
					continue;
				}

				vines[currRestoreInfo.vineID].vineRBs[j].gameObject.layer = defaultVineLayer;
			}

			restoreVineLayer.RemoveAt(i);
		}
	}

	// For disableAfterDrop seconds after a drop everything below is skipped, so the character
	// cannot re-grab at once.
	if(Time.time < disableUntil)
		return;

	if(targetRB == null)
		hanging.current = false;

	hanging.Update();

	// When hanging reports toggledTrue, this script takes over the body: gravity off, drag 10, the
	// friction, ground and balance components off, and the grabbed vine moved to dontCollideLayer.
	if(hanging.toggledTrue){
		rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		rb.useGravity = false;
		rb.drag = 10.0f;
		stopFrictionDrag.enabled = false;
		forceFriction.enabled = false;
		maxDeltaPos.disable = true;
		maxDeltaPos.previousPosition = this.transform.position;
		spineBalance.enabled = false;

		isGrounded.enabled = false;
		isGrounded.isGrounded = false;

		playerSide = sideMovement.currentSide;

		for(var i = 0; i < IKArms.Length; i++)
			IKArms[i].updateIK.current = true;

		for(var i = 0; i < vines[closestVineID].vineRBs.Length; i++)
			vines[closestVineID].vineRBs[i].gameObject.layer = dontCollideLayer;

		characterVinePos = vines[closestVineID].vinePos[closestVineRBID];
		SetVinePosLerp();

		inertia.current = acceleration.x * inertiaMultiplier;
		inertia.target = inertia.current;
	}

	// On release the components come back on, the rotation bone's x scale is made positive,
	// updates pause until disableUntil, and the vine is queued to return to defaultVineLayer after
	// restoreDelay.
	if(hanging.toggledFalse){
		maxDeltaPos.disable = false;
		maxDeltaPos.disableUntil = Time.time + 5.0f;
		rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		rb.useGravity = true;
		stopFrictionDrag.enabled = true;
		forceFriction.enabled = true;
		maxDeltaPos.previousPosition = this.transform.position;
		maxDeltaPos.enabled = true;
		spineBalance.enabled = true;

		isGrounded.enabled = true;
		sideMovement.currentSide = playerSide;

		var rotationScaleSign = Mathf.Abs(rotationBone.localScale.x);
		var localScale = rotationBone.localScale;
		localScale.x = rotationScaleSign;
		rotationBone.localScale = localScale;

		disableUntil = Time.time + disableAfterDrop;

		for(var i = 0; i < IKArms.Length; i++)
			IKArms[i].updateIK.current = false;

		var restoreVineID = new RestoreVineLayer(closestVineID, Time.time + restoreDelay);
		restoreVineLayer.Push(restoreVineID);

		if(meleeAttack != null)
			meleeAttack.airKick = false;
	}
	
	inertia.SmoothDamp();
	
	// These disable times are pushed 0.2 seconds ahead every step, so movement, crouch and look-up
	// stay off until 0.2 seconds after the last hanging step.
	if(hanging.current){
		sideMovement.disableMovementUntil = Time.time + 0.2f;
		crouch.disableUntil = Time.time + 0.2f;
		lookUp.disableUntil = Time.time + 0.2f;

		// Button A, button B or pushing down past -0.5 releases the vine; B also adds a jump whose
		// x opposes the horizontal input.
		if(controller.inputButtonA.down || controller.inputButtonB.down || (controller.inputAxis.current.y < -0.5f)){
			hanging.current = false;
		}

		if(controller.inputButtonB.down){
			var jump = new Vector3(-jumpForce.x * controller.inputAxis.current.x, jumpForce.y, 0.0f);
			rb.AddForce(jump);
		}

		// The grip slides toward the bottom (vinePos 1) at slideDownSpeed per second; past the
		// last entry SetVinePosLerp finds no segment and the previous one stays.
		characterVinePos += Time.deltaTime * slideDownSpeed;
		characterVinePos = Mathf.Max(characterVinePos, 0.0f);
		SetVinePosLerp();

		var hangVineID = closestVineID;
		// The nearest segment is re-picked every step, so the grip can pass to another vine; the
		// vine left behind is queued for its layer reset.
		GetClosestVineRB();
		if(closestVineID != hangVineID)
			restoreVineLayer.Push(new RestoreVineLayer(hangVineID, Time.time + restoreDelay));

		if(prevVine == null || thisVine == null) SetVinePosLerp();

		vinePosWorld = Vector3.Lerp(prevVine.position, thisVine.position, vinePosWorldLerp);
		if(debug)
			DebugUtility.DrawPoint(vinePosWorld, 0.5f, Color.yellow);

		inertia.target = acceleration.x * inertiaMultiplier;
		legsAngle.Spring();
		legsAngle.target = inertia.current * -Mathf.Sign(rotationBone.localScale.x) * legsInertiaMultiplier;

		vineForce.x = -controller.inputAxis.current.x * vineForceMultiplier;

		// Example: a horizontal gap of 2 to the segment's parent gives distDamp 3, dividing the
		// input force by 3.
		var distDamp = Mathf.Abs(transform.position.x - targetRB.transform.parent.position.x) + 1;
		vineForce.x = vineForce.x / distDamp;

		// If the character is within loseInertiaDist of, or past, the vine's parent on the side
		// the force pushes toward, the force is divided again by distDamp × loseInertiaMultiplier.
		if((transform.parent.position.x < targetRB.transform.parent.position.x + loseInertiaDist) && (vineForce.x < 0))
			vineForce.x = vineForce.x / (distDamp * loseInertiaMultiplier);

		if((transform.parent.position.x > targetRB.transform.parent.position.x - loseInertiaDist) && (vineForce.x > 0))
			vineForce.x = vineForce.x / (distDamp * loseInertiaMultiplier);

		vineForce.y = gravity;

		for(var i = 0; i < IKArms.Length; i++){
			IKArms[i].target = null;
			IKArms[i].targetPos = vinePosWorld;
		}

		for(var i = 0; i < vines[closestVineID].vineRBs.Length; i++)
			vines[closestVineID].vineRBs[i].gameObject.layer = dontCollideLayer;

		// Inertia is clamped to ±maxInertia, then both legsAngle values are overwritten from the
		// clamped inertia.
		inertia.current = Mathf.Clamp(inertia.current, -maxInertia, maxInertia);
		inertia.target = Mathf.Clamp(inertia.target, -maxInertia, maxInertia);

		legsAngle.current = Mathf.Clamp(inertia.current, -maxInertia, maxInertia);
		legsAngle.target = Mathf.Clamp(inertia.target, -maxInertia, maxInertia);

		maxDeltaPos.previousPosition = this.transform.position;

	} else {
		if(Time.time > disableUntil){
			
			GetClosestVineRB();
			
			if(targetRB != null){
				if(Vector3.Distance(transform.position - hangOffset, targetRB.transform.position) < pickVineDist){
					hanging.current = true;

					if(meleeAttack != null)
						meleeAttack.disableFireballUntil = Time.time + 0.5f;
				}
			}
		}
	}

	// The segment receives vineForce and the character's velocity points at the grip plus
	// hangOffset; e.g. a gap of 0.5 with posIterpolation 10 gives 5 units per second, capped at
	// maxVel.
	if(Time.time >= disableUntil){
		if(targetRB == null)
			hanging.current = false;
		else {
			if(hanging.current){
				targetRB.AddForce(vineForce);
				rb.velocity = ((vinePosWorld + hangOffset) - transform.position) * posIterpolation;
				if(rb.velocity.magnitude > maxVel)
					rb.velocity = rb.velocity.normalized * maxVel;
			}
		}
	}
}

/// <summary>
/// Applies the hanging pose after Update: MaintainAngle follows inertia, the parent's x scale is
/// made positive, each leg rotates by legsAngle.current about itself, and the rotation bone's x
/// scale becomes playerSide.
/// </summary>
public virtual void LateUpdate (){
	if(Time.time >= disableUntil){

		if(targetRB == null)
			hanging.current = false;
		else{
			if(hanging.current){
				maintainAngle.defaultAngle = inertia.current;
				
				var characterScaleX = Mathf.Abs(transform.parent.localScale.x);
				var newScale = transform.parent.localScale;
				newScale.x = characterScaleX;
				transform.parent.localScale = newScale;

				for(var i = 0; i < legs.Length; i++)
					legs[i].RotateAround(legs[i].position, Vector3.forward, legsAngle.current);

				// Horizontal input past 0.5 sets playerSide to the bone's scale size with the
				// input's sign, e.g. -1 for scale 1 and input -0.8.
				if(Mathf.Abs(controller.inputAxis.current.x) > 0.5f)
					playerSide = (int) (Mathf.Abs(rotationBone.localScale.x) * Mathf.Sign(controller.inputAxis.current.x));

				var newRotationScale = playerSide;
				var currScale = rotationBone.localScale;
				currScale.x = newRotationScale;
				rotationBone.localScale = currScale;
			}
		}
	}
}

/// <summary>
/// Linear search over every segment of every cached vine for the one nearest this transform plus
/// charCenterOffset; targetRB stays null if none qualifies.
/// </summary>
public virtual void GetClosestVineRB(){

	targetRB = null;
	targetRBDist = Mathf.Infinity;

	for(var i = 0; i < vines.Length; i++){
		if(vines[i]==null || vines[i].root == null) continue;

		for(var j = 0; j < vines[i].vineRBs.Length; j++){
			// The top comes first after sorting, so ignoreUpperVines 3 skips indices 0 and 1, and
			// 0 or 1 skips none.
			if(j < ignoreUpperVines-1) continue;

			var currRB = vines[i].vineRBs[j];

			var newDist = Vector3.Distance(transform.position + charCenterOffset, currRB.transform.position);
			if(newDist < targetRBDist){
				targetRB = currRB;
				targetRBDist = Vector3.Distance(transform.position + charCenterOffset, currRB.transform.position);
				closestVineRBID = j;
				closestVineID = i;
			}
		}
	}
}
	
/// <summary>
/// Finds the first vinePos at or past characterVinePos and stores that segment, the one before it
/// and the fraction between them; e.g. vinePos 0.4 and 0.6 with a grip of 0.45 give a lerp of 0.25.
/// At 0 or below only vinePosWorld is set, to the top segment.
/// </summary>
public virtual void SetVinePosLerp(){
	for(var i = 0; i < vines[closestVineID].vinePos.Length; i++){
		if(characterVinePos <= vines[closestVineID].vinePos[i]){
			if(i==0) {
				vinePosWorld = vines[closestVineID].vineRBs[0].transform.position;
				break;
			}

			var posDistBetween = vines[closestVineID].vinePos[i] - vines[closestVineID].vinePos[i-1];
			var posLerATB = characterVinePos - vines[closestVineID].vinePos[i-1];

			prevVine = vines[closestVineID].vineRBs[i-1].transform;
			thisVine = vines[closestVineID].vineRBs[i].transform;

			vinePosWorldLerp = posLerATB / posDistBetween;
			
			break;
		}
	}
}

}
