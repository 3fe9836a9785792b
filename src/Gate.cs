/*
 * Open and close clips are held at speed 0 and scrubbed by hand. animationTime moves toward 1
 * while every slab trigger is stepped on and back to 0 otherwise, and the close clip sits at the
 * mirrored time 1 - animationTime. Clip weights follow a FloatLerp toward the same target.
 */
using System;
using UnityEngine;

[Serializable]
public class Gate : MonoBehaviour
{
	public AnimationClip openClip;

	public AnimationClip closeClip;

	public FloatLerp clipBlendWeight;

	public float animationTime;

	public float animationTimeTarget;

	public float openSpeed = 0.5f;

	public float closeSpeed = 1.5f;

	public Animation animationComponent;

	public Trigger slabTrigger;

	public ToggleBoolean pressingAll;

	public Trigger[] slabTriggerMultiple;

	public virtual void Start()
	{
		animationComponent = GetComponent<Animation>();
		animationComponent[openClip.name].enabled = true;
		animationComponent[openClip.name].time = 0f;
		animationComponent[openClip.name].speed = 0f;
		animationComponent[closeClip.name].enabled = true;
		animationComponent[closeClip.name].time = 1f;
		animationComponent[closeClip.name].speed = 0f;
	}

	public virtual void Update()
	{
		animationComponent[openClip.name].enabled = true;
		animationComponent[closeClip.name].enabled = true;
		animationComponent[openClip.name].time = animationTime;
		animationComponent[closeClip.name].time = 1f - animationTime;
		pressingAll.Update();
		// With no triggers assigned, allPressed stays true and the gate opens.
		bool allPressed = true;
		if (slabTrigger != null && !slabTrigger.stepped.current)
		{
			allPressed = false;
		}
		if (slabTriggerMultiple != null)
		{
			for (int i = 0; i < slabTriggerMultiple.Length; i++)
			{
				if (!slabTriggerMultiple[i].stepped.current)
				{
					allPressed = false;
					break;
				}
			}
		}
		pressingAll.current = allPressed;
		if (pressingAll.toggledTrue)
		{
			animationTimeTarget = 1f;
		}
		if (pressingAll.toggledFalse)
		{
			animationTimeTarget = 0f;
		}
		// At openSpeed 0.5 a full open takes 2 seconds, and at closeSpeed 1.5 a full close takes
		// about 0.67 seconds.
		float moveSpeed = (animationTimeTarget == 1f) ? openSpeed : closeSpeed;
		animationTime = Mathf.MoveTowards(animationTime, animationTimeTarget, Time.deltaTime * moveSpeed);
		clipBlendWeight.target = animationTimeTarget;
		clipBlendWeight.Lerp();
		animationComponent[openClip.name].weight = clipBlendWeight.current;
		animationComponent[closeClip.name].weight = 1f - clipBlendWeight.current;
	}
}
