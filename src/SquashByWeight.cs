/*
 * Reacts when something lands on top of this object. The squash physics receives an impulse, the
 * face blinks, sweat drops are forced, a random squeak may play and health may drop.
 * OnCollisionEnter acts only when at least one contact lies above the collider's top plus
 * lowerMaxBounds and relativeVelocity.y is negative. Each helper is looked up once in Start and
 * skipped when absent.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class SquashByWeight : MonoBehaviour
{
	public float lowerMaxBounds = -0.1f;

	public SquashPhysics squashPhysics;

	public float weightSquashMultiplier = 20f;

	public FaceAnim blink;

	public SweatDropsParticles sweatDrops;

	public float sweatDuration = 0.4f;

	public AudioSource[] squeakSounds;

	public float minSqueakVelocity = 8f;

	public float disableSqueakSoundUntil;

	public float disableSqueakFor = 1f;

	public Health health;

	public float damageFromWeight;

	public bool damageExp;

	public float minDamage = 5f;

	public bool debug;

	public virtual void Start()
	{
		squashPhysics = (SquashPhysics)GetComponentInChildren(typeof(SquashPhysics));
		blink = (FaceAnim)GetComponentInChildren(typeof(FaceAnim));
		sweatDrops = (SweatDropsParticles)GetComponentInChildren(typeof(SweatDropsParticles));
		health = GetComponentInChildren<Health>();
	}

	public virtual void Update()
	{
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		bool contactOnTop = false;
		// topY is the collider's world-space top shifted by lowerMaxBounds, so the default -0.1
		// accepts contacts within 0.1 units below the top.
		float topY = GetComponent<Collider>().bounds.max.y + lowerMaxBounds;
		for (int i = 0; i < collision.contacts.Length; i++)
		{
			if (!(collision.contacts[i].point.y <= topY))
			{
				contactOnTop = true;
			}
		}
		if (!contactOnTop || collision.relativeVelocity.y >= 0.0)
		{
			return;
		}
		if (squashPhysics != null)
		{
			// This is assigned rather than added, so of two hits before SquashPhysics consumes it
			// only the later counts; e.g. relativeVelocity.y -2 with multiplier 20 gives 40.
			squashPhysics.externalSquashInput = (0f - collision.relativeVelocity.y) * weightSquashMultiplier;
		}
		if (blink != null)
		{
			blink.blinking.B.current = true;
		}
		if (sweatDrops != null)
		{
			sweatDrops.forceSweatDropUntil = Time.time + sweatDuration;
		}
		// A squeak needs relativeVelocity.y below -minSqueakVelocity (e.g. -9 against the default
		// 8) and at least disableSqueakFor seconds since the last squeak.
		if (!RuntimeServices.EqualityOperator(squeakSounds, null) && !(Time.time <= disableSqueakSoundUntil) && squeakSounds.Length > 0 && !(collision.relativeVelocity.y >= 0f - minSqueakVelocity))
		{
			squeakSounds[(int)(UnityEngine.Random.value * squeakSounds.Length)].Play();
			disableSqueakSoundUntil = Time.time + disableSqueakFor;
		}
		if (!(health != null) || !(collision.relativeVelocity.y < 0f))
		{
			return;
		}
		// Damage scales with downward speed, e.g. speed 3 and damageFromWeight 2 give 6, or 36
		// when damageExp squares it; it is applied only above minDamage, so with the default 5, 6
		// passes and 5 does not.
		float damage = (0f - collision.relativeVelocity.y) * damageFromWeight;
		if (damageExp)
		{
			damage *= damage;
		}
		if (!(damage <= minDamage))
		{
			health.health = health.health - damage;
		}
	}

	/// <summary>
	/// When debug is on, draws the topY threshold as a 2-unit red line starting one unit left of
	/// this object.
	/// </summary>
	public virtual void OnDrawGizmosSelected()
	{
		if (debug)
		{
			float topY = GetComponent<Collider>().bounds.max.y + lowerMaxBounds;
			Debug.DrawRay(new Vector3(base.transform.position.x - 1f, topY, base.transform.position.z), new Vector3(2f, 0f, 0f), Color.red);
		}
	}
}
