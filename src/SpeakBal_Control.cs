/*
 * Drives the sibling SpeakBaloonAnimate from the parent's Animation: the balloon plays while
 * animClip is almost fully weighted.
 */
using UnityEngine;

[System.Serializable]
public class SpeakBal_Control : MonoBehaviour 
{
	public Animation animComp;
	public AnimationClip animClip;
	
	public SpeakBaloonAnimate baloonAnimate;
	
	public bool destroyIfTargetIsGone = true;
	
	public bool debug;
	public bool disable;

	public bool speakWhenCaged;
	public Caged caged;

	public virtual void Start ()
	{
		animComp = transform.parent.GetComponent<Animation>();
		
		baloonAnimate = GetComponent(typeof(SpeakBaloonAnimate)) as SpeakBaloonAnimate;
		
		caged = transform.parent.GetComponent<Caged>();
	}

	public virtual void Update ()
	{
		if(disable) return;
		
		if(animComp != null)
		{
			// A weight above 0.9 means the clip dominates the blend.
			if(animComp[animClip.name].weight > 0.9f)
			{
				baloonAnimate.playEnabled = true;
			}
			else
			{
				baloonAnimate.playEnabled = false;
			}
		}
		else
		{
			// Without a parent Animation, the object removes itself when destroyIfTargetIsGone is
			// set.
			if(destroyIfTargetIsGone) Destroy(this.gameObject);
		}

		// Overrides the animation rule. Moving slowDownUntil 0.5 s ahead each frame keeps the
		// balloon's interval stretched while caged. This path needs a Caged component on the
		// parent.
		if(speakWhenCaged && caged.isCaged)
		{
			baloonAnimate.playEnabled = true;
			baloonAnimate.slowDownUntil = Time.time + 0.5f;
		}
	}
	
	public virtual void OnDrawGizmosSelected ()
	{
	}
}
