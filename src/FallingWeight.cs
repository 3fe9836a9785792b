/*
 * Damages Health objects caught under a falling weight. GetTargets collects every Health and one
 * matching PickableRigidbody per entry, and it is refreshed whenever getTimer fires.
 * UpdateAllHealth tests each target against a region below the weight and against the weight's
 * downward speed. Landing faster than minSpeed triggers a low camera quake, and the renderer can
 * be made to follow the rigidbody's useGravity.
 */
using System;
using UnityEngine;

[Serializable]
public class FallingWeight : MonoBehaviour
{
	/// <summary>
	/// This is the layer number given to a target's parent once its health runs out.
	/// </summary>
	public int dontCollideWFallingWeight;

	public string playerTag;

	public float damageHorizontalRange;

	public float damageVerticalRange;

	public float damageRate;

	public bool speedAffectsDamageRage;

	public float minFallingSpeedForDamage;

	public float minSpeedForDamage;

	public bool onlyDamageGroundedObjs;

	public bool debug;

	public Health[] allHealth;

	public PickableRigidbody[] pickableRB;

	public Shakiness cameraShakiness;

	public p isGrounded;

	public bool wasGrounded;

	public float minSpeed;

	public Rigidbody rb;

	public bool renderOnGravity;

	public Renderer rend;

	public Timer getTimer;

	public FallingWeight()
	{
		dontCollideWFallingWeight = 20;
		playerTag = "Player";
		damageHorizontalRange = 0.5f;
		minFallingSpeedForDamage = 0.1f;
		minSpeedForDamage = 0.1f;
		minSpeed = 1f;
		renderOnGravity = true;
	}

	public virtual void Start()
	{
		GetTargets();
		isGrounded = (p)GetComponentInChildren(typeof(p));
		if (Camera.main.transform.parent != null) cameraShakiness = (Shakiness)Camera.main.transform.parent.GetComponent(typeof(Shakiness));
		rb = FindUtility.ReverseFindRigidbody(transform);
		rend = GetComponentInChildren<Renderer>();
		// When no interval is set, targets are refreshed every 2 seconds.
		if (getTimer.every == 0) getTimer.every = 2f;
	}

	public virtual void GetTargets()
	{
		allHealth = UnityEngine.Object.FindObjectsOfType<Health>();
		pickableRB = new PickableRigidbody[allHealth.Length];
		int i = 0;
		while (i < allHealth.Length)
		{
			// pickableRB shares its indices with allHealth. Each Health needs a parent transform.
			pickableRB[i] = allHealth[i].transform.parent.GetComponentInChildren<PickableRigidbody>();
			i++;
		}
	}

	public virtual void Update()
	{
		getTimer.Update();
		if (getTimer.current) GetTargets();
		// wasGrounded limits the quake to the landing frame.
		if (isGrounded.isGrounded && !wasGrounded && rb != null && rb.velocity.magnitude > minSpeed && cameraShakiness != null)
		{
			cameraShakiness.lowQuake = true;
		}
		wasGrounded = isGrounded.isGrounded;
		UpdateAllHealth();
		if (renderOnGravity && rend != null && rb != null) rend.enabled = rb.useGravity;
	}

	public virtual void SetHRange(float newRange)
	{
		damageHorizontalRange = newRange;
	}

	public virtual void SetVRange(float newRange)
	{
		damageVerticalRange = newRange;
	}

	public virtual void UpdateAllHealth()
	{
		for (int i = 0; i < allHealth.Length; i++)
		{
			if (allHealth[i] == null)
			{
				continue;
			}
			if (allHealth[i].immuneToFallingWeight)
			{
				continue;
			}
			// Targets that are being carried are not damaged.
			if (pickableRB[i] != null && pickableRB[i].beingPicked.current)
			{
				continue;
			}
			Color color = Color.white;
			color = Color.red;
			// A target qualifies when its x is strictly within damageHorizontalRange of the weight
			// and its y is below the weight but above weight.y plus damageVerticalRange. A range
			// of -1 covers targets up to one unit down. The weight must also fall faster than
			// minFallingSpeedForDamage and move faster than minSpeedForDamage.
			if (!(allHealth[i].transform.position.x >= transform.position.x + damageHorizontalRange) && !(allHealth[i].transform.position.x <= transform.position.x - damageHorizontalRange) && !(allHealth[i].transform.position.y >= transform.position.y) && !(allHealth[i].transform.position.y <= transform.position.y + damageVerticalRange) && !(rb.velocity.y >= 0f - minFallingSpeedForDamage) && !(rb.velocity.magnitude <= minSpeedForDamage))
			{
				if (onlyDamageGroundedObjs && allHealth[i].isGrounded != null && !allHealth[i].isGrounded.isGrounded)
				{
					continue;
				}
				// A positive rate drains health per second, multiplied by speed when that option
				// is on, so a rate of 10 at speed 3 takes 30 per second. A zero or negative rate
				// kills at once.
				if (damageRate > 0)
				{
					float damage = damageRate;
					if (speedAffectsDamageRage) damage *= rb.velocity.magnitude;
					allHealth[i].health -= damage * Time.deltaTime;
				}
				else allHealth[i].health = 0;
				if (!(allHealth[i].health > 0))
				{
					// When the target's parent has the player tag, it is marked for fake
					// destruction on death.
					if (allHealth[i].transform.parent.tag == playerTag)
					{
						allHealth[i].fakeDestroy = true;
						allHealth[i].destroyOnDeath = true;
					}
					allHealth[i].transform.parent.gameObject.layer = dontCollideWFallingWeight;
				}
			}
			DebugUtility.DrawPoint(allHealth[i].transform.position, 0.3f, color);
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}
}
