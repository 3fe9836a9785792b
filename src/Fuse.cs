/*
 * While fuseOn is true, currentFuse rises from 0 to 1 at burnRate per second. It slides the
 * texture's x offset and scrubs a sparks animation, while a frame timer cycles vertical texture
 * frames. A full fuse turns itself off and, with enableDestroy, explodes. The explosion spawns
 * prefabs and sounds at bombObj, pushes every rigidbody and damages Health objects in range with
 * linear falloff, then destroys bombObj. A magic fuse instead burns back down toward 0 while
 * unlit.
 */
using System;
using UnityEngine;

[Serializable]
public class Fuse : MonoBehaviour
{
	public Renderer rend;

	public string propName = "_MainTex";

	public int horizontalFrameCount = 4;

	public ToggleBoolean fuseOn;

	public Timer frameTimer;

	public int currentFrame;

	public float fuseFullOffset;

	public float fuseEmptyOffset = 1f;

	public float currentFuse;

	public float previousFuse;

	public bool enableFuseBurn = true;

	public float burnRate = 0.2f;

	public GameObject sparks;

	public Animation sparksAnim;

	public AnimationClip sparkFuseAnim;

	public ParticleEmitter sparksPart;

	public SmokeTrail smokeTrail;

	public PickableRigidbody turnOnByDropping;

	public bool enableDestroy = true;

	public GameObject bombObj;

	public ToggleBoolean destroy;

	public GameObject[] destroyPrefabs;

	public AudioSource[] explodeSound;

	public float[] multiplyPrefabSize;

	public AudioSource fuseSound;

	public bool quake = true;

	public float explosionRadius = 4f;

	public float explosionForce = 2000f;

	public float upMod = 1f;

	public float damage = 150f;

	public float hurtDamage = 30f;

	public SetFrameBounds scary;

	[Space(30f)]
	public bool magicFuse;

	public float growBackDelay = 1f;

	public float growBackRate = 0.6f;

	[Space(10f)]
	public AudioSource growBackSound;

	public bool playGrowBackSound;

	[Space(10f)]
	public EnemyKeepDistance keepDist;

	public virtual void SetFrame(int frame)
	{
		// Each frame moves one slice down: with 4 frames, frame 2 gives an offset of -0.5.
		float frameOffset = (0f - 1f / (float)horizontalFrameCount) * (float)frame;
		Vector2 mainTextureOffset = rend.material.mainTextureOffset;
		mainTextureOffset.y = frameOffset;
		rend.material.mainTextureOffset = mainTextureOffset;
		// A zero timer interval is replaced by 0.05 seconds.
		if (frameTimer.every == 0f)
		{
			frameTimer.every = 0.05f;
		}
	}

	public virtual void Start()
	{
		rend = GetComponent<Renderer>();
		if (sparks != null)
		{
			sparksAnim = sparks.GetComponent<Animation>();
			sparksPart = sparks.GetComponent<ParticleEmitter>();
			sparksPart.emit = false;
		}
		if (smokeTrail == null)
		{
			smokeTrail = GetComponentInChildren<SmokeTrail>();
		}
	}

