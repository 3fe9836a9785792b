/*
 * Shows the particle trails leading from the start screen's current level to each available target
 * level. Every frame all trails are hidden first. Then, outside the hide window, the branches
 * configured for the current level are re-shown with their reverse flags.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelBranches
{
	public int level;
	public levelBranchTrail[] branches;
	public LevelBranches() : base()
	{
	}
}

[Serializable]
public class levelBranchTrail
{
	public ParticleFollowTrail trail;
	public bool reverse;
	public int targetLevel;
	public levelBranchTrail() : base()
	{
	}
}

[Serializable]
public class Trails : MonoBehaviour
{
	public StartScreen startScreen;
	public LevelBranches[] levelBranches;
	public ParticleFollowTrail[] allTrails;
	public float hideUntil;
	public float hideDuration = 0.35f;
	public Animation animationPathComp;
	public virtual void Start()
	{
		startScreen = (StartScreen)FindObjectOfType(typeof(StartScreen));
		allTrails = (ParticleFollowTrail[])FindObjectsOfType(typeof(ParticleFollowTrail));
	}

	public virtual void Update()
	{
		{
			int i = (int)0;
			for(; i < allTrails.Length; i++)
			{
				// Clearing every trail first ensures trails of a previously selected level vanish.
				allTrails[i].show = false;
			}
		}
		if(!(Time.time <= hideUntil))
		{
			{
				int i = (int)0;
				for(; i < levelBranches.Length; i++)
				{
					if(startScreen.currentLevel == levelBranches[i].level)
					{
						{
							int j = (int)0;
							for(; j < levelBranches[i].branches.Length; j++)
							{
								if(startScreen.IsLevelAvailable(levelBranches[i].branches[j].targetLevel))
								{
									levelBranches[i].branches[j].trail.show = true;
									levelBranches[i].branches[j].trail.reverse = levelBranches[i].branches[j].reverse;
								}
							}
						}
					}
				}
			}
		}
		// A level change or a playing path animation pushes hideUntil forward. For example, with
		// changedLevel at t=5, trails stay hidden until after 5.35, and the window keeps extending
		// while the animation plays.
		if(startScreen.changedLevel || (animationPathComp != null && animationPathComp.isPlaying))
		hideUntil = Time.time + hideDuration;
	}

	public virtual void Main()
	{
	}
}
