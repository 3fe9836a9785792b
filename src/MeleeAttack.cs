/*
 * Runs a player's melee attack: a button press read in FixedUpdate picks targets and checks
 * whether the press is meant for a pickup or a door instead, and LateUpdate turns a pending attack
 * into a punch, kick, running punch or uppercut with its animation, timing, damage and knockback.
 * FindNearestEnemyInFront builds attackTargets from the enemy list cached by GetAllEnemies,
 * keeping only enemies on the facing side and in range, sorted nearest first. FixedUpdate hands
 * over to LateUpdate through performAttack, and lockAttack stays set until the attack's duration
 * ends. It can also throw one fireball per attack and shakes the camera on heavy hits.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MeleeAttack : MonoBehaviour
{
	public Animation animComp;

	public p isGrounded;

	public SideMovement sideMovement;

	public ControllerInput controller;

	public UnderWater underWater;

	public PickUpRigidbody pickRB;

	public Stamina stamina;

	public Rigidbody rb;

	/// <summary>
	/// Holds the parents of the tagged enemy objects, not the tagged objects themselves; refreshed
	/// by GetAllEnemies.
	/// </summary>
	public GameObject[] allEnemies;

	public float getAllEnemies_LastTime;

	public float disableGetEnemiesDuration = 5f;

	public string enemyTag = "Enemy";

	public Vector3 attackCenterOffset;

	public Transform attackBone;

	public Transform[] attackTargets;

	public string noThreatTag = "No Threat";

	public bool importantEnemy;

	/// <summary>
	/// Boxed int indices into allEnemies for enemies whose first child is not tagged noThreatTag.
	/// </summary>
	public UnityScript.Lang.Array importantID;

	public float attackRange;

	public float velocityIncreaseRange = 0.2f;

	public bool performAttack;

	public ToggleBoolean attacking;

	public float lastAttackTime;

	public bool lockAttack;

	public float applyForceTime;

	public float applyForceTimePunch = 0.05f;

	public float applyForceTimeKick = 0.05f;

	public float applyForceTimeUppercut = 0.15f;

	public float applyForceTimePunchRun = 0.15f;

	public float lastAttackDuration;

	public float punchDuration = 0.3f;

	public float kickDuration = 0.3f;

	public float upperCutDuration = 0.4f;

	public float punchRunDuration = 0.5f;

	public Vector2 pushSpeed = new Vector2(10, 2);

	public Vector2 pushSpeed_Punch = new Vector2(4, 2);

	public Vector2 pushSpeed_Kick = new Vector2(6, 3);

	public Vector2 pushSpeed_Uppercut = new Vector2(3, 10);

	public Vector2 pushSpeed_PunchRun = new Vector2(10, 3);

	public float pushForce = 50;

	public bool forceApplied;

	public float enemyDisableMovementTime;

	public PlayStillAnimation punchAnimation;

	public PlayStillAnimation kickAnimation;

	public PlayStillAnimation upperCutAnimation;

	public PlayStillAnimation punchRunAnimation;

	public bool punchRun;

	public float punchRunVel = 0.5f;

	public float addPunchRunVel = 4;

	public bool kick;

	public float secondaryAttackDuration = 1f;

	public bool airKick;

	/// <summary>
	/// Grows by upperCutBarAdd on each non-uppercut attack and falls by one per second in
	/// LateUpdate.
	/// </summary>
	public float upperCutBar;

	public float upperCutBarAdd = 1;

	public float activateUpperCutOn = 2;

	public bool upperCut;

	public float disableUntil;

	public bool useFrameGroups;

	public UVFrameGroups frameGroups;

	public Transform smokePrefab;

	public Vector3 smokePosition;

	public Transform punchHitEffectPrefab;

	public Vector3 punchHitEffectPosition;

	public float attackPower;

	public float attackPowerPunch = 60;

	public float attackPowerKick = 90;

	public float attackPowerUppercut = 120;

	public float attackPowerPunchRun = 120;

	public float staminaFactor;

	public bool useStaminaEffect;

	public float minStaminaF = 0.5f;

	public float multEnem_ReducePower = 5;

	public bool disableIfHurt;

	public float disableDuration;

	public Hurt characterHurt;

	/// <summary>
	/// Their summed current weights block new attacks and hits once they reach maxWeightAllowed.
	/// </summary>
	public AnimationClip[] disablingAnimations;

	public float disablingWeightCombined;

	public float maxWeightAllowed = 0.2f;

	[Space(30f)]
	public int maxMultipleHit = 3;

	public float hitTimeSeparation = 0.08f;

	public int enemyID;

	public bool checkEnemies;

	[Space(30f)]
	public bool lockPunch;

	public bool throwFireball;

	public GameObject fireballPrefab;

	public bool fireballThrown;

	public Vector3 fireballPosition;

	public Vector2 fireballSpeed = new Vector2(6, 4);

	public float fireballDamage = 150;

	public float fireballRange = 1.3f;

	public float disableFireballDuration = 1f;

	public float disableFireballUntil;

	public string catTag = "Cat";

	public float fireball_UpXMul = 0.25f;

	public float fireball_UpYMul = 6f;

	public int dontCollideWPlayer_Layer = 23;

	[Space(30f)]
	public Shakiness cameraShakiness;

	[Space(30f)]
	public OpenDoor[] allDoors;

	public float lastDoorCheck;

	public float checkNoSoonerThan = 3;

	/// <summary>
	/// Fills each missing reference from the parent's child hierarchy, so this object needs a
	/// parent.
	/// </summary>
	public virtual void Start()
	{
		if (isGrounded == null)
		{
			isGrounded = (p)transform.parent.gameObject.GetComponentInChildren(typeof(p));
		}
		if (sideMovement == null)
		{
			sideMovement = (SideMovement)transform.parent.gameObject.GetComponentInChildren(typeof(SideMovement));
		}
		if (controller == null)
		{
			controller = (ControllerInput)transform.parent.gameObject.GetComponentInChildren(typeof(ControllerInput));
		}
		if (underWater == null)
		{
			underWater = (UnderWater)transform.parent.gameObject.GetComponentInChildren(typeof(UnderWater));
		}
		if (rb == null)
		{
			rb = (Rigidbody)transform.parent.GetComponentInChildren(typeof(Rigidbody));
		}
		if (pickRB == null)
		{
			pickRB = (PickUpRigidbody)transform.parent.gameObject.GetComponentInChildren(typeof(PickUpRigidbody));
		}
		if (animComp == null)
		{
			animComp = (Animation)transform.parent.gameObject.GetComponentInChildren(typeof(Animation));
		}
		if (stamina == null)
		{
			stamina = (Stamina)transform.parent.gameObject.GetComponentInChildren(typeof(Stamina));
		}
		importantID = new UnityScript.Lang.Array();
		GetAllEnemies();
		// The camera shake is only found when the main camera has a parent; hits later use it for
		// heavy attacks.
		if (Camera.main.transform.parent != null)
		{
			cameraShakiness = (Shakiness)Camera.main.transform.parent.GetComponent(typeof(Shakiness));
		}
	}

	public virtual void FixedUpdate()
	{
		// A press starts an attack only when none is running, the hurt lockout has passed and the
		// disabling animations' combined weight is below maxWeightAllowed.
		if (!lockAttack && controller.inputButtonA.down && !(Time.time <= disableUntil) && !(disablingWeightCombined >= maxWeightAllowed))
		{
			lockAttack = true;
			controller.inputButtonA.lastDownTime = Time.time;
			FindNearestEnemyInFront();
			bool pickingUp = false;
			bool openingDoor = false;
			// With a threatening enemy in range, the press always attacks; otherwise a pickup or
			// an openable door takes it.
			if (!importantEnemy)
			{
				if (pickRB != null && (pickRB.PickUpCheck() || pickRB.isPickingUp))
				{
					pickingUp = true;
				}
				// The door list is rebuilt when it is missing or empty, or once checkNoSoonerThan
				// seconds have passed since the last search.
				if (allDoors == null || (!object.ReferenceEquals(allDoors, null) && allDoors.Length == 0) || Time.time > lastDoorCheck + checkNoSoonerThan)
				{
					lastDoorCheck = Time.time;
					allDoors = (OpenDoor[])UnityEngine.Object.FindObjectsOfType(typeof(OpenDoor));
				}
				for (int i = 0; i < allDoors.Length; i++)
				{
					if (allDoors[i].OpenCheck())
					{
						openingDoor = true;
						break;
					}
				}
			}
			// performAttack is consumed by the next LateUpdate; forceApplied is cleared so the new
			// attack can land its first hit.
			if (!pickingUp && !openingDoor)
			{
				forceApplied = false;
				performAttack = true;
				if (pickRB != null)
				{
					pickRB.Drop();
				}
				if (!lockPunch)
				{
					if (!isGrounded.isGrounded)
					{
						airKick = true;
					}
					else
					{
						airKick = false;
					}
					// An airborne press always becomes a kick.
					if (airKick)
					{
						kick = true;
					}
				}
			}
		}
	}

	public virtual void LateUpdate()
	{
		// The bar is clamped to zero only on the frame after it drops to or below zero.
		if (upperCutBar > 0)
		{
			upperCutBar -= Time.deltaTime;
		}
		else
		{
			upperCutBar = 0;
		}
		if (isGrounded.isGrounded || underWater.isUnderwater.current)
		{
			airKick = false;
		}
		// Pushes the earliest next attack disableDuration seconds past the moment this character
		// gets hurt.
		if (disableIfHurt && characterHurt.hurt.toggledTrue)
		{
			disableUntil = Time.time + disableDuration;
		}
		if (performAttack)
		{
			attacking.current = true;
			performAttack = false;
		}
		attacking.Update();
		// Setup for a new attack runs once, when attacking reports its change to true.
		if (attacking.toggledTrue)
		{
			enemyID = 0;
			checkEnemies = false;
			if (!lockPunch)
			{
				// Uppercut when the bar exceeds activateUpperCutOn or the stick is held below
				// -0.5. Example: three presses within a short time add 3 to the bar, so once it is
				// still above 2 the next press is an uppercut. The fireball is blocked for a
				// second, longer than the uppercut's hit delay.
				if (!(upperCutBar <= activateUpperCutOn) || !(controller.inputAxis.current.y >= -0.5f))
				{
					upperCut = true;
					upperCutBar = 0;
					disableFireballUntil = Time.time + 1f;
				}
				else
				{
					upperCut = false;
				}
			}
			// A grounded player moving faster than punchRunVel along x does a running punch.
			if (isGrounded.isGrounded && !(Mathf.Abs(rb.velocity.x) <= punchRunVel))
			{
				punchRun = true;
			}
			// Priority is uppercut, then kick, then running punch, then plain punch; the same
			// order picks power and push speed below.
			if (upperCut)
			{
				applyForceTime = applyForceTimeUppercut;
			}
			else if (kick)
			{
				applyForceTime = applyForceTimeKick;
			}
			else if (punchRun)
			{
				applyForceTime = applyForceTimePunchRun;
			}
			else
			{
				applyForceTime = applyForceTimePunch;
			}
			if (upperCut)
			{
				attackPower = attackPowerUppercut;
				pushSpeed = pushSpeed_Uppercut;
			}
			else if (kick)
			{
				attackPower = attackPowerKick;
				pushSpeed = pushSpeed_Kick;
			}
			else if (punchRun)
			{
				attackPower = attackPowerPunchRun;
				pushSpeed = pushSpeed_PunchRun;
			}
			else
			{
				attackPower = attackPowerPunch;
				pushSpeed = pushSpeed_Punch;
			}
			// With lockPunch set, only the punch or running-punch animation path is taken.
			if (lockPunch)
			{
				upperCut = false;
				kick = false;
			}
			if (upperCut)
			{
				upperCutAnimation.Play();
				lastAttackDuration = upperCutDuration;
			}
			else
			{
				if (!kick)
				{
					if (punchRun)
					{
						punchRunAnimation.Play();
						sideMovement.forceSkidUntil = Time.time + 0.5f;
						lastAttackDuration = punchRunDuration;
					}
					else
					{
						punchAnimation.Play();
						lastAttackDuration = punchDuration;
					}
				}
				if (kick)
				{
					kickAnimation.Play();
					lastAttackDuration = kickDuration;
				}
				// Kicks and punches alternate: after a punch the next attack is a kick, and after
				// a kick a punch.
				kick = !kick;
				upperCutBar += upperCutBarAdd;
			}
			lastAttackTime = Time.time;
		}
		// The alternation resets to a punch when more than secondaryAttackDuration seconds pass
		// since the last attack start or hit.
		if (!(Time.time <= lastAttackTime + secondaryAttackDuration))
		{
			kick = false;
		}
		// lastAttackTime moves forward with each extra hit, so a multi-hit attack lasts
		// lastAttackDuration past its final hit.
		if (!(Time.time <= lastAttackTime + lastAttackDuration))
		{
			attacking.current = false;
			fireballThrown = false;
			lockAttack = false;
		}
		if (useFrameGroups)
		{
			if (attacking.current)
			{
				frameGroups.SetFrame("Right Leg", "Side");
				if (kick || upperCut)
				{
					frameGroups.SetFrame("Eyes", "Closed");
				}
				else
				{
					frameGroups.SetFrame("Mouth", "Angry");
				}
			}
			if (attacking.toggledFalse)
			{
				frameGroups.SetFrame("Eyes", "Open");
				frameGroups.SetFrame("Mouth", "Closed");
			}
		}
		// The hit phase begins applyForceTime after lastAttackTime and is skipped while disabling
		// animations outweigh the limit.
		if (attacking.current && !(Time.time <= lastAttackTime + applyForceTime) && !(disablingWeightCombined >= maxWeightAllowed))
		{
			// At most one fireball per attack, because fireballThrown is only cleared when the
			// attack ends.
			if (throwFireball && !fireballThrown && !(Time.time <= disableFireballUntil))
			{
				fireballThrown = true;
				GameObject fireball = (GameObject)UnityEngine.Object.Instantiate(fireballPrefab);
				Vector3 position = base.transform.position + new Vector3(fireballPosition.x * -sideMovement.currentSide, fireballPosition.y, fireballPosition.z);
				fireball.transform.position = position;
				Rigidbody fireballBody = fireball.GetComponent<Rigidbody>();
				Vector3 velocity = default(Vector3);
				// Holding the stick above 0.5 throws upward: with the default speed (6, 4) the
				// velocity becomes (1.5, 24) toward the facing side, before the player's own x
				// velocity is added.
				velocity = ((!(controller.inputAxis.current.y <= 0.5f)) ? new Vector3(fireballSpeed.x * -sideMovement.currentSide * fireball_UpXMul, fireballSpeed.y * fireball_UpYMul, 0f) : new Vector3(fireballSpeed.x * -sideMovement.currentSide, fireballSpeed.y, 0f));
				velocity.x += rb.velocity.x;
				fireballBody.velocity = velocity;
				Fireball fireballScript = fireball.GetComponent<Fireball>();
				fireballScript.AddIgnore(base.transform.parent);
				fireballScript.targetDestroyDist = fireballRange;
				disableFireballUntil = Time.time + disableFireballDuration;
				fireballScript.inflictDamage = fireballDamage;
				fireball.layer = dontCollideWPlayer_Layer;
				// The fireball ignores the thrower's parent and every object tagged catTag.
				GameObject[] cats = GameObject.FindGameObjectsWithTag(catTag);
				for (int i = 0; i < cats.Length; i++)
				{
					fireballScript.AddIgnore(cats[i].transform);
				}
			}
			if (!forceApplied)
			{
				forceApplied = true;
				// Targets are searched again at the first hit, so enemies that moved since the
				// press are used.
				if (!checkEnemies)
				{
					FindNearestEnemyInFront();
					checkEnemies = true;
				}
				// While more targets remain, the hit is re-armed hitTimeSeparation later. Example
				// with three targets: hits land at applyForceTime, then 0.08 s and 0.16 s after
				// the first.
				if (enemyID + 1 < attackTargets.Length)
				{
					lastAttackTime = Time.time;
					applyForceTime = hitTimeSeparation;
					forceApplied = false;
				}
				if (!object.ReferenceEquals(attackTargets, null) && enemyID < attackTargets.Length && !(attackTargets[enemyID] == null))
				{
					if (upperCut || punchRun)
					{
						cameraShakiness.lowQuake = true;
					}
					Rigidbody targetBody = attackTargets[enemyID].GetComponent<Rigidbody>();
					if (targetBody != null)
					{
						// Push direction follows -currentSide, the same facing sign used for the
						// attack center and spawn offsets.
						Vector3 pushVelocity = new Vector3(pushSpeed.x * -sideMovement.currentSide, pushSpeed.y, 0f);
						PhysicsUtility.ApplyForceForVelocity(targetBody, pushVelocity, pushForce);
					}
					Vector3 smokeSpawnPosition = base.transform.position + new Vector3(smokePosition.x * -sideMovement.currentSide, smokePosition.y, smokePosition.z);
					UnityEngine.Object.Instantiate(smokePrefab, smokeSpawnPosition, Quaternion.identity);
					Vector3 hitEffectSpawnPosition = base.transform.position + new Vector3(punchHitEffectPosition.x * -sideMovement.currentSide, punchHitEffectPosition.y, punchHitEffectPosition.z);
					Transform hitEffect = (Transform)UnityEngine.Object.Instantiate(punchHitEffectPrefab, hitEffectSpawnPosition, Quaternion.identity);
					// Flips the hit effect's x scale to match the current side.
					float scaleX = hitEffect.localScale.x * sideMovement.currentSide;
					Vector3 localScale = hitEffect.localScale;
					localScale.x = scaleX;
					hitEffect.localScale = localScale;
					SideMovement enemySideMovement = (SideMovement)attackTargets[enemyID].GetComponent(typeof(SideMovement));
					JumpSwim jumpSwim = (JumpSwim)attackTargets[enemyID].GetComponent(typeof(JumpSwim));
					BasicAttackAI basicAttackAI = (BasicAttackAI)attackTargets[enemyID].GetComponent(typeof(BasicAttackAI));
					if (enemySideMovement != null)
					{
						// Movement, jumping and AI of the hit enemy are all paused for
						// enemyDisableMovementTime.
						enemySideMovement.disableMovementUntil = Time.time + enemyDisableMovementTime;
					}
					if (jumpSwim != null)
					{
						jumpSwim.disableJumpUntil = Time.time + enemyDisableMovementTime;
					}
					if (basicAttackAI != null)
					{
						basicAttackAI.disableUntil = Time.time + enemyDisableMovementTime;
					}
					Health enemyHealth = attackTargets[enemyID].gameObject.GetComponentInChildren<Health>();
					if (enemyHealth != null)
					{
						staminaFactor = 1f;
						if (stamina != null && useStaminaEffect)
						{
							// Stamina scales damage but never below minStaminaF. Example: stamina
							// 40 of 100 gives 0.4, raised to 0.5.
							staminaFactor = stamina.stamina / stamina.maxStamina;
							staminaFactor = Mathf.Max(staminaFactor, minStaminaF);
						}
						// Each later target takes multEnem_ReducePower less. Example: a punch at
						// power 60 with factor 0.5 deals 30 to the nearest target and 25 to the
						// second, never below zero.
						enemyHealth.health -= Mathf.Max(0f, attackPower * staminaFactor - multEnem_ReducePower * enemyID);
						enemyHealth.healthLossText_ManualSide = true;
						// The damage text side is the opposite sign of the parent's x scale.
						enemyHealth.healthLossText_Side = (int)(0f - Mathf.Sign(base.transform.parent.localScale.x));
					}
					Hurt hurt = (Hurt)attackTargets[enemyID].gameObject.GetComponentInChildren(typeof(Hurt));
					if (hurt != null)
					{
						hurt.hurt.current = true;
					}
					PickUpRigidbody pickUpRigidbody = (PickUpRigidbody)attackTargets[enemyID].gameObject.GetComponentInChildren(typeof(PickUpRigidbody));
					// A hit enemy releases what it is carrying unless it grabs tightly.
					if (pickUpRigidbody != null && pickUpRigidbody.isPickingUp && !pickUpRigidbody.grabTight)
					{
						pickUpRigidbody.Drop();
					}
				}
				enemyID++;
			}
			// The running punch adds addPunchRunVel to the player's x speed toward the facing side
			// once per attack, since punchRun is cleared here.
			if (punchRun)
			{
				punchRun = false;
				float velocityX = rb.velocity.x - addPunchRunVel * sideMovement.currentSide;
				Vector3 bodyVelocity = rb.velocity;
				bodyVelocity.x = velocityX;
				rb.velocity = bodyVelocity;
			}
		}
		// Recomputed at the end of every LateUpdate, so the next FixedUpdate and hit check use
		// this frame's animation weights.
		disablingWeightCombined = 0f;
		if (!(animComp == null) && !object.ReferenceEquals(disablingAnimations, null))
		{
			int i = 0;
			while (i < disablingAnimations.Length)
			{
				disablingWeightCombined += animComp[disablingAnimations[i].name].weight;
				i++;
			}
		}
	}

	/// <summary>
	/// Fills attackTargets with enemies on the facing side and in range, nearest first, and sets
	/// importantEnemy when any of them is threatening.
	/// </summary>
	public virtual void FindNearestEnemyInFront()
	{
		// The enemy list is reused for disableGetEnemiesDuration seconds before it is searched
		// again.
		if (object.ReferenceEquals(allEnemies, null) || !(Time.time <= getAllEnemies_LastTime + disableGetEnemiesDuration))
		{
			GetAllEnemies();
			getAllEnemies_LastTime = Time.time;
		}
		importantEnemy = false;
		UnityScript.Lang.Array targets = new UnityScript.Lang.Array();
		UnityScript.Lang.Array distances = new UnityScript.Lang.Array();
		int count = 0;
		for (int i = 0; i < allEnemies.Length; i++)
		{
			if (allEnemies[i] == null)
			{
				continue;
			}
			// An enemy counts as in front when the sign of player x minus enemy x equals
			// currentSide, so it lies toward -currentSide.
			int side = (int)Mathf.Sign(base.transform.position.x - allEnemies[i].transform.position.x);
			if (side != sideMovement.currentSide)
			{
				continue;
			}
			float distance = default(float);
			Transform origin = null;
			origin = ((!(attackBone != null)) ? base.transform : attackBone);
			// The reach is measured from the attack bone when set, else from this transform,
			// shifted by attackCenterOffset toward the facing side.
			Vector3 attackCenter = origin.position + new Vector3(attackCenterOffset.x * -sideMovement.currentSide, attackCenterOffset.y, attackCenterOffset.z);
			EnemyCenter enemyCenter = (EnemyCenter)allEnemies[i].GetComponentInChildren(typeof(EnemyCenter));
			// Distance is taken to the enemy's EnemyCenter target bone when it has one, else to
			// its root.
			distance = ((!(enemyCenter != null)) ? Vector3.Distance(attackCenter, allEnemies[i].transform.position) : Vector3.Distance(attackCenter, enemyCenter.targetBone.position));
			// Reach grows with speed. Example: attackRange 1 at speed 5 with factor 0.2 gives
			// reach 2.
			if (!(distance >= attackRange + rb.velocity.magnitude * velocityIncreaseRange))
			{
				targets.Add(allEnemies[i].transform);
				distances.Add(distance);
				count++;
				if (!importantEnemy)
				{
					// Index i is compared with the indices stored in importantID, which share
					// allEnemies' order.
					for (int j = 0; j < importantID.length; j++)
					{
						int id = RuntimeServices.UnboxInt32(importantID[j]);
						if (id == i)
						{
							importantEnemy = true;
						}
					}
				}
				if (count > maxMultipleHit)
				{
					break;
				}
			}
		}
		// Sorts ascending by distance: each out-of-order pair is swapped in both lists and the
		// scan restarts from the start by setting k to -1.
		for (int k = 0; k < targets.length - 1; k++)
		{
			float currentDistance = RuntimeServices.UnboxSingle(distances[k]);
			float nextDistance = RuntimeServices.UnboxSingle(distances[k + 1]);
			if (!(currentDistance <= nextDistance))
			{
				object currentObject = targets[k];
				if (!(currentObject is Transform))
				{
					currentObject = RuntimeServices.Coerce(currentObject, typeof(Transform));
				}
				Transform currentTarget = (Transform)currentObject;
				object nextObject = targets[k + 1];
				if (!(nextObject is Transform))
				{
					nextObject = RuntimeServices.Coerce(nextObject, typeof(Transform));
				}
				Transform nextTarget = (Transform)nextObject;
				targets[k + 1] = currentTarget;
				targets[k] = nextTarget;
				distances[k + 1] = currentDistance;
				distances[k] = nextDistance;
				k = -1;
			}
		}
		// An empty result gives an empty array, so no hit is applied.
		attackTargets = (Transform[])targets.ToBuiltin(typeof(Transform));
	}

	/// <summary>
	/// Rebuilds the enemy list and importantID together, keeping indices aligned between them.
	/// </summary>
	public virtual void GetAllEnemies()
	{
		if (object.ReferenceEquals(importantID, null))
		{
			importantID = new UnityScript.Lang.Array();
		}
		importantID.Clear();
		allEnemies = GameObject.FindGameObjectsWithTag(enemyTag);
		for (int i = 0; i < allEnemies.Length; i++)
		{
			bool noThreat = false;
			// An enemy is marked as no threat only when its first child carries noThreatTag.
			if (allEnemies[i].transform.childCount > 0 && allEnemies[i].transform.GetChild(0).tag == noThreatTag)
			{
				noThreat = true;
			}
			if (!noThreat)
			{
				importantID.Add(i);
			}
			// Each tagged object is replaced by its parent's GameObject, so tagged enemies need a
			// parent.
			allEnemies[i] = allEnemies[i].transform.parent.gameObject;
		}
	}

	public virtual void Main()
	{
	}
}
