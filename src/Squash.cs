/*
 * Drives the character's local scale in each LateUpdate from a base scale, a squash amount written
 * by other components, and a spring-driven overall size factor. The base scale is either the
 * editor scale captured in Start or, with useAnimationScale, whatever the animation left this
 * frame. SpawnScaleEffect drops the size factor to 0 so the spring regrows it, and
 * SpawnScaleEffectHold keeps it at 0 until a deadline.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class Squash : MonoBehaviour
{
	public bool characterIsParent = true;

	public Transform character;

	public Vector3 scale = new Vector3(1f, 1f, 1f);

	public bool useEditorScale = true;

	public bool useAnimationScale;

	public float squashAmount;

	public float maxSquash = 0.5f;

	public float minSquash = -0.5f;

	public FloatSpring controlScale;

	public bool testSpawnEffect;

	public float holdSpawnEffectUntil;

	public virtual void SpawnScaleEffect()
	{
		controlScale.current = 0;
	}

	public virtual void SpawnScaleEffectHold(float duration)
	{
		holdSpawnEffectUntil = Time.time + duration;
	}

	public virtual void Start()
	{
		if (characterIsParent && transform.parent != null)
		{
			character = transform.parent;
		}
		else
		{
			character = transform;
		}
		if (useEditorScale)
		{
			scale = character.localScale;
		}
		// A zero target is treated as unconfigured and replaced by a spring resting at 1, so the
		// final size factor starts at 1.
		if (controlScale.target == 0)
		{
			controlScale.target = 1f;
			controlScale.current = 1f;
			controlScale.springForce = 1f;
			controlScale.damp = 10f;
		}
	}

	public virtual void Update()
	{
	}

	public virtual void LateUpdate()
	{
		if (testSpawnEffect)
		{
			testSpawnEffect = false;
			SpawnScaleEffect();
		}
		if (useAnimationScale)
		{
			scale = character.localScale;
		}
		// Resetting to the base scale first keeps the squash from compounding frame to frame.
		character.localScale = scale;
		// The clamp is written back, so writers see their value trimmed; a NaN passes through
		// Clamp unchanged, which is why the check follows.
		squashAmount = Mathf.Clamp(squashAmount, minSquash, maxSquash);
		if (!float.IsNaN(squashAmount))
		{
			Vector3 localScale = character.localScale;
			localScale.y = character.localScale.y - squashAmount;
			character.localScale = localScale;
		}
		// X and Z are multiplied by base Y over squashed Y, e.g. base Y 1 and squash 0.2 give Y
		// 0.8 and a widen factor of 1.25.
		float widen = scale.y / character.localScale.y;
		Vector3 localScale2 = character.localScale;
		localScale2.z = character.localScale.z * widen;
		character.localScale = localScale2;
		Vector3 localScale3 = character.localScale;
		localScale3.x = character.localScale.x * widen;
		character.localScale = localScale3;
		controlScale.Spring();
		// Placed after Spring() so the hold overrides this frame's spring step.
		if (Time.time < holdSpawnEffectUntil)
		{
			controlScale.current = 0;
		}
		character.localScale = character.localScale * controlScale.current;
	}
}