	public virtual void Update()
	{
		// Defaults the object to destroy to the parent, so a fuse child removes its whole bomb.
		if (bombObj == null)
		{
			if (base.transform.parent != null)
			{
				bombObj = base.transform.parent.gameObject;
			}
			else
			{
				bombObj = base.gameObject;
			}
		}
		if (keepDist != null)
		{
			// Enemies keep their distance only while the fuse is lit, using last frame's state.
			keepDist.disable = !fuseOn.current;
		}
		fuseOn.Update();
		// Regrowth starts growBackDelay after the last lighting; lit at 10 s with a delay of 1, it
		// regrows from 11 s while unlit. The sound plays once per extinguish, re-armed by
		// toggledFalse below.
		if (magicFuse && !fuseOn.current && !(Time.time <= fuseOn.toggledTrueTime + growBackDelay))
		{
			currentFuse = Mathf.MoveTowards(currentFuse, 0f, growBackRate * Time.deltaTime);
			if (growBackSound != null && playGrowBackSound)
			{
				playGrowBackSound = false;
				growBackSound.Play();
			}
		}
		// The material is touched only when currentFuse changes, not every frame.
		if (currentFuse != previousFuse)
		{
			previousFuse = currentFuse;
			float fuseOffset = Mathf.Lerp(fuseFullOffset, fuseEmptyOffset, currentFuse);
			Vector2 mainTextureOffset = rend.material.mainTextureOffset;
			mainTextureOffset.x = fuseOffset;
			rend.material.mainTextureOffset = mainTextureOffset;
			if (sparksAnim != null)
			{
				sparksAnim[sparkFuseAnim.name].enabled = true;
				sparksAnim[sparkFuseAnim.name].weight = 1f;
				sparksAnim[sparkFuseAnim.name].normalizedTime = currentFuse;
			}
		}
		if (fuseOn.current)
		{
			frameTimer.Update();
			if (frameTimer.current)
			{
				currentFrame++;
				// Wraps to 1, not 0, because frame 0 is shown only when the fuse goes out.
				if (currentFrame >= horizontalFrameCount)
				{
					currentFrame = 1;
				}
				SetFrame(currentFrame);
			}
			if (enableFuseBurn)
			{
				currentFuse = Mathf.MoveTowards(currentFuse, 1f, burnRate * Time.deltaTime);
			}
			if (fuseSound != null)
			{
				// Fades the sound in over about 0.1 seconds from the zero volume set when lit.
				fuseSound.volume = Mathf.MoveTowards(fuseSound.volume, 1f, Time.deltaTime * 10f);
			}
			if (!(currentFuse < 1f))
			{
				fuseOn.current = false;
			}
		}
		if (fuseOn.toggledTrue)
		{
			if (fuseSound != null)
			{
				fuseSound.Play();
				fuseSound.volume = 0f;
			}
			if (sparksPart != null)
			{
				sparksPart.emit = true;
			}
			if (smokeTrail != null)
			{
				smokeTrail.emit = true;
			}
			if (scary != null)
			{
				scary.enabled = true;
			}
		}
		if (fuseOn.toggledFalse)
		{
			playGrowBackSound = true;
			if (fuseSound != null)
			{
				fuseSound.Stop();
				fuseSound.volume = 0f;
			}
			if (sparksPart != null)
			{
				sparksPart.emit = false;
			}
			if (smokeTrail != null)
			{
				smokeTrail.emit = false;
			}
			SetFrame(0);
			if (scary != null)
			{
				scary.enabled = false;
			}
		}
		if (turnOnByDropping != null && turnOnByDropping.beingPicked.toggledFalse)
		{
			fuseOn.current = true;
		}
		// Exact equality works because MoveTowards lands exactly on 1.
		if (enableDestroy && currentFuse == 1f)
		{
			destroy.current = true;
		}
		destroy.Update();
		if (destroy.toggledTrue)
		{
			if (quake)
			{
				Shakiness shakiness = null;
				if (UnityEngine.Camera.main.transform.parent != null)
				{
					shakiness = (Shakiness)UnityEngine.Camera.main.transform.parent.GetComponent(typeof(Shakiness));
				}
				if (shakiness != null)
				{
					shakiness.highQuake = true;
				}
			}
			for (int i = 0; i < destroyPrefabs.Length; i++)
			{
				GameObject explosion = UnityEngine.Object.Instantiate(destroyPrefabs[i]);
				explosion.transform.position = bombObj.transform.position;
				if (multiplyPrefabSize != null && i < multiplyPrefabSize.Length && multiplyPrefabSize[i] != 0f)
				{
					explosion.transform.localScale *= multiplyPrefabSize[i];
				}
				if (explodeSound != null && explodeSound.Length != 0)
				{
					int soundIndex = (int)(UnityEngine.Random.value * (float)explodeSound.Length);
					if (explodeSound[soundIndex].enabled)
					{
						explodeSound[soundIndex].Play();
					}
					explodeSound[soundIndex].transform.parent = null;
					TimedDestroy timedDestroy = (TimedDestroy)explodeSound[soundIndex].gameObject.AddComponent(typeof(TimedDestroy));
					timedDestroy.destroyTriggerTime = 1f;
				}
			}
			// Unity weakens the force with distance out to explosionRadius, centered on the fuse
			// rather than bombObj.
			Rigidbody[] bodies = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
			for (int j = 0; j < bodies.Length; j++)
			{
				bodies[j].AddExplosionForce(explosionForce, base.transform.position, explosionRadius, upMod);
			}
			Health[] healths = UnityEngine.Object.FindObjectsOfType<Health>();
			for (int j = 0; j < healths.Length; j++)
			{
				float distance = Vector3.Distance(base.transform.position, healths[j].transform.position);
				if (distance < explosionRadius)
				{
					// Linear falloff: 150 damage at 1 unit of a 4-unit radius deals 112.5. Hurt is
					// raised only above hurtDamage and only when the Health has a parent.
					float falloff = 1f - distance / explosionRadius;
					float dealtDamage = damage * falloff;
					healths[j].health -= dealtDamage;
					if (!(dealtDamage <= hurtDamage) && healths[j].transform.parent != null)
					{
						Hurt hurt = healths[j].transform.parent.GetComponentInChildren<Hurt>();
						if (hurt != null)
						{
							hurt.hurt.current = true;
						}
					}
				}
			}
			UnityEngine.Object.Destroy(bombObj);
		}
	}
}
