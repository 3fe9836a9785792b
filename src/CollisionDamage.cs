using System;
using UnityEngine;

[Serializable]
public class CollisionDamage : MonoBehaviour
{
	public float damagePower = 10f;
	public bool exp;
	public bool explode = true;
	public float minSpeed = 0.5f;
	public SpeedType sType;
	public PlayRandomSound sound;
	public p isGrounded;
	public bool onlyAirDamage;
	public float maxDamage = 9999;
	public float minDamage;
	public bool dotMultiply;
	public float dotMultiply_Min = 0.2f;
	public Health crushCollidingH;
	public float lastCollidingTime;
	public CollisionDamage crushKill;
	public bool quake;
	public Shakiness cameraShakiness;
	public float quakeMul;
	public Rigidbody rb;
	public bool useQuakeRange = true;
	public float qRange = 10f;
	public string playerTag = "Player";
	public GameObject player;
	public Timer getTimer;
	public PlayRandomSound qSound;
	public float qSoundMul = 2f;
	public Rigidbody[] ignoreRB;
	public GameObject effectPrefab;
	public float ef_DisableUntil;
	public float ef_DisableDuration = 0.5f;
	public float ef_MinDamage = 10f;
	
	#if true	
	public virtual void Start()
	{
		sound = (PlayRandomSound) GetComponentInChildren(typeof(PlayRandomSound));
		if ((Camera.main.transform.parent != null))
		{
			cameraShakiness = (Shakiness) Camera.main.transform.parent.GetComponent(typeof(Shakiness));
		}
		if ((rb == null))
		{
			rb = (Rigidbody) GetComponent(typeof(Rigidbody));
		}
		if ((getTimer.every == 0))
		{
			getTimer.every = 1f;
		}
	}

	public virtual void Update()
	{
		if (crushKill != null && crushKill.crushCollidingH != null && crushKill.crushCollidingH == this.crushCollidingH && Mathf.Abs(this.lastCollidingTime - crushKill.lastCollidingTime) < 0.2f)
		{
			if (this.crushCollidingH.fakeDestroy)
			{
				this.crushCollidingH.FakeDestroy();
			}
			else
			{
				this.crushCollidingH.health = 0;
			}
		}
		getTimer.Update();
		if (getTimer.current)
		{
			player = GameObject.FindGameObjectWithTag(playerTag);
		}
	}

	public virtual void OnCollisionEnter(Collision c)
	{
		int i = 0;
		while (i < ignoreRB.Length)
		{
			if (c.rigidbody == ignoreRB[i])
			{
				return;
			}
			i++;
		}
		var speed = 0.0f;
		switch (sType)
		{
			case SpeedType.Relative:
			{
				speed = c.relativeVelocity.magnitude;
				break;
			}
			case SpeedType.This:
			{
				speed = rb.velocity.magnitude;
				break;
			}
			case SpeedType.Other:
			{
				speed = c.rigidbody != null ? c.rigidbody.velocity.magnitude : 0f;
				break;
			}
		}
		var quakeRangeMul = 1.0f;
		if (useQuakeRange)
		{
			quakeRangeMul = 0;
			if (player != null)
			{
				var dist = Vector3.Distance(transform.position, player.transform.position);
				quakeRangeMul = Mathf.Max(0, qRange - dist) / qRange;
			}
		}
		if (this.quake && cameraShakiness != null && rb != null)
		{
			cameraShakiness.multiplier = rb.velocity.magnitude * quakeMul * quakeRangeMul;
			if ((qSound != null))
			{
				qSound.PlaySound(cameraShakiness.multiplier * qSoundMul);
			}
		}
		Health h = (Health) c.gameObject.GetComponentInChildren(typeof(Health));
		if (h != null)
		{
			crushCollidingH = h;
			var damage = speed * damagePower;
			if (this.exp)
			{
				damage *= damage;
			}
			if (this.dotMultiply)
			{
				var dot = (Vector3.Dot(rb.velocity.normalized, (h.transform.position - transform.position).normalized) + 1) / 2f;
				if (!(dot <= dotMultiply_Min))
				{
					damage *= dot;
				}
				else
				{
					damage = 0;
				}
			}
			if (speed > minSpeed && damage > minDamage)
			{
				if ((isGrounded != null && !isGrounded.isGrounded && onlyAirDamage) || (isGrounded == null || !onlyAirDamage))
				{
					h.health = h.health - Mathf.Min(maxDamage, damage);
					if (effectPrefab != null && damage > ef_MinDamage && Time.time > ef_DisableUntil)
					{
						ef_DisableUntil = (Time.time + ef_DisableDuration);
						GameObject effect = (GameObject) Instantiate(effectPrefab);
						effect.transform.position = c.contacts[0].point;
					}
					if ((sound != null))
					{
						sound.PlaySound();
					}
				}
			}
			if (this.explode && h.health < 1f && h.fakeDestroy)
			{
				h.FakeDestroy();
			}
		}
		else
		{
			crushCollidingH = null;
		}
	}

	public virtual void OnCollisionStay(Collision c)
	{
		lastCollidingTime = Time.time;
	}

	public virtual void Main()
	{
	}
	#endif
}
