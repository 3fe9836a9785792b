/*
 * Plays a periodic eye blink. At randomized intervals it pulses a ToggleBoolean. Each LateUpdate
 * then times a UVFrameGroups frame and an eye-bone squash from that toggle's toggledTrueTime, and
 * plays a sound on the frame toggledTrue is set while the renderer is enabled.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TitleEyeBlink : MonoBehaviour
{	
	public bool autoGetComponents = true;
	public UVFrameGroups frameGroup;
	
	public ToggleBoolean blink;
	
	public AudioSource blinkAudio;
	public float currentFrame;
	public float blinkDuration;
	public int frameCount = 4;
	public int frameGroupID;

	
	public Transform eyeBone;
	public AnimationCurve squashCuve;
	public float squashDurationFactor = 1;
	public float squashFactor = 1;
	public bool additiveSquash = true;
	
	public float blinkEvery = 2;
	public float blinkEveryRandomize = 1.8f;
	public float nextBlinkTime;
	
	public Renderer eyeRenderer;
	
	
	void Start ()
	{
		if(autoGetComponents)
		frameGroup = (UVFrameGroups)GetComponent(typeof(UVFrameGroups));
		eyeRenderer = GetComponent<Renderer>();
	}
	
	
	void LateUpdate ()
	{
		if(Time.time > nextBlinkTime)
		{
			// With blinkEvery 2 and blinkEveryRandomize 1.8, the next blink falls between 0.2 and
			// 3.8 seconds ahead.
			nextBlinkTime = Time.time + blinkEvery + UnityEngine.Random.Range(-blinkEveryRandomize ,blinkEveryRandomize);
			blink.current = true;
		}
		
		
		blink.Update();	
		if(blink.current)blink.current = false;
		
		// Frames ramp from 0 up to frameCount-1 over the first half of blinkDuration and back down
		// over the second half. With frameCount 4 and blinkDuration 0.2, 0.04 s in gives 1.2 and
		// 0.16 s in gives 2.1, which round to frames 1 and 2.
		if(Time.time < blink.toggledTrueTime + blinkDuration * 0.5f)
		currentFrame = ((Time.time - blink.toggledTrueTime) / blinkDuration) * 2 * (frameCount - 1);
		else
		currentFrame = (1 - ((Time.time - (blink.toggledTrueTime + blinkDuration * 0.5f)) / blinkDuration) * 2) * (frameCount - 1);
		currentFrame = Mathf.Round(currentFrame);
		// After the blink ends the value goes negative; the negated test also sends NaN to frame
		// 0.
		if(!(currentFrame >= 0)) currentFrame = 0;
		frameGroup.SetFrame(frameGroupID, (int)currentFrame);
		
		
		// Additive mode adds curve minus one to y and subtracts it from x on top of the current
		// scale, so the change builds on the previous frame's scale.
		if(additiveSquash)
		{
			float sy = eyeBone.localScale.y + (squashCuve.Evaluate((Time.time - blink.toggledTrueTime) /squashDurationFactor) - 1) * squashFactor ;
			Vector3 newy = eyeBone.localScale;
			newy.y = sy;
			eyeBone.localScale = newy;
			
			float sx = eyeBone.localScale.x - (squashCuve.Evaluate((Time.time - blink.toggledTrueTime)/squashDurationFactor) - 1) * squashFactor;
			Vector3 newx = eyeBone.localScale;
			newx.x = sx;
			eyeBone.localScale = newx;
		}
		else
		{
			// In absolute mode, a curve value of 0.5 with squashFactor 0.5 gives y 0.75 and x
			// 1/0.75, about 1.33, keeping x times y at 1.
			float sy = squashCuve.Evaluate((Time.time - blink.toggledTrueTime)/squashDurationFactor);
			Vector3 newy = eyeBone.localScale;
			newy.y = sy;
			eyeBone.localScale = newy;
			
			
			float sys = 1 + (eyeBone.localScale.y - 1) * squashFactor;
			Vector3 newys = eyeBone.localScale;
			newys.y = sys;
			eyeBone.localScale = newys;
			
			float sx = 1 / eyeBone.localScale.y;
			Vector3 newx = eyeBone.localScale;
			newx.x = sx;
			eyeBone.localScale = newx;
		}
		
		
		if(blink.toggledTrue)
		if(eyeRenderer.enabled)
		blinkAudio.Play();
		
	}
	
}
