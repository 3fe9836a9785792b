/*
 * Steers a bee through WingedFlightAI toward the nearest target within targetDetectRange and
 * triggers MeleeAttackSimple when it is close. With no target in range, it keeps the bee above the
 * ground beneath it. Targets come either from the attack component's enemy list, refreshed
 * whenever that component's enemy timer fires, or from a single scan at start of every Health
 * object in the scene, leaving out bees, nest bees and ignored tags. Each frame it also swaps the
 * wing sprite frames between blur and normal as the wing animation weights cross 0.5.
 */
using UnityEngine;

[System.Serializable]
public class BeeAI : MonoBehaviour
{
	public WingedFlightAI wingedFlightAI;
	public p isGrounded;
	public MeleeAttackSimple attack;
	
	public string beeTag = "Bee";
	public string beeNestTag = "Bee Nest";
	
	public string[] ignoreTag;
	public bool useAttackTargets = true;
	public Transform[] targets;
	public Transform closestTargetInRange;
	
	public float targetDetectRange = 6;
	public float idleMinHeight = 2;
	public Vector3 targetOffset = new Vector3(0,1,0);
	
	public float attackDistance = 2;
	
	public UVFrameGroups frameGroups;
	public Animation animationComponent;
	public AnimationClip leftWingAnim;
	public AnimationClip rightWingAnim;
	public ToggleBoolean leftWingSwing;
	public ToggleBoolean rightWingSwing;
	
	public float attackOffetHeight = 0.2f;
	public Timer attackTimer;
	
	public string groundTag = "Ground Collider";
	
	// Use this for initialization
	public void Start ()
	{
		wingedFlightAI = transform.parent.GetComponentInChildren(typeof(WingedFlightAI)) as WingedFlightAI;
		isGrounded = transform.parent.GetComponentInChildren(typeof(p)) as p;
		attack = transform.parent.GetComponentInChildren(typeof(MeleeAttackSimple)) as MeleeAttackSimple;
		frameGroups = transform.parent.GetComponentInChildren(typeof(UVFrameGroups)) as UVFrameGroups;
		// Unlike the other lookups, the Animation is read from the parent object itself, not from
		// its children.
		animationComponent = transform.parent.GetComponent(typeof( Animation ) ) as Animation;
		
		GetTargets();
	}
	
	virtual public void GetTargets()
	{
		if (useAttackTargets)
		{
			// The target array is rebuilt at the same length as allEnemies, holding each enemy's
			// transform.
			targets = new Transform[attack.allEnemies.Length];
			for (var i = 0; i < targets.Length; i++)
				targets[i] = attack.allEnemies[i].transform;
		}
		else
		{
			var g = new UnityScript.Lang.Array();
			var allHealth = FindObjectsOfType(typeof(Health)) as Health[];
			for (var i = 0; i < allHealth.Length; i++)
			{
				// Ignore Bees under Bee Nest
				if (allHealth[i].transform.parent.tag == beeNestTag)
					continue;
					
				// Ignore Bees
				if (allHealth[i].transform.parent.tag == beeTag)
					continue;
				
				// Ignore Assigned Tags
				var ignore = false;
				for (var j = 0; j < ignoreTag.Length; j+= 1)
				if (allHealth[i].transform.parent.tag == ignoreTag[j])
				{
					ignore = true;
					break;
				}
				if (ignore)
					continue;
					
				// The parent of the Health object becomes the target, and the tag checks above are
				// made on that same parent.
				g.Push ( allHealth[i].transform.parent );
			}
			targets = g.ToBuiltin( typeof( Transform ) ) as Transform[];
		}
	}
	// Update is called once per frame
	public void Update ()
	{
		// The list is refreshed only in this mode. The timer belongs to the attack component and
		// is not advanced here, and the Health scan runs only from Start.
		if (useAttackTargets)
		if (attack.getEnemiesTimer.current)
			GetTargets();
	
		
		// Look for Target
		closestTargetInRange = null;
		var distance = 0f;
		for (var i = 0; i < targets.Length; i+= 1)
		{
			if (targets[i] == null)
				continue;
				
			// Look for everything, include zerky
			var targetDist = Vector3.Distance (transform.position, targets[i].position);
			// The first target in range is taken as it is; each later one replaces it only if it
			// is nearer than the distance stored so far.
			if (targetDist < targetDetectRange)
			if (closestTargetInRange == null)
			{
				closestTargetInRange = targets[i];
				distance = targetDist;
			}
			else
			if (targetDist < distance)
			{
				closestTargetInRange = targets[i];
				distance = targetDist;
			}
		}
		
		// Flying:
		if (closestTargetInRange == null)
		{
			RaycastHit[] hit = Physics.RaycastAll(transform.position, Vector3.down, 10);
			for (var i = 0; i < hit.Length; i++)
			if (hit[i].collider.tag == groundTag)
			if (hit[i].point.y > wingedFlightAI.targetPosition.y)
			{
				// The target is only ever raised. With ground hit at y 3, a target at y 1 and
				// idleMinHeight 2, the target becomes y 5, and later ground below 5 is ignored.
				wingedFlightAI.targetPosition = hit[i].point + new Vector3(0,idleMinHeight,0);
				wingedFlightAI.addOffset = Vector3.zero;
			}
		}
		else
		{
			// The attack timer advances only while a target is in range.
			attackTimer.Update();
		
			// Follow Target Behaviour
			wingedFlightAI.targetPosition = closestTargetInRange.position + targetOffset;
			wingedFlightAI.addOffset = new Vector3(0, attackOffetHeight, 0); // withOffset
			
			// Attack Target in Range (follow offset)
			var targetDist = Vector3.Distance (transform.position, closestTargetInRange.position);
			// Distance is measured to the target itself, not to the offset follow point.
			if (targetDist < attackDistance)
				this.attack.performAttack = attackTimer.current;
		}
			
		// Update flap swing sound
		if (frameGroups != null)
		{
			leftWingSwing.Update();
			rightWingSwing.Update();
		
			// A weight above 0.5 counts as a wing swing. The sprite frame is set only on the
			// frames where the toggle flags report a change.
			if (animationComponent[leftWingAnim.name].weight > 0.5f)
				leftWingSwing.current = true;
			else leftWingSwing.current = false;
	
			if (animationComponent[rightWingAnim.name].weight > 0.5f)
				rightWingSwing.current = true;
			else rightWingSwing.current = false;
			
			if (leftWingSwing.toggledTrue)
				frameGroups.SetFrame("Left Wing", "Blur");
			
			if (leftWingSwing.toggledFalse)
				frameGroups.SetFrame("Left Wing", "Normal");
			
			if (rightWingSwing.toggledTrue)
				frameGroups.SetFrame("Right Wing", "Blur");
			
			if (rightWingSwing.toggledFalse)
				frameGroups.SetFrame("Right Wing", "Normal");
		} // frameGroups
	}

} // attack on enemy
