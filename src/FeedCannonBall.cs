/*
 * Watches for cannon balls near this object. Each ball tagged cannonBallTag gets its own
 * ToggleBoolean, and a ball that stays within feedRadius longer than feedDelay is destroyed while
 * cannonBallFed is set.
 */
using System;
using UnityEngine;

[Serializable]
public class FeedCannonBall : MonoBehaviour
{
	public string cannonBallTag;

	public float feedRadius;

	public float feedDelay;

	public GameObject[] cannonBalls;

	public ToggleBoolean[] inside;

	public Timer getTimer;

	public ToggleBoolean cannonBallFed;

	public FeedCannonBall()
	{
		cannonBallTag = "Cannon Ball";
		feedRadius = 0.5f;
		feedDelay = 0.5f;
	}

	public virtual void GetCannonBalls()
	{
		cannonBalls = GameObject.FindGameObjectsWithTag(cannonBallTag);
		// Each refresh creates fresh ToggleBoolean instances, so any inside timing already under
		// way starts over.
		inside = new ToggleBoolean[cannonBalls.Length];
		int i = 0;
		while (i < inside.Length)
		{
			inside[i] = new ToggleBoolean();
			i++;
		}
	}

	public virtual void Start()
	{
		if (getTimer.every == 0) getTimer.every = 3f;
	}

	public virtual void Update()
	{
		getTimer.Update();
		if (getTimer.current) GetCannonBalls();
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(inside, null))
		{
			for (int i = 0; i < inside.Length; i++)
			{
				if (cannonBalls[i] == null)
				{
					continue;
				}
				float distance = Vector3.Distance(transform.position, cannonBalls[i].transform.position);
				if (!(distance >= feedRadius)) inside[i].current = true; else inside[i].current = false;
				inside[i].Update();
				// For example, a ball that enters at 10.0 s is fed on the first frame after 10.5
				// s.
				if (inside[i].current && !(Time.time <= inside[i].toggledTrueTime + feedDelay))
				{
					cannonBallFed.current = true;
					UnityEngine.Object.Destroy(cannonBalls[i]);
				}
			}
		}
		// The fed flag is ticked after the loop. Nothing here sets it back to false.
		cannonBallFed.Update();
	}

	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}
}
