/*
 * Runs a flying ranged enemy. Each LateUpdate picks the nearest tagged target. While that target
 * is within detectRange, the enemy stops patrolling, flies to the target plus an offset, and fires
 * an ammo prefab every shootDelay seconds. The same countdown drives the charge effects: spin,
 * scale, child radius and eye glow. The ToggleBoolean fields give one-frame edge events after
 * their Update calls. When the target leaves range, patrol resumes and the timer resets. Start
 * must run first, because it resolves sibling components under the parent, builds the target list
 * and locates the effect transforms.
 */
using UnityEngine;

[System.Serializable]
public class RangedAirAI : MonoBehaviour {

	[Header("--------------Autoget Components------------")]
	 public  WingedFlightAI flightAI;
	 public  PatrolAI patrolAI;
	 public  AlphaColorGroups alphaGroups;
	public Transform[] targets;
	public string[] tagList;
	public GlowItem eyeGlow;
	[Header("--------------Input------------")]
	public float detectRange = 7;
	public bool ignoreIfDead;
	public float shootDelay = 2;
	public Transform shootBone;
	public GameObject ammoPrefab;
	public float shootForceMultiplier = 100;
	public float effectVisbileOnTimeLeft = 1.0f;
	
	[Space(30)]
	public Transform effectA;
	public string effectAFindString = "Effect A";
	public Transform effectB;
	public string effectBFindString = "Effect B";
	public float effectASpinSpeed = 250;
	public AnimationCurve effectAScaleCurve;
	public float effectBSpinSpeed = -250;
	public AnimationCurve effectBRadiusCurve;
	public float glowSizeMultiplier = 4;
	public GameObject fireBurstPrefab;
	public float fireBurstRotationLeft = -90;
	public float fireBurstRotationRight = 90;
	public float fireBurstOffset = 0.3f;
	public float fireBurstScale = 1.7f; 
	
	[Header("--------------Values------------")]
	public Transform closestTarget;
	public float closestTargetDist;
	public Vector3 targetOffset;
	public ToggleBoolean inRange;
	public float shootTimeLeft;
	public ToggleBoolean shoot;
	public ToggleBoolean effectIsVisible;
	public Transform[] effectBChildren;
	public Vector3[] effectBChildrenOrignialPos;
	
	public virtual void  Start (){
		// Components are searched from the parent down, so they can sit anywhere under the enemy's
		// root.
		flightAI = (WingedFlightAI) this.transform.parent.GetComponentInChildren(typeof(WingedFlightAI));
		patrolAI = (PatrolAI) this.transform.parent.GetComponentInChildren(typeof(PatrolAI));
		alphaGroups = (AlphaColorGroups) this.transform.parent.GetComponentInChildren(typeof(AlphaColorGroups));
		if(eyeGlow == null) eyeGlow = (GlowItem) this.transform.parent.GetComponentInChildren(typeof(GlowItem));
		GetTargets();
		shootTimeLeft = shootDelay;
		
		//-------------------------------------
		//find effectA and effectB
		var childTransforms  = this.transform.parent.GetComponentsInChildren<Transform>();
		// The name match is case-insensitive and on a substring, and the loop stops once both
		// effects are set.
		for( int i = 0 ; i < childTransforms.Length ; i++){
			if(childTransforms[i].name.ToLower().Contains(effectAFindString.ToLower())) effectA = childTransforms[i];
			if(childTransforms[i].name.ToLower().Contains(effectBFindString.ToLower())) effectB = childTransforms[i];
			if(effectA != null && effectB != null) break;
		}
		
		if(effectB != null){
			var cList  = new UnityScript.Lang.Array();
			childTransforms  = effectB.GetComponentsInChildren<Transform>();
			// GetComponentsInChildren includes effectB itself, so it is skipped here and only its
			// descendants are animated.
			for( int i= 0 ; i < childTransforms.Length ; i++) if(childTransforms[i] != effectB)  cList.Push(childTransforms[i]);
			effectBChildren  = cList.ToBuiltin(typeof(Transform)) as Transform[];
		}
		
		effectBChildrenOrignialPos  = new Vector3[effectBChildren.Length];
		if(effectBChildren != null){
			// These local positions are the outer radius that the radius curve pulls the children
			// in from.
			for( int i= 0 ; i < effectBChildren.Length ; i++) effectBChildrenOrignialPos[i] = effectBChildren[i].localPosition;
		}
	}
	
