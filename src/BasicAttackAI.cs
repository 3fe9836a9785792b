/*
 * Drives a melee attack that plays attackClip, pushes the target sideways through its Rigidbody
 * and marks it hurt. Update blends the clip weight through a FloatLerp and starts an attack via
 * PerformAttack when the attack flag is set while grounded and not already attacking. It ends the
 * attack once the clip length has elapsed and applies the push once per attack, inside a time
 * window, if the target is in range on the facing side. With attackOnFreeWill, a countdown that
 * runs while the target is in range sets the flag by itself, and landing a hit blocks further
 * attacks for disableTimeAfterHit seconds.
 */
using UnityEngine;

[System.Serializable]
public class BasicAttackAI : MonoBehaviour
{
	
	public bool getPlayerTag = true;
	public string playerTag = "Player";
	
	public Transform targetCharacter;

	public bool attackOnFreeWill = false;
	public float tolerance;
	public float maxTolerance;
	public Vector2 maxToleranceVariation;

	public bool characterInRange;
	public AnimationClip attackClip;
	public int layer = 0;
	public bool attack;
	public float lastAttackTime;
	public bool isAttacking;
	
	public float animationBlendInSpeed = 20;
	public float animationBlendOutSpeed = 7;
	public FloatLerp attackAnimationWeightControl; 
	
	public SideMovement sideMovement;
	public p isGrounded;
	public float attackRange = 1;
	public float attackForce = 500;
	public bool appliedForce;
	public float attackForceTime = 0.2f;
	public float attackForceTimeEnd = 0.5f;
	public float lastForceTime;
	public float skidEffectDuration = 0.6f;
	
	public bool enableAttack = true;
	public float disableUntil;
	public float disableTimeAfterHit = 2;
	
	// Use this for initialization
	virtual public void  Start (){
		// A new FloatLerp replaces any value assigned in the inspector.
		attackAnimationWeightControl = new FloatLerp();
		// The free-will countdown starts full, so the first attack needs maxTolerance seconds of
		// the target in range.
		tolerance = maxTolerance;
		if (getPlayerTag)
			GetPlayer();
	}
	
	virtual public void GetPlayer()
	{
		GameObject go = GameObject.FindGameObjectWithTag (playerTag);
		if (go != null)
			targetCharacter = go.transform;
	}

	// Update is called once per frame
	virtual public void  Update (){
		
		if (targetCharacter == null)
			GetPlayer();

		// Update attack animation weight
		attackAnimationWeightControl.Lerp();
		gameObject.GetComponent<Animation>()[attackClip.name].weight = attackAnimationWeightControl.current;

		// disableUntil is pushed forward only when a hit lands, so this acts as a cooldown after
		// each hit.
		if (Time.time >= disableUntil)
			enableAttack = true;
		else
			enableAttack = false;

		// if now in air, no attack
		if (attack && !isGrounded.isGrounded)
			attack = false;
			
		if (attack && !isAttacking && enableAttack)
			PerformAttack();
			
		// The attack is over once the clip's length has passed since PerformAttack recorded
		// lastAttackTime.
		var length = lastAttackTime + gameObject.GetComponent<Animation>()[attackClip.name].length;
		if (Time.time > length )
		{
			isAttacking = false;
			appliedForce = false;
		}
		// Blend-out starts 1/animationBlendOutSpeed seconds before the clip ends: at speed 7 that
		// is about 0.14 s early. The condition stays true while idle, which keeps the weight
		// target at 0.
		if (Time.time > length - (1/animationBlendOutSpeed) )
		{
			attackAnimationWeightControl.speed = animationBlendOutSpeed;
			attackAnimationWeightControl.target = 0;
		}
		
		// This is refreshed every frame while attacking, so own movement stays locked until 0.5 s
		// after the attack ends.
		if (isAttacking)
			sideMovement.disableMovementUntil = Time.time +0.5f;
		
		// Get target behaviour
		if (targetCharacter != null)
		{
			// Check if in range: side 1 faces -x, as the push below goes
			if (Mathf.Sign(transform.position.x - targetCharacter.position.x) != sideMovement.currentSide)
				characterInRange = false;
			else
			if (Vector3.Distance (targetCharacter.position, transform.position) < attackRange)
				characterInRange = true;
			else
				characterInRange = false;
			
			// Apply Force
			if (characterInRange && 
			    isAttacking &&
			    !appliedForce &&
				Time.time > lastAttackTime + attackForceTime &&
				Time.time < lastAttackTime + attackForceTimeEnd)
			{
				// With the defaults, the push can land only between 0.2 and 0.5 s after the attack
				// starts, and appliedForce limits it to once per attack.
				targetCharacter.GetComponent<Rigidbody>().AddForce(Vector3.left * attackForce * sideMovement.currentSide);
				
				disableUntil = Time.time + disableTimeAfterHit;
				
				appliedForce = true;
				lastForceTime = Time.time;
				
				(targetCharacter.GetComponentInChildren(typeof(SideMovement)) as SideMovement).forceSkidUntil = Time.time + skidEffectDuration;
				(targetCharacter.GetComponentInChildren(typeof(Hurt)) as Hurt).hurt.current = true;
			}
		}
		
		// Attack on Free will
		if (attackOnFreeWill)
		{
			// The countdown falls while the target is in range and refills up to maxTolerance
			// while it is out.
			if (characterInRange)
				tolerance -= Time.deltaTime;
			else
			if (tolerance < maxTolerance)
				tolerance += Time.deltaTime;
				
			if (tolerance <= 0)
			{
				attack = true;
				// Each attack draws a new countdown length between the x and y of
				// maxToleranceVariation.
				maxTolerance = Random.Range(maxToleranceVariation.x,maxToleranceVariation.y);
				tolerance = maxTolerance;
			}
		}	
	}
	
	virtual public void PerformAttack(){
	
		// The request is cleared even when an attack is already running, so it is dropped rather
		// than queued.
		attack = false;
		
		if (isAttacking == false)
		{
			lastAttackTime = Time.time;
			isAttacking = true;
			attackAnimationWeightControl.speed = animationBlendInSpeed;
			attackAnimationWeightControl.target = 1;
	
			gameObject.GetComponent<Animation>()[attackClip.name].enabled = true;
			gameObject.GetComponent<Animation>()[attackClip.name].layer = layer;
			gameObject.GetComponent<Animation>()[attackClip.name].time = 0;
		}
	}

}
