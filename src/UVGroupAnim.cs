/*
 * Plays a timed sequence of UV frames on one group of the UVFrameGroups found through FindUtility.
 * When playing turns on it restarts at the first entry; while playing, elapsed time advances
 * currentFrame and each change is sent to SetFrame. Playback stops at the last entry.
 */
using System;
using UnityEngine;
using UnityScript;

[Serializable]
public class UVGroupAnimFrame
{
	public int frame;
	
	public float frameStartTime;
}

[Serializable]
public class UVGroupAnim : MonoBehaviour
{
	[Header ("---------------Autoget Components-------------")]
	public UVFrameGroups frameGroups;
	
	[Header ("------------------Input----------------------")]
	public int frameGroup;
	
	public UVGroupAnimFrame[] frames;
	
	[Header ("------------------Values----------------------")]
	public ToggleBoolean playing;
	
	public float animTime;
	
	public int currentFrame;
	
	public int previousFrame;
	
	public int currentUVFrame;
	
	public virtual void Start()
	{
		frameGroups = FindUtility.ReverseFindUVFrameGroups(transform);
	}

	public virtual void Update()
	{
		playing.Update();
		if ( playing.toggledTrue )
		{
			currentFrame = 0;
			animTime = 0;
			frameGroups.SetFrame(frameGroup,frames[0].frame);
		}
		if ( playing.current )
		{
			animTime = (Time.time - playing.toggledTrueTime);
			CheckFrameTime();
		}
		currentUVFrame = frames[currentFrame].frame;
		if ( currentFrame != previousFrame )
		{
			previousFrame = currentFrame;
			frameGroups.SetFrame(frameGroup,currentUVFrame);
		}
	}
	/// <summary>
	/// Recurses so several entries can pass in one frame; e.g. start times 0, 0.1, 0.2 at animTime
	/// 0.25 move from 0 to 2, and playback then stops because entry 2 is last.
	/// </summary>
	public virtual void CheckFrameTime()
	{
		if ( currentFrame >= frames.Length - 1 )
		{
			currentFrame = frames.Length - 1;
			playing.current = false;
		}
		else if ( animTime > frames[currentFrame + 1].frameStartTime )
		{
			currentFrame++;
			CheckFrameTime();
		}
	}
}
