/*
 * Plays a list of timed UV frames once; each SetFrame call applies the frames whose time has
 * passed.
 */
using System;
using UnityEngine;

[Serializable]
public class UVOF_Anim
{
	public UVOF_Anim_Frame[] frames;

	public UVOF_Anim()
	{
	}

	public virtual void Reset()
	{
		for (int i = 0; i < frames.Length; i++)
		{
			frames[i].played = false;
		}
	}

	public virtual void SetFrame(float currentTime, UVFrameGroups frameGroups, ToggleBoolean playingAnim)
	{
		bool allPlayed = true;
		for (int i = 0; i < frames.Length; i++)
		{
			if (!frames[i].played)
			{
				allPlayed = false;
				if (!(currentTime <= frames[i].time))
				{
					frameGroups.SetFrame(frames[i].group, frames[i].frame);
					frames[i].played = true;
				}
			}
		}
		// Finishing takes one extra call: if the last frame is applied at 0.4, current clears on
		// the call after.
		if (allPlayed)
		{
			playingAnim.current = false;
		}
	}
}
