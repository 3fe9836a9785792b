/*
 * Fades this renderer's tint alpha from maxAlpha toward zero once the scene's ProsperoWakeUp
 * reports wokenUp.
 */
using System;
using UnityEngine;

[Serializable]
public class LVL1SleepingZs : MonoBehaviour
{
	public ProsperoWakeUp wakeUp;
	public float alpha;
	public float targetAlpha;
	public float maxAlpha = 0.5f;
	public float speed = 5f;
	public virtual void Start()
	{
		alpha = maxAlpha;
	}

	public virtual void GetWakeUp()
	{
		wakeUp = (ProsperoWakeUp)FindObjectOfType(typeof(ProsperoWakeUp));
	}

	public virtual void Update()
	{
		if(wakeUp == null)
		GetWakeUp();
		else
		{
			if(wakeUp.wokenUp)
			targetAlpha = (float)0;
			else
			targetAlpha = maxAlpha;
			alpha = Mathf.Lerp(alpha,targetAlpha,Time.deltaTime * speed);
			GetComponent<Renderer>().material.SetColor("_TintColor",new Color(1,1,1,alpha));
			// Lerp never reaches 0, so the object is destroyed once alpha drops below 0.1. A
			// maxAlpha under 0.1 destroys it on the first frame.
			if(!(alpha >= 0.1f))
			Destroy(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
