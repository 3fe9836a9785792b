/*
 * Plays a timed sequence of frame indices into an OffsetFrames component. Once playing and past
 * nextFrameTime, it moves to the next entry, wrapping around, and writes that entry's ID to
 * offsetFrames.currentFrame, which OffsetFrames then clamps and shows.
 */
using UnityEngine;

[System.Serializable]
public class OF_Frame
{
	public float duration;
	public int ID;
}

[System.Serializable]
public class OffsetFramesAnim : MonoBehaviour
{
	public OffsetFrames offsetFrames;
	public bool playing;
	
	public OF_Frame[] frames;
	public int currentFrame;
	public float nextFrameTime;
	
	/// <summary>
	/// Without a call here, nextFrameTime starts at zero, so the first playing Update jumps
	/// straight to entry 1.
	/// </summary>
	public virtual void ResetAnim()
	{
		currentFrame = 0;
		ResetNextFrameTime();
		offsetFrames.currentFrame = frames[currentFrame].ID;
	}
	
	public virtual void ResetNextFrameTime()
	{
		nextFrameTime = Time.time + frames[currentFrame].duration;
	}
	
	public virtual void Start () 
	{
		
	}
	
	public virtual void Update()
	{
		if(playing)
		if(Time.time > nextFrameTime)
		{
			currentFrame++;
			// Wraps back to the start: with three entries, index 2 is followed by 0.
			currentFrame %= frames.Length;
			ResetNextFrameTime();
			offsetFrames.currentFrame = frames[currentFrame].ID;
		}
	}
}
