/*
 * Runs a character's melee attack each LateUpdate. Pressing button A starts an attack only when no
 * attack is running, the character is not disabled, the combined weight of the disabling
 * animations is low and the isGrounded check passes. Once applyForceTime has passed since the
 * attack began, one hit lands on the nearest enemy in front: it pushes the enemy, spawns effects,
 * freezes the enemy's movement and AI, and takes health scaled by stamina. forceApplied keeps this
 * to one hit per attack and resets when the attack animation stops. The enemy list is rebuilt from
 * tags on a timer.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MeleeAttackSimple : MonoBehaviour {

	public Animation animComp;
	public p isGrounded;
	public SideMovement sideMovement;
	public WingedFlight wingedFlight;
	public ControllerInput input;
	public PlayStillAnimation attackAnimation;
	public UVFrameGroups frameGroups;
	public Stamina stamina;
	/// <summary>
	/// Filled by GetAllEnemies, at Start and on each getEnemiesTimer tick.
	/// </summary>
	public GameObject[] allEnemies;
	public string enemyTag = "Enemy";
	public string[] enemyTags;
	public Transform attackTarget;
	public float attackRange;
	public bool performAttack;
	public bool onlyOnGround;
	public ToggleBoolean attacking;
	public float lastAttackTime;
	public float applyForceTime;
	public Vector2 pushSpeed = new Vector2(10, 2);
	public float pushForce = 50;
	public bool forceApplied;
	public float enemyDisableMovementTime;
	public bool makeTargetSick;
	/// <summary>
	/// While Time.time is below this, no new attack can start and no hit can land.
	/// </summary>
	public float disableUntil;
	public bool useFrameGroups;
	public Transform smokePrefab;
	public Vector3 smokePosition;
	public Transform useAttackBone;
	public Transform punchHitEffectPrefab;
	public Vector3 punchHitEffectPosition;
	public float attackPower;
	public float staminaFactor;
	public float minStaminaFactor = 0.3f;
	public bool disableIfHurt;
	public float disableDuration;
	public Hurt characterHurt;
	public AnimationClip[] disablingAnimations;
	/// <summary>
	/// Summed at the end of LateUpdate, so the checks earlier in that method see the value from the
	/// previous frame.
	/// </summary>
	public float disablingWeightCombined;
	public float maxWeightAllowed = 0.2f;
	public bool applyQuake;
	public Shakiness cameraShakiness;
	public AudioSource[] hitSounds;
	public Timer getEnemiesTimer;
	public bool buttonA;
	public bool debug;
	public bool groundQuake;
	public bool groundQuake_Used;
	public float groundQuake_Radius = 5;
	public float groundQuake_Speed = 5;
	
	public GameObject dodgedL_Prefab;
	public GameObject dodgedR_Prefab;
	public Vector3 dodgeText_Offset = new Vector3(0.5f, 0.6f, 1);
	public float dodgeText_DisableDuration = 0.5f;
	public float lastDodgeTextTime;
	
	public virtual void LoadResources()
	{
		if (dodgedL_Prefab == null)
			dodgedL_Prefab = (GameObject) Resources.Load("Prefabs/GUI/Dodged Text L", typeof(GameObject));
		if (dodgedR_Prefab == null)
			dodgedR_Prefab = (GameObject) Resources.Load("Prefabs/GUI/Dodged Text R", typeof(GameObject));
	}
	
	public virtual void Start() 
	{
		LoadResources();
	
		// Missing references are looked up among the parent's children, so this component expects
		// to sit under the character's root object.
		if(animComp == null)
			animComp = (Animation) transform.parent.GetComponentInChildren(typeof(Animation));
		if(isGrounded == null)
			isGrounded = (p) transform.parent.GetComponentInChildren(typeof(p));
		if(sideMovement == null)
			sideMovement = (SideMovement) transform.parent.GetComponentInChildren(typeof(SideMovement));
		if(wingedFlight == null)
			wingedFlight = transform.parent.GetComponentInChildren<WingedFlight>();
		if(input == null)
			input = (ControllerInput) transform.parent.GetComponentInChildren(typeof(ControllerInput));
		if(attackAnimation == null)
			attackAnimation = (PlayStillAnimation) GetComponent(typeof(PlayStillAnimation));
		if(characterHurt == null)
			characterHurt = (Hurt) transform.parent.GetComponentInChildren(typeof(Hurt));
		
		if(stamina == null)
			stamina = (Stamina) transform.parent.gameObject.GetComponentInChildren(typeof(Stamina));
		
		if(useFrameGroups)
			frameGroups = (UVFrameGroups) transform.parent.GetComponentInChildren(typeof(UVFrameGroups));
		GetAllEnemies();
		
		if(Camera.main.transform.parent != null)
			cameraShakiness = (Shakiness) Camera.main.transform.parent.GetComponent(typeof(Shakiness));
		
		// A timer interval of zero becomes two, so the enemy list is refreshed at that interval.
		if(getEnemiesTimer.every == 0)
			getEnemiesTimer.every = 2;
	}
	
	public virtual void LateUpdate() 
	{
		buttonA = input.inputButtonA.down;
		getEnemiesTimer.Update();
		if(getEnemiesTimer.current)
			GetAllEnemies();
		
		// This only asks for an attack. The block below turns the request into attacking.current,
		// and it checks onlyOnGround and disableUntil again.
		if(!attacking.current && buttonA && Time.time > disableUntil && disablingWeightCombined < maxWeightAllowed && isGrounded.isGrounded)
		{
			performAttack = true;
			groundQuake_Used = false;
		}
		
		if(characterHurt != null)
		{
			// Getting hurt pushes disableUntil forward, so this frame's pending request can still
			// be dropped below.
			if(disableIfHurt && characterHurt.hurt.toggledTrue)
				disableUntil = Time.time + disableDuration;
		}
		
		// No attack starts on a frame where Time.time is exactly zero.
		if(performAttack && Time.time != 0)
		{
			performAttack = false;
			if(Time.time > disableUntil)
				if(onlyOnGround && isGrounded.isGrounded || !onlyOnGround)
					attacking.current = true;
		}
		
		// When the attack animation stops, the attack ends and forceApplied is cleared, so the
		// next attack can hit again.
		if(attackAnimation.animationPlay.toggledFalse)
		{
			attacking.current = false;
			forceApplied = false;
		}
		
		// This runs after this frame's changes to attacking.current, so the toggledTrue check
		// below reacts to them.
		attacking.Update();
		
		if(attacking.toggledTrue)
		{
			attackAnimation.animationPlay.current = true;
			lastAttackTime = Time.time;
		}
		
		if(useFrameGroups && attacking.current)
		{
			frameGroups.SetFrame("Right Leg", "Side");
			frameGroups.SetFrame("Mouth", "Angry");
		}
		
		// The quake fires once per attack, at the same delay as the hit, and only lifts enemies
		// whose isGrounded field is true.
		if(attacking.current && groundQuake && !groundQuake_Used && Time.time > lastAttackTime + applyForceTime && allEnemies != null)
		{
			groundQuake_Used = true;
			
			for(var i = 0; i < allEnemies.Length; i++)
			if(allEnemies[i] != null)
			{
				Rigidbody enemyRigidbody = allEnemies[i].GetComponentInChildren<Rigidbody>();
				
				if(enemyRigidbody != null)
				{
					p isGrounded = allEnemies[i].GetComponentInChildren(typeof(p)) as p;
				
					if(isGrounded != null)
					if(isGrounded.isGrounded)
					{
						var distance = Vector3.Distance(transform.position, allEnemies[i].transform.position);
						// The lift falls off in a straight line with distance. With radius 5,
						// speed 5 and distance 2, the added upward speed is 5 * (3/5) = 3, and at
						// distance 5 or more it is 0. The new speed is added to the current
						// vertical velocity.
						var resultVelocity = enemyRigidbody.velocity.y + groundQuake_Speed * (Mathf.Max(0, groundQuake_Radius - distance) / groundQuake_Radius);
						var speed = enemyRigidbody.velocity;
						speed.y = resultVelocity;
						enemyRigidbody.velocity = speed;
					}
				}
			}
		}
		
		//Makes sure this only runs once per attack
		if(!forceApplied && attacking.current && Time.time > lastAttackTime + applyForceTime && Time.time > disableUntil && disablingWeightCombined < maxWeightAllowed)
		{
			// The camera shakes even if no target is found. forceApplied is still set at the end
			// of the block, so a miss also uses up the attack.
			if(applyQuake && cameraShakiness != null)
				cameraShakiness.highQuake = true;
								
			FindNearestEnemyInFront();
			
			if(attackTarget != null)
			{
				var distance = 0.0f;
				
				// If an attack bone is set, range is measured from that bone instead of from the
				// component's own position.
				if(useAttackBone != null)
				{
					distance = Vector3.Distance(useAttackBone.position, attackTarget.position);
					if(debug)
						Debug.DrawLine(useAttackBone.position, attackTarget.position, Color.yellow, 2);
				}
				else
				{
					distance = Vector3.Distance(transform.position, attackTarget.position);
					if(debug)
						Debug.DrawLine(transform.position, attackTarget.position, Color.yellow, 2);
				}
				
				if(distance < attackRange)
				{
					// The push and the effect offsets use -currentSide because a target counts as
					// in front when the sign of (own x - enemy x) matches the side. With side 1
					// the enemy is at a smaller x, so a push of x = -10 drives it away.
					var currentSide = CurrentSide();
									
					var enemyRigidbody = attackTarget.GetComponent<Rigidbody>();
					if(enemyRigidbody != null)
						PhysicsUtility.ApplyForceForVelocity(enemyRigidbody, new Vector3(pushSpeed.x * -currentSide, pushSpeed.y), pushForce);
					
					var tempSmokePosition = transform.position + new Vector3(smokePosition.x * -currentSide, smokePosition.y, smokePosition.z);
					var tempSmoke = (Transform) Instantiate(smokePrefab, tempSmokePosition, Quaternion.identity);
	
					var tempPunchPosition = transform.position + new Vector3(punchHitEffectPosition.x * -currentSide, punchHitEffectPosition.y, punchHitEffectPosition.z);
					var tempPunch = (Transform) Instantiate(punchHitEffectPrefab, tempPunchPosition, Quaternion.identity);
					var tempPunchScale = tempPunch.localScale;
					// The hit effect's x scale is multiplied by the side, which mirrors it when
					// the side is -1.
					tempPunchScale.x = tempPunchScale.x * currentSide;
					tempPunch.localScale = tempPunchScale;
					
					var sideMovement = (SideMovement) attackTarget.GetComponent(typeof(SideMovement));
					var jumpSwim = (JumpSwim) attackTarget.GetComponent(typeof(JumpSwim));
					var basicAttackAI = (BasicAttackAI) attackTarget.GetComponent(typeof(BasicAttackAI));
					
					// Each of the enemy's movement, jumping and AI components found here is frozen
					// until the same time.
					if(sideMovement != null)
						sideMovement.disableMovementUntil = Time.time + enemyDisableMovementTime;
					
					if(jumpSwim != null)
						jumpSwim.disableJumpUntil = Time.time + enemyDisableMovementTime;
					
					if(basicAttackAI != null)
						basicAttackAI.disableUntil = Time.time + enemyDisableMovementTime;
					
					
					var health = (Health) attackTarget.gameObject.GetComponentInChildren(typeof(Health));
					staminaFactor = 1;
					if(stamina != null)
					{
						// The stamina ratio is floored at minStaminaFactor. A ratio of 0.2 with a
						// minimum of 0.3 and attackPower 10 takes 3 health.
						staminaFactor = stamina.stamina / stamina.maxStamina;
						staminaFactor = Mathf.Max(staminaFactor, minStaminaFactor);
					}
					health.health -= attackPower * staminaFactor;
					
					var hurt = (Hurt) attackTarget.gameObject.GetComponentInChildren(typeof(Hurt));
					if(hurt != null)
						hurt.hurt.current = true;
					
					if(hitSounds != null && hitSounds.Length > 0)
						hitSounds[(int)(Random.value * hitSounds.Length)].Play();
					
					if(makeTargetSick)
						health.sick.current = true;
				}
			}
			
			forceApplied = true;
		}
		
		// Adds up the current weights of the listed clips on animComp. A total at or above
		// maxWeightAllowed blocks both starting an attack and landing the hit.
		disablingWeightCombined = 0;
		if (animComp!=null)
		for (var i = 0; i < disablingAnimations.Length; i++)
			disablingWeightCombined += animComp[disablingAnimations[i].name].weight;
	}
	
	public virtual void SetAnimComp(Animation newAnimComp)
	{
		animComp = newAnimComp;
	}
	
	/// <summary>
	/// Sets attackTarget to the closest enemy on the facing side within attackRange, or leaves it
	/// null if there is none.
	/// </summary>
	public virtual void FindNearestEnemyInFront()
	{
		attackTarget = null;
		
		for(var i = 0; i < allEnemies.Length; i++)
		if(allEnemies[i] != null)
		{
			var sideDir = (int) Mathf.Sign(transform.position.x - allEnemies[i].transform.position.x);
			var currentSide = CurrentSide();
			
			var crouch = (Crouch) allEnemies[i].GetComponentInChildren(typeof(Crouch));
			// An enemy that started crouching within crouchDodgeDuration dodges the attack. It
			// gets a "dodged" text on its side and is skipped as a target. The text is throttled
			// by dodgeText_DisableDuration.
			if(crouch != null && Time.time > lastDodgeTextTime + dodgeText_DisableDuration)
			if(crouch.crouching.current && Time.time < crouch.crouching.toggledTrueTime + crouch.crouchDodgeDuration)
			{
				GameObject dodgeText = null;
				if(sideDir > 0)
					dodgeText = (GameObject)GameObject.Instantiate(dodgedR_Prefab);
				else
					dodgeText = (GameObject)GameObject.Instantiate(dodgedL_Prefab);
				
				dodgeText.transform.position = allEnemies[i].transform.position + new Vector3(dodgeText_Offset.x*sideDir, dodgeText_Offset.y, dodgeText_Offset.z);
				lastDodgeTextTime = Time.time;
				continue;
			}
			
			//Facing the same direction
			if(sideDir == currentSide)
			{
				var distance = 0.0f;
				
				if(useAttackBone != null)
				{
					distance = Vector3.Distance(useAttackBone.position, allEnemies[i].transform.position);
					if(debug)
						Debug.DrawLine(useAttackBone.position, allEnemies[i].transform.position, Color.red, 2);
				}
				else
				{
					distance = Vector3.Distance(transform.position, allEnemies[i].transform.position);
					if(debug)
						Debug.DrawLine(transform.position, allEnemies[i].transform.position, Color.red, 2);
				}
				
				if(distance < attackRange)
				{
					if(attackTarget == null)
						attackTarget = allEnemies[i].transform;
					//If we already have a target, see if this one is closer
					else if(Vector3.Distance(attackTarget.transform.position, transform.position) > distance)
						attackTarget = allEnemies[i].transform;
				}
			}
		}
	}
	
	/// <summary>
	/// The side comes from SideMovement first, then WingedFlight, and otherwise from the sign of
	/// the parent's x scale.
	/// </summary>
	public virtual int CurrentSide()
	{
		var currentSide = 0;
		
		if(sideMovement != null)
			currentSide = sideMovement.currentSide;
		else if (wingedFlight != null)
			currentSide = wingedFlight.side;
		else
			currentSide = (int) Mathf.Sign(transform.parent.localScale.x);
		
		return currentSide;
	}
	
	/// <summary>
	/// Joins the objects tagged enemyTag with those found for each entry of enemyTags. A tag that
	/// appears twice adds its objects twice.
	/// </summary>
	public virtual void GetAllEnemies()
	{
		allEnemies = GameObject.FindGameObjectsWithTag(enemyTag);
		
		var tempArray = new Array();
		for(var i = 0; i < allEnemies.Length; i++)
			tempArray.Push(allEnemies[i]);
		
		if(enemyTags != null)
		{
			for(var i = 0; i < enemyTags.Length; i++)
			{
				var tags = GameObject.FindGameObjectsWithTag(enemyTags[i]);
				for(var i2 = 0; i2 < tags.Length; i2++)
					tempArray.Push(tags[i2]);
			}
		}
		
		allEnemies = tempArray.ToBuiltin(typeof(GameObject)) as GameObject[];
	}
}
