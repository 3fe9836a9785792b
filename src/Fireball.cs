/*
 * Each LateUpdate drains an energy budget over time, with extra losses for ground contacts and
 * water. It also spins and pulses the center and stretches the trail along the rigidbody velocity.
 * The destroy toggle is set when energy runs out, or when the fireball comes near a target or a
 * fuse. Start snapshots every Health owner and Fuse in the scene, so objects created later are
 * never checked. When destroy flips, burst prefabs spawn at the center and the GameObject is
 * destroyed.
 */
using System;
using UnityEngine;

[Serializable]
public class Fireball : MonoBehaviour
{
	public VertexColorGroups colorGroup;

	public AlphaColorGroups alphaGroups;

	public p isGrounded;

	public Rigidbody rb;

	[Space(30f)]
	public Transform center;

	public Transform trail;

	[Space(30f)]
	public Transform[] targets;

	[Space(30f)]
	public float trailFrameEvery;

	public float trailStretch;

	public float trailStretchMax;

	[Space(30f)]
	public float centerSpeed = 360f;

	public AnimationCurve centerScaleCurve;

	[Space(30f)]
	public bool dontBurst;

	public float startEnergy = 3f;

	public float bounceEnergyLoss = 0.3f;

	public float targetDestroyDist = 1f;

	public Vector3 distCheckOffset;

	public float inflictDamage = 30f;

	public AudioSource[] fireBurstSounds;

	[Space(30f)]
	public UnderWater underwater;

	public float waterEnergyLoss = 2f;

	[Space(15f)]
	public SmokeTrail smokeTrail;

	public float smokeTrail_UnderwaterAlpha = 0.5f;

	public float smokeTrail_underwaterFadeSpeed = 10f;

	public float smokeTrail_defaultFadeSpeed;

	[Space(30f)]
	public float harmlessDuration = 0.3f;

	public Transform[] ignoreList;

	[Space(30f)]
	public float lastTrailFrameTime;

	[Space(30f)]
	public float createTime;

	public ToggleBoolean destroy;

	public GameObject[] destroyPrefabs;

	public float energy;

	[Space(30f)]
	public Fuse[] fuses;

	/// <summary>
	/// Appends one transform and keeps the order. Duplicates are not filtered, and a null list
	/// becomes a one-element array.
	/// </summary>
	public virtual void AddIgnore(Transform ignore)
	{
		if (ignoreList == null)
		{
			ignoreList = new Transform[1] { ignore };
		}
		else
		{
			UnityScript.Lang.Array newIgnoreList = new UnityScript.Lang.Array();
			for (int i = 0; i < ignoreList.Length; i++)
			{
				newIgnoreList.Push(ignoreList[i]);
			}
			newIgnoreList.Push(ignore);
			ignoreList = new Transform[newIgnoreList.length];
			ignoreList = newIgnoreList.ToBuiltin(typeof(Transform)) as Transform[];
		}
	}

	public virtual void Start()
	{
		underwater = GetComponentInChildren<UnderWater>();
		smokeTrail = GetComponentInChildren<SmokeTrail>();
		if (smokeTrail != null)
		{
			smokeTrail_defaultFadeSpeed = smokeTrail.smokeFadeSpeed;
		}
		fuses = UnityEngine.Object.FindObjectsOfType<Fuse>();
		createTime = Time.time;
		colorGroup = GetComponentInChildren<VertexColorGroups>();
		alphaGroups = GetComponentInChildren<AlphaColorGroups>();
		if (rb == null)
		{
			rb = GetComponent<Rigidbody>();
		}
		if (isGrounded == null)
		{
			isGrounded = GetComponentInChildren<p>();
		}
		// Matching is by case-insensitive substring, so a child named "FireCenterGlow" counts.
		// Later matches overwrite earlier ones until both are found.
		Transform[] children = GetComponentsInChildren<Transform>();
		for (int i = 0; i < children.Length; i++)
		{
			if (children[i].name.ToLower().Contains("Center".ToLower()))
			{
				center = children[i];
			}
			if (children[i].name.ToLower().Contains("Trail".ToLower()))
			{
				trail = children[i];
			}
			if (trail != null && center != null)
			{
				break;
			}
		}
		Health[] healths = UnityEngine.Object.FindObjectsOfType<Health>();
		targets = new Transform[healths.Length];
		// A target is the Health's parent when it has one, so distances are measured from that
		// parent and ignore entries must name it.
		for (int j = 0; j < healths.Length; j++)
		{
			if (healths[j].transform.parent != null)
			{
				targets[j] = healths[j].transform.parent;
			}
			else
			{
				targets[j] = healths[j].transform;
			}
		}
		energy = startEnergy;
	}

