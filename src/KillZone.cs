/*
 * Lowers the health of cached Health components whose positions fall inside a box, and can freeze
 * the body or force a fake destruction once health reaches zero. LateUpdate first refreshes the
 * target list on a timer and after a delayed toggle request, then scans every cached target. A
 * null entry in the cache triggers a fresh search and a restarted scan. killedThisFrame is cleared
 * at the start of each scan and set by any kill during it.
 */
using System;
using UnityEngine;

[Serializable]
public class KillZone : MonoBehaviour
{
	public bool useTransformCenter;
	public Bounds bounds;
	public bool debug;
	public Health[] healthComps;
	public float slowlyKillRate;
	public bool freezePlayer;
	public float freezeDrag;
	public ToggleBoolean getTargets;
	public float getTargetsDelay;
	public Timer getTargetsTimer;
	public ToggleBoolean killedThisFrame;
	public bool forceExplode;
	public bool onlyEnemies;
	public string enemyTag;
	[NonSerialized]
	public static float arbitraryTimerVal = 4f;
	public KillZone()
	{
		this.freezeDrag = 10f;
		this.getTargetsDelay = 0.3f;
		this.enemyTag = "Enemy";
	}
	
	public virtual void Start()
	{
		this.GetTargets();
		if (this.getTargetsTimer.every == 0)
		{
			this.getTargetsTimer.every = KillZone.arbitraryTimerVal;
		}
		return;
	}
	
	public virtual void GetTargets()
	{
		if (this.onlyEnemies)
		{
			GameObject[] enemies = GameObject.FindGameObjectsWithTag(this.enemyTag);
			UnityScript.Lang.Array found = new UnityScript.Lang.Array();
			for (int i = 0; i < enemies.Length; i++)
			{
				// Health is looked up among the children of the tagged object's parent, and
				// objects that have none are left out.
				Health component = enemies[i].transform.parent.GetComponentInChildren<Health>();
				if (!(component == null))
				{
					found.Push(component);
				}
			}
			this.healthComps = (Health[])found.ToBuiltin(typeof(Health));
		}
		else
		{
			this.healthComps = UnityEngine.Object.FindObjectsOfType<Health>();
		}
		return;
	}
	
	public virtual void LateUpdate()
	{
		this.getTargetsTimer.Update();
		if (this.getTargetsTimer.current)
		{
			this.GetTargets();
		}
		this.getTargets.Update();
		// A request raised on getTargets is served only after getTargetsDelay has passed since it
		// turned true, and is then cleared.
		if (this.getTargets.current && Time.time > this.getTargets.toggledTrueTime + this.getTargetsDelay)
		{
			this.GetTargets();
			this.getTargets.current = false;
		}
		this.UpdateHealthComps();
		return;
	}
	
	public virtual void UpdateHealthComps()
	{
		this.killedThisFrame.current = false;
		for (int i = 0; i < this.healthComps.Length; i++)
		{
			if (this.healthComps[i] == null)
			{
				this.GetTargets();
				this.UpdateHealthComps();
				break;
			}
			else
			{
				if (!(this.healthComps[i] == null))
				{
					if (this.useTransformCenter)
					{
						// The box is moved into world space only for the test and restored
						// afterwards, so bounds keeps its local offset. For example, centre
						// (0,1,0) on an object at (10,0,0) tests around (10,1,0).
						Vector3 center = this.bounds.center;
						this.bounds.center += this.transform.position;
						if (this.bounds.Contains(this.healthComps[i].transform.position))
						{
							this.Kill(this.healthComps[i]);
						}
						this.bounds.center = center;
					}
					else
					{
						if (this.bounds.Contains(this.healthComps[i].transform.position))
						{
							this.Kill(this.healthComps[i]);
						}
					}
				}
			}
		}
		this.killedThisFrame.Update();
		return;
	}
	
	public virtual void Kill(Health h)
	{
		// A positive rate drains health over time, so a rate of 50 at a 0.02 frame time removes 1
		// per frame; otherwise death is instant.
		if (this.slowlyKillRate > 0)
		{
			h.health -= this.slowlyKillRate * Time.deltaTime;
		}
		else
		{
			h.health = 0;
		}
		if (h.health <= 0)
		{
			this.killedThisFrame.current = true;
			if (this.freezePlayer)
			{
				this.FreezePlayer(h);
			}
			if (this.forceExplode && !h.destroyOnDeath)
			{
				h.FakeDestroy();
			}
		}
		return;
	}
	
	public virtual void FreezePlayer(Health healthComp)
	{
		Rigidbody rigidbody = (Rigidbody)healthComp.transform.parent.GetComponent(typeof(Rigidbody));
		if (!(rigidbody == null))
		{
			rigidbody.useGravity = false;
			rigidbody.drag = this.freezeDrag;
		}
		return;
	}
	
	public virtual void OnDrawGizmosSelected()
	{
	}
}
