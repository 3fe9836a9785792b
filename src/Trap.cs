/*
 * Proximity trap with two phases that never reset. Once any Health comes within radius it plays
 * the trigger animation; after damageDelay it damages, once, every Health still within radius.
 */
using UnityEngine;

[System.Serializable]
public class Trap : MonoBehaviour
{
	public TriggerAnimation triggerAnim;
	public float radius;
	public float damage = 100;
	public Health[] targets;
	public Timer getTimer;
	public bool trapActivated = false;
	public float activatedTime;
	public float damageDelay;
	public bool damageApplied = false;
	public GameObject damagePrefab;
	public bool stopTarget = true;
	
	public virtual void GetTargets ()
	{
		targets = GameObject.FindObjectsOfType<Health>() as Health[];
	}
	
	public virtual void Start()
	{
		GetTargets();
		triggerAnim = GetComponent<TriggerAnimation>();
		// A zero interval counts as unset and becomes 3.
		if(getTimer.every == 0)
			getTimer.every = 3;
	}
	
	public virtual void Update()
	{
		getTimer.Update();
		if(getTimer.current)
			GetTargets();
		if(trapActivated == false)
		{
			// The loop keeps going after activation, so every target in range on that frame has
			// its parent's Rigidbody stopped when stopTarget is set.
			for(var i = 0; i < targets.Length; i++)
			{
				if(targets[i] == null)
					continue;
				var dist = Vector3.Distance(transform.position, targets[i].transform.position);
				if(dist < radius)
				{
					trapActivated = true;
					activatedTime = Time.time;
					triggerAnim.play = true;
					if(targets[i].transform.parent != null && stopTarget)
					{
						var rb = targets[i].transform.parent.GetComponentInChildren<Rigidbody>();
						if(rb != null)
							rb.velocity = Vector3.zero;
					}
				}
			}
		}
		else
			if(damageApplied == false)
				if(Time.time > activatedTime + damageDelay)
				{
					damageApplied = true;
					for(var i = 0; i < targets.Length; i++)
					{
						if(targets[i] == null)
							continue;
						var dist = Vector3.Distance(transform.position, targets[i].transform.position);
						if(dist < radius)
						{
							targets[i].health -= damage;
							if(targets[i].transform.parent != null)
							{
								var hurt = targets[i].transform.parent.GetComponentInChildren<Hurt>();
								if(hurt != null)
									hurt.hurt.current = true;
							}
							if(damagePrefab != null)
								Instantiate(damagePrefab, transform.position, Quaternion.identity);
						}
					}
				}
	}
	
	public virtual void OnDrawGizmosSelected ()
	{
		
	}
}