	public virtual void LateUpdate()
	{
		if (underwater != null)
		{
			if (underwater.isUnderwater.current)
			{
				energy -= waterEnergyLoss * Time.deltaTime;
				if (smokeTrail != null)
				{
					smokeTrail.smokeFadeSpeed = smokeTrail_underwaterFadeSpeed;
					smokeTrail.startVColorAlpha = smokeTrail_UnderwaterAlpha;
				}
			}
			else if (smokeTrail != null)
			{
				smokeTrail.smokeFadeSpeed = smokeTrail_defaultFadeSpeed;
				smokeTrail.startVColorAlpha = 1f;
			}
		}
		center.RotateAround(center.position, Vector3.forward, centerSpeed * Time.deltaTime);
		center.localScale = Vector3.one * centerScaleCurve.Evaluate(Time.time);
		// Advances the first alpha frame group every trailFrameEvery seconds and wraps modulo
		// frameID.Length - 1. For example, 5 frame IDs cycle the frame through 0 to 3.
		if (Time.time > lastTrailFrameTime + trailFrameEvery)
		{
			lastTrailFrameTime = Time.time;
			if (alphaGroups != null)
			{
				alphaGroups.alphaFrameGroups[0].currentFrame++;
				alphaGroups.alphaFrameGroups[0].currentFrame %= alphaGroups.alphaFrameGroups[0].frameID.Length - 1;
			}
		}
		trail.localRotation = Quaternion.identity;
		// Points the trail along the velocity; Rad2Deg converts radians to degrees, e.g. velocity
		// (0,1) gives 90.
		trail.RotateAround(trail.position, Vector3.forward, Mathf.Atan2(rb.velocity.y, rb.velocity.x) * Mathf.Rad2Deg);
		Vector3 trailScale = trail.localScale;
		// Trail length grows with speed up to a cap: speed 10 with trailStretch 0.2 gives 2,
		// limited by trailStretchMax.
		trailScale.x = Mathf.Min(trailStretchMax, rb.velocity.magnitude * trailStretch);
		trail.localScale = trailScale;
		destroy.Update();
		if (destroy.toggledTrue)
		{
			for (int i = 0; i < destroyPrefabs.Length; i++)
			{
				GameObject burst = UnityEngine.Object.Instantiate(destroyPrefabs[i]);
				burst.transform.position = center.transform.position;
				if (fireBurstSounds != null && fireBurstSounds.Length != 0)
				{
					// Truncating Random.value times the length picks a source. It is detached and
					// given a one-second TimedDestroy so it can keep playing after the fireball is
					// gone. This happens once per burst prefab.
					int soundIndex = (int)(UnityEngine.Random.value * fireBurstSounds.Length);
					if (fireBurstSounds[soundIndex].enabled)
					{
						fireBurstSounds[soundIndex].Play();
					}
					fireBurstSounds[soundIndex].transform.parent = null;
					TimedDestroy timedDestroy = (TimedDestroy)fireBurstSounds[soundIndex].gameObject.AddComponent(typeof(TimedDestroy));
					timedDestroy.destroyTriggerTime = 1f;
				}
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// With startEnergy 3 and no water or bounce losses, energy reaches 0 after 3 seconds, and
		// the fireball bursts unless dontBurst is set.
		energy -= Time.deltaTime;
		if (isGrounded.touchedGround)
		{
			energy -= bounceEnergyLoss;
			if (fireBurstSounds != null)
			{
				fireBurstSounds[(int)(UnityEngine.Random.value * fireBurstSounds.Length)].Play();
			}
		}
		if (energy <= 0 && !dontBurst)
		{
			destroy.current = true;
		}
		if (!(Time.time <= createTime + harmlessDuration))
		{
			for (int i = 0; i < targets.Length; i++)
			{
				bool ignored = false;
				for (int j = 0; j < ignoreList.Length; j++)
				{
					if (ignoreList[j] == targets[i])
					{
						ignored = true;
						break;
					}
				}
				// Destroyed targets compare equal to null in Unity, so removed objects are
				// skipped.
				if (targets[i] == null)
				{
					ignored = true;
				}
				if (ignored)
				{
					continue;
				}
				float distance = Vector3.Distance(base.transform.position, targets[i].position + distCheckOffset);
				// A fireball already bursting (destroyed at the end of the next frame) hits no more.
				if (distance < targetDestroyDist && !destroy.current)
				{
					destroy.current = true;
					Health targetHealth = targets[i].GetComponentInChildren<Health>();
					if (targetHealth != null)
					{
						// Only the first Health under the target is damaged, and Hurt is raised
						// whenever damage lands.
						targetHealth.health -= inflictDamage;
						Hurt targetHurt = targets[i].GetComponentInChildren<Hurt>();
						if (targetHurt != null)
						{
							targetHurt.hurt.current = true;
						}
						if (fireBurstSounds != null)
						{
							fireBurstSounds[(int)(UnityEngine.Random.value * fireBurstSounds.Length)].Play();
						}
					}
				}
			}
		}
		// Fuses use the same distance and ignore harmlessDuration. Touching one lights it, enables
		// burning and bursts the fireball.
		for (int i = 0; i < fuses.Length; i++)
		{
			if (!(fuses[i] == null))
			{
				float distance = Vector3.Distance(base.transform.position, fuses[i].transform.position);
				if (distance < targetDestroyDist)
				{
					destroy.current = true;
					fuses[i].fuseOn.current = true;
					fuses[i].enableFuseBurn = true;
				}
			}
		}
	}
}
