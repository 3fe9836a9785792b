/*
 * One speed value drives the flame's color, scroll and scale animations. Glow position, alpha, red
 * and size follow curves over elapsed time, and damage is enabled only within a window after
 * start. Shortly after starting, each flame clones itself once with replicate lowered by one,
 * forming a chain of up to replicate extra flames. Each clone is offset along its particle start
 * speed and locked to its source.
 */
using System;
using UnityEngine;

[Serializable]
public class Flame : MonoBehaviour
{
	public ColorAnimation colAnim;

	public ScrollMaterial scroll;

	public ScaleOverTime scale;

	public ParticleSpeed pSpeed;

	public TimedDestroy td;

	public SpikesDamage sDamage;

	public Renderer rend;

	public float speed;

	public bool reset;

	public Transform glowT;

	public GlowItem glowC;

	public AnimationCurve glowXPos;

	public AnimationCurve glowAlpha;

	public AnimationCurve glowRed;

	public AnimationCurve glowSize;

	public float startTime;

	public float f1_StartTime = -1f;

	public int replicate = 6;

	public bool replicated;

	public float replicateDelay = 0.1f;

	public float replicateUV_Offset = -0.2f;

	public AnimationCurve rep_ScaleCurve;

	public float rep_Extend;

	public float rep_Gravity = -0.5f;

	public float damageStart = 0.05f;

	public float damageEnd = 0.3f;

	public virtual void Start()
	{
		startTime = Time.time;
		glowC = glowT.GetComponent<GlowItem>();
		// Only the first flame keeps -1 here and takes its own start time. Instantiate copies the
		// set value into clones, so rep_ScaleCurve scales every flame by its age in the chain.
		if (!(f1_StartTime >= 0f))
		{
			f1_StartTime = startTime;
		}
		scale.multiplier = rep_ScaleCurve.Evaluate(Time.time - f1_StartTime);
		// Picks a random whole multiple of the offset: with -0.2, Random.value*5 rounds to 0–5,
		// giving 0 to -1, then % 1 wraps it.
		scroll.addOffset.y = replicateUV_Offset * Mathf.Round(UnityEngine.Random.value * (1f / Mathf.Abs(replicateUV_Offset)));
		scroll.addOffset.y %= 1f;
		sDamage = GetComponentInChildren<SpikesDamage>();
		sDamage.enabled = false;
	}

	public virtual void Update()
	{
		// Damage is on strictly between damageStart and damageEnd seconds after start, and forced
		// off once damageEnd has passed.
		if (!(Time.time <= startTime + damageStart) && !(Time.time >= startTime + damageEnd))
		{
			sDamage.enabled = true;
		}
		if (!(Time.time <= startTime + damageEnd))
		{
			sDamage.enabled = false;
		}
		colAnim.speed = speed;
		scroll.curveSpeed = speed;
		scale.speed = speed;
		if (reset)
		{
			reset = false;
			Reset();
		}
		Vector3 glowPosition = glowT.localPosition;
		glowPosition.x = glowXPos.Evaluate((Time.time - startTime) * speed);
		glowT.localPosition = glowPosition;
		glowC.color.a = glowAlpha.Evaluate((Time.time - startTime) * speed);
		glowC.startColor.r = glowRed.Evaluate((Time.time - startTime) * speed);
		glowC.size = glowSize.Evaluate((Time.time - startTime) * speed);
		if (replicate <= 0 || replicated || !(Time.time > startTime + replicateDelay))
		{
			return;
		}
		GameObject clone = UnityEngine.Object.Instantiate(base.gameObject);
		clone.transform.position = base.transform.position;
		Flame cloneFlame = clone.GetComponent<Flame>();
		cloneFlame.pSpeed.startSpeed.y = cloneFlame.pSpeed.startSpeed.y + rep_Gravity;
		cloneFlame.Reset();
		cloneFlame.replicate = replicate - 1;
		cloneFlame.scroll.addOffset.y = cloneFlame.scroll.addOffset.y + replicateUV_Offset;
		cloneFlame.scroll.addOffset.y %= 1f;
		cloneFlame.scale.defaultScale = scale.defaultScale;
		clone.transform.localScale = cloneFlame.scale.defaultScale;
		Vector3 clonePosition = clone.transform.position;
		clonePosition.x = clone.transform.position.x + cloneFlame.pSpeed.startSpeed.x * rep_Extend;
		clone.transform.position = clonePosition;
		clonePosition = clone.transform.position;
		clonePosition.y = clone.transform.position.y + cloneFlame.pSpeed.startSpeed.y * rep_Extend;
		clone.transform.position = clonePosition;
		cloneFlame.pSpeed.lockToSource = base.transform;
		cloneFlame.pSpeed.SetSL();
		// Queue 3001–3003 alternates by replicate count, so neighbouring flames in the chain get
		// different render queues.
		cloneFlame.scroll.rendererComp.material.renderQueue = 3001 + replicate % 3;
		replicated = true;
	}

	public virtual void Reset()
	{
		colAnim.resetStartTimeNow = true;
		scroll.Reset();
		scale.resetStartTimeNow = true;
		pSpeed.velocity = pSpeed.startSpeed;
		td.Reset();
		startTime = Time.time;
	}
}
