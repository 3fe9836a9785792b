/*
 * Tracks stamina for a character. Stamina recharges out of water after a pause following a drop,
 * and drains underwater unless fish is set. Each melee attack start costs a fixed amount, less
 * underwater. At zero stamina underwater, health drops on each noAirDamageTimer tick and drown
 * bubbles spawn at the head bone. Falling to lowStaPct of the maximum forces sweat drops and
 * briefly shows a worried face, which is reset once stamina has recovered long enough. Start finds
 * the helper components under the parent, which must exist.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class Stamina : MonoBehaviour
{
	public bool autoFindComponents = true;

	public SweatDropsParticles sweatDrops;

	public UVFrameGroups frameGroups;

	public Health health;

	public float stamina = 100f;

	public float previousStamina;

	public ToggleBoolean staminaReduce;

	public ToggleBoolean noStamina;

	public float waitBeforeRechargeDuration = 0.5f;

	public bool storemaxStamina = true;

	public float maxStamina;

	public float lowStaPct = 0.5f;

	public float rechargeRate = 20f;

	public FloatLerp breatheRecharge;

	public float breatheRecharge_Amount = 50f;

	public float holdBreathRate = 5f;

	public float noAirDamage = 30f;

	public Timer noAirDamageTimer;

	public MeleeAttack meleeAttack;

	public MeleeAttackSimple meleeAttackS;

	public float staminaPerAttack = 5f;

	public float staminaPerAttack_Underwater = 2f;

	public float disableWhenTiredDuration = 1f;

	public float sweatDuration = 2f;

	public float worriedFaceDuration = 2f;

	public bool faceIsWorried;

	public bool fish;

	public UnderWater underwater;

	public GameObject drownBubblesPrefab;

	public GameObject headBone;

	public string headBoneName = "Head";

	public virtual void Start()
	{
		if (autoFindComponents)
		{
			sweatDrops = (SweatDropsParticles)transform.parent.GetComponentInChildren(typeof(SweatDropsParticles));
			frameGroups = (UVFrameGroups)transform.parent.GetComponentInChildren(typeof(UVFrameGroups));
			underwater = (UnderWater)transform.parent.GetComponentInChildren(typeof(UnderWater));
			health = (Health)transform.parent.GetComponentInChildren(typeof(Health));
		}
		if (storemaxStamina)
		{
			// The inspector value of stamina therefore sets the ceiling.
			maxStamina = stamina;
		}
		meleeAttack = (MeleeAttack)transform.parent.GetComponentInChildren(typeof(MeleeAttack));
		meleeAttackS = (MeleeAttackSimple)transform.parent.GetComponentInChildren(typeof(MeleeAttackSimple));
		if (noAirDamageTimer.every == 0)
		{
			noAirDamageTimer.every = 4f;
		}
		if (breatheRecharge.speed == 0)
		{
			breatheRecharge.speed = 1f;
		}
		if (drownBubblesPrefab == null)
		{
			drownBubblesPrefab = (GameObject)Resources.Load("Prefabs/Effects/Effects Prefabs/Underwater Bubbles", typeof(GameObject));
		}
		headBone = FindUtility.FindWithNameInObjChildren_Contains(transform.parent.gameObject, headBoneName);
	}

	public virtual void Update()
	{
		noAirDamageTimer.Update();
		// Damage needs the character underwater, stamina at or below 0 and a noAirDamageTimer tick
		// in the same frame.
		if (underwater != null && underwater.isUnderwater.current && !(stamina > 0f) && noAirDamageTimer.current)
		{
			health.health = health.health - noAirDamage;
			if (drownBubblesPrefab != null && headBone != null)
			{
				GameObject bubbles = (GameObject)UnityEngine.Object.Instantiate(drownBubblesPrefab);
				bubbles.transform.position = headBone.transform.position;
			}
		}
		if (health.godMode)
		{
			stamina = maxStamina;
		}
		// previousStamina is saved before the attack costs are subtracted. So on the next frame an
		// attack registers as a drop and restarts the recharge wait. The underwater drain happens
		// before that save and does not register.
		if (!(stamina >= previousStamina))
		{
			staminaReduce.current = true;
		}
		else
		{
			staminaReduce.current = false;
		}
		staminaReduce.Update();
		// On surfacing, breatheRecharge jumps to breatheRecharge_Amount and is then advanced by
		// Lerp; its current value adds to rechargeRate below.
		if (underwater != null && underwater.isUnderwater.toggledFalse)
		{
			breatheRecharge.current = breatheRecharge_Amount;
		}
		breatheRecharge.Lerp();
		if (underwater == null || !underwater.isUnderwater.current || fish)
		{
			// Recharge waits waitBeforeRechargeDuration after the latest drop. Example: with rate
			// 20 and a boost of 50, stamina rises 70 per second, or 35 in half a second.
			if (!(Time.time <= staminaReduce.toggledTrueTime + waitBeforeRechargeDuration))
			{
				stamina = Mathf.MoveTowards(stamina, maxStamina, Time.deltaTime * (rechargeRate + breatheRecharge.current));
			}
		}
		else
		{
			// With the default holdBreathRate of 5, a full 100 stamina empties in 20 s.
			stamina = Mathf.MoveTowards(stamina, 0f, Time.deltaTime * holdBreathRate);
		}
		previousStamina = stamina;
		// toggledTrue marks the frame an attack starts. The cost is skipped at zero, but one cost
		// can still take stamina below zero, e.g. 3 minus 5 gives -2.
		if (meleeAttack != null && meleeAttack.attacking.toggledTrue && !(stamina <= 0f))
		{
			if (underwater.isUnderwater.current)
			{
				stamina -= staminaPerAttack_Underwater;
			}
			else
			{
				stamina -= staminaPerAttack;
			}
		}
		if (meleeAttackS != null && meleeAttackS.attacking.toggledTrue && !(stamina <= 0f))
		{
			if (underwater.isUnderwater.current)
			{
				stamina -= staminaPerAttack_Underwater;
			}
			else
			{
				stamina -= staminaPerAttack;
			}
		}
		// With lowStaPct 0.5 and a maximum of 100, any stamina at or below 50 counts as noStamina.
		if (!(stamina > maxStamina * lowStaPct))
		{
			noStamina.current = true;
		}
		else
		{
			noStamina.current = false;
		}
		noStamina.Update();
		if (noStamina.toggledTrue && sweatDrops != null)
		{
			sweatDrops.forceSweatDropUntil = Time.time + sweatDuration;
		}
		// The worried frames are set by index only within worriedFaceDuration of noStamina turning
		// on; the reset below uses frame names and waits the same duration after it turns off.
		if (!(Time.time >= noStamina.toggledTrueTime + worriedFaceDuration) && noStamina.current && frameGroups != null)
		{
			frameGroups.SetFrame(0, 3);
			if (!underwater.isUnderwater.current)
			{
				frameGroups.SetFrame(1, 3);
			}
			faceIsWorried = true;
		}
		if (!(Time.time <= noStamina.toggledFalseTime + worriedFaceDuration) && !noStamina.current && faceIsWorried && frameGroups != null)
		{
			frameGroups.SetFrame("Eyes", "Closed");
			if (!underwater.isUnderwater.current)
			{
				frameGroups.SetFrame("Mouth", "Closed");
			}
			faceIsWorried = false;
		}
	}

	public virtual void RestoreStamina()
	{
		stamina = maxStamina;
	}
}