	public virtual void  LateUpdate (){
		FindClosestTarget();
		// FindClosestTarget has just written inRange.current, so the range edges reflect this
		// frame.
		inRange.Update();
		// shoot.current is only set further down, so the shot edge shows up on the next
		// LateUpdate.
		shoot.Update();
		
		if(inRange.toggledTrue) patrolAI.enablePatrol = false;
		if(inRange.current){
			flightAI.targetPosition = closestTarget.position + targetOffset;
			//one off shoot
			if(shootTimeLeft > 0) {
				shootTimeLeft -= Time.deltaTime;
				shoot.current = false;
			}else{
				shootTimeLeft = 0;
				shoot.current = true;
			}

			effectIsVisible.current = true;
			
			
		}else{
			effectIsVisible.current = false;
		}
		effectIsVisible.Update();
		
		if(inRange.toggledFalse){
			patrolAI.enablePatrol = true;
			shootTimeLeft = shootDelay;
		}
		
		//shoot force
		if(shoot.toggledTrue){
			// Resetting the timer makes the next frame set shoot false again, so one shot fires
			// per delay.
			shootTimeLeft = shootDelay;
			
			if(ammoPrefab != null){
				GameObject newAmmo  = (GameObject) Instantiate(ammoPrefab); 
				if(shootBone != null) newAmmo.transform.position = shootBone.position;
				else newAmmo.transform.position = this.transform.position;
				Rigidbody newAmmoRigidbody = newAmmo.GetComponentInChildren(typeof(Rigidbody)) as Rigidbody;
				
				// The push grows with horizontal distance. Example: a target 3 units to the right
				// with multiplier 100 gives an x force of 300 and a y force of 90.
				float xForce = (closestTarget.position.x - this.transform.position.x) * shootForceMultiplier;
				newAmmoRigidbody.AddForce(new Vector3(xForce, Mathf.Abs(xForce)*0.3f, 0));
				
				if(fireBurstPrefab != null && shootBone != null){ 
					var newBurst  = (GameObject) Instantiate(fireBurstPrefab); 
                    newBurst.transform.position = shootBone.position;
					newBurst.transform.parent = shootBone;
                    newBurst.transform.localScale = Vector3.one * fireBurstScale;
					
					// A negative x scale on the parent is treated as facing left and picks the
					// left burst angle.
					if( this.transform.parent.localScale.x < 0){
						 Vector3 burstAngles = newBurst.transform.localEulerAngles;
						 burstAngles.z = fireBurstRotationLeft;//force left
						 newBurst.transform.localEulerAngles = burstAngles;
					}else{
						 Vector3 burstAngles = newBurst.transform.localEulerAngles;
						 burstAngles.z = fireBurstRotationRight;//force right
						 newBurst.transform.localEulerAngles = burstAngles;
					}
					// The burst is shifted along its own rotated up axis, so the offset follows
					// the chosen angle.
					newBurst.transform.position =  newBurst.transform.position + newBurst.transform.up * fireBurstOffset;
				}
			}
		}
		
		//effect spin/scale
		if(effectIsVisible.toggledTrue) alphaGroups.alphaFrameGroups[0].currentFrame = 0;
		if(effectIsVisible.toggledFalse) alphaGroups.alphaFrameGroups[0].currentFrame = -1;
		if(effectIsVisible.current){
			Vector3 effectAAngles = effectA.transform.localEulerAngles;
			effectAAngles.z += Time.deltaTime * effectASpinSpeed;
			effectA.transform.localEulerAngles = effectAAngles;
		
			 // Both curves are sampled at shootTimeLeft, so the effect changes as the timer runs
			 // from shootDelay down to 0.
			 float currentScale  = effectAScaleCurve.Evaluate(shootTimeLeft);
			effectA.transform.localScale = Vector3.one * currentScale;
			
			for(int i = 0 ; i < effectBChildren.Length ; i++) {
				effectBChildren[i].localScale = Vector3.one * currentScale;
				// A curve value of 0 keeps each child at its original spot, and 1 collapses it
				// onto effectB's center.
				effectBChildren[i].localPosition = Vector3.Lerp(effectBChildrenOrignialPos[i],Vector3.zero,effectBRadiusCurve.Evaluate(shootTimeLeft));
			}
			
			Vector3 effectBAngles = effectB.transform.localEulerAngles;
			effectBAngles.z += Time.deltaTime * effectBSpinSpeed;
			effectB.transform.localEulerAngles = effectBAngles;
			
			// The eye glow follows the effect scale and drops to zero whenever the effect is
			// hidden.
			eyeGlow.size = currentScale * glowSizeMultiplier;
		}else{
			eyeGlow.size = 0;
		}
			
	}
	
	public virtual void  GetTargets (){
		var targetList  = new UnityScript.Lang.Array();
		for( int i = 0 ; i < tagList.Length ; i++){
		 GameObject[] targetObjectList  = GameObject.FindGameObjectsWithTag(tagList[i]) as GameObject[];
			// Only root objects are collected, so tagged child objects are ignored.
			for( int e = 0 ; e < targetObjectList.Length ; e++) if(targetObjectList[e].transform.parent == null)  targetList.Push(targetObjectList[e].transform);
		}
		targets  = targetList.ToBuiltin(typeof(Transform)) as Transform[];
	}
	
	public virtual void  FindClosestTarget (){
		closestTarget = null;
		// If no target qualifies, the distance stays Infinity and inRange becomes false.
		closestTargetDist = Mathf.Infinity;
		for(int i = 0 ; i < targets.Length ; i++){
			//find closest
			if(targets[i] == null) continue;//previously destroyed
			
			//ignore dead targets
			Health targetHurt;//getting species, use health instead
			if(ignoreIfDead){
				// Targets without a Health component are still counted, and those with health at
				// or below zero are skipped.
				targetHurt = targets[i].GetComponentInChildren(typeof(Health)) as Health;
				if(targetHurt != null && targetHurt.health <= 0) continue;
			}
			
			if(targets[i] == null) { GetTargets(); break;}
			float distCurrentTarget  = Vector3.Distance(targets[i].position, this.transform.position);
			if(distCurrentTarget < closestTargetDist){
				closestTarget = targets[i];
				closestTargetDist = distCurrentTarget;
			}
		}
		
		//check range
		inRange.current = closestTargetDist < detectRange;
	}
}
