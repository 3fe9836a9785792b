/*
 * Plays a title's fall-in and go-up animations. After a delay, start is raised once if the start
 * screen shows level -1. The start branch resets both clips and hands the fall clip to
 * fallAnimation. The renderer appears once the fall has begun, and the idle loop starts when the
 * fall's play flag clears. Raising goUp swaps in the go-up clip and sound, holds the pose, and
 * hides the title after that clip's length.
 */
using System;
using UnityEngine;

[Serializable]
public class Title : MonoBehaviour
{
	public bool autoGetComponents = true;
	public Renderer titleRenderer;
	public PlayStillAnimation fallAnimation;
	public PlayLoopAnimation idleAnimation;
	public bool start;
	public bool started;
	public bool goUp;
	public bool wentUp;
	public float startTriggerTime;
	public AnimationClip fallAnimationClip;
	public AnimationClip goUpAnimationClip;
	public bool startTimeIsCreateTime = true;
	public float startTime;
	public StartScreen startScreen;
	public string startScreenName = "Start Screen";
	public AudioSource menuGoBackAudio;
	public float goUpTime;
	public virtual void Start()
	{
		if(autoGetComponents)
		{
			titleRenderer = (Renderer)GetComponentInChildren(typeof(Renderer));
			fallAnimation = (PlayStillAnimation)GetComponent(typeof(PlayStillAnimation));
			idleAnimation = (PlayLoopAnimation)GetComponent(typeof(PlayLoopAnimation));
			if(GameObject.Find(startScreenName) != null)
			startScreen = (StartScreen)GameObject.Find(startScreenName).GetComponent(typeof(StartScreen));
		}
		// Stays hidden until the fall animation is visibly under way.
		titleRenderer.enabled = false;
		if(startTimeIsCreateTime)
		startTime = Time.time;
	}

	public virtual void Update()
	{
		// With startTime 2 and startTriggerTime 1.5, start is raised after time 3.5. The started
		// flag keeps this from firing again.
		if(startScreen != null && !started && !(Time.time - startTime <= startTriggerTime) && startScreen.currentLevel == -1)
		start = true;
		// The 0.05 normalized-time check skips the fall's first frames.
		if(fallAnimation.animationPlay.current && !(GetComponent<Animation>()[fallAnimation.stillAnimation.name].normalizedTime <= 0.05f))
		titleRenderer.enabled = true;
		if(start)
		{
			start = false;
			started = true;
			fallAnimation.stillAnimation = fallAnimationClip;
			fallAnimation.animationPlay.current = true;
			GetComponent<Animation>()[fallAnimationClip.name].normalizedTime = (float)0;
			GetComponent<Animation>()[goUpAnimationClip.name].normalizedTime = (float)0;
			GetComponent<Animation>()[goUpAnimationClip.name].weight = (float)0;
			fallAnimation.stillAnimationWeightControl.target = 0;
			fallAnimation.stillAnimationWeightControl.current = 0;
			fallAnimation.holdPose = false;
		}
		if(fallAnimation.animationPlay.toggledFalse)
		idleAnimation.animationPlay.current = true;
		if(goUp)
		{
			goUp = false;
			wentUp = true;
			goUpTime = Time.time;
			fallAnimation.playSound[(int)0] = menuGoBackAudio;
			fallAnimation.stillAnimation = goUpAnimationClip;
			idleAnimation.animationPlay.current = false;
			GetComponent<Animation>()[fallAnimationClip.name].weight = (float)0;
			fallAnimation.forcePlay = true;
			fallAnimation.holdPose = true;
		}
		// With goUpTime 10 and a clip length of 1.2, the title hides after time 11.2.
		if(wentUp && !(Time.time <= goUpTime + GetComponent<Animation>()[goUpAnimationClip.name].length))
		titleRenderer.enabled = false;
	}

	public virtual void Main()
	{
	}
}
