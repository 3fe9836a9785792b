/*
 * Drives a face by switching UV frames in UVFrameGroups. By default it cycles the eyes between
 * defaultEyes and blinkFrame on the blinking timer and resets the mouth, using the water frames
 * when submerged. PlayAnim hands control to one sequence in frameAnims, which UVOF_Anim steps
 * through by elapsed time. While askHelpUntil lies ahead, a timed mouth loop also runs. Nothing
 * updates before disableUntil.
 */
using System;
using UnityEngine;

[Serializable]
public class FaceAnim : MonoBehaviour
{
	[Header("----------Comps-------------")]
	public UVFrameGroups frameGroups;

	public SideMovement sideMovement;

	public SideMovementAnimation sideMovementAnimation;

	public UnderWater underWater;

	public Animation animationComponent;

	[Header("----------Input-------------")]
	public bool autoBlink;

	public int eyesGroup;

	public int blinkFrame;

	public int defaultEyes;

	public int previousDefaultEyes;

	public int defaultEyesWater;

	[Space(30f)]
	public bool resetMouth;

	public int mouthGroup;

	public int defaultMouth;

	public int defaultMouthWater;

	[Space(30f)]
	public AnimationClip askHelpAnim;

	public bool mouthOpen;

	public float mouthOpenTime;

	public float mouthCloseTime;

	public float askHelpUntil;

	public float defHelpAnimLength;

	[Space(30f)]
	public UVOF_Anim[] frameAnims;

	public ToggleBoolean playingAnim;

	public int animID;

	[Space(30f)]
	public float disableUntil;

	[Header("----------Vals-------------")]
	public TimerToggle blinking;

	public FaceAnim()
	{
		autoBlink = true;
		blinkFrame = 1;
		defaultEyesWater = 3;
		resetMouth = true;
		mouthGroup = 1;
		defaultMouth = 1;
		defaultMouthWater = 4;
		mouthOpenTime = 0.2f;
		mouthCloseTime = 0.6f;
		defHelpAnimLength = 1.5f;
	}

	public virtual void PlayAnim(int ID)
	{
		animID = ID;
		playingAnim.current = true;
	}

	public virtual void Start()
	{
		// Missing references are searched for among the parent's children, so the object needs a
		// parent.
		if (animationComponent == null)
		{
			animationComponent = (base.transform.parent.GetComponentInChildren(typeof(Animation)) as Animation);
		}
		if (frameGroups == null)
		{
			frameGroups = (base.transform.parent.GetComponentInChildren(typeof(UVFrameGroups)) as UVFrameGroups);
		}
		if (underWater == null)
		{
			underWater = (base.transform.parent.GetComponentInChildren(typeof(UnderWater)) as UnderWater);
		}
		if (sideMovement == null)
		{
			sideMovement = (base.transform.parent.GetComponentInChildren(typeof(SideMovement)) as SideMovement);
		}
		if (sideMovementAnimation == null)
		{
			sideMovementAnimation = (base.transform.parent.GetComponentInChildren(typeof(SideMovementAnimation)) as SideMovementAnimation);
		}
	}

	public virtual void Update()
	{
		if (!(Time.time < disableUntil))
		{
			playingAnim.Update();
			// On a sequence's first frame, its played flags are cleared so that it runs from the
			// start.
			if (playingAnim.toggledTrue)
			{
				frameAnims[animID].Reset();
			}
			if (!playingAnim.current)
			{
				if (Time.time < askHelpUntil)
				{
					MouthUVAnimation(defHelpAnimLength);
				}
				blinking.Update();
				bool canBlink;
				if (autoBlink)
				{
					if (!(sideMovement != null))
					{
						canBlink = true;
					}
					else
					{
						// Blinking is held while the character pushes or is almost falling.
						canBlink = !sideMovement.isPushing && !sideMovementAnimation.almostFalling.current;
					}
				}
				else
				{
					canBlink = false;
				}
				if (canBlink)
				{
					// A switching on restores the open default eyes; B switching on shows the
					// blink frame.
					if (blinking.A.toggledTrue)
					{
						if (underWater != null && underWater.isUnderwater.current)
						{
							frameGroups.SetFrame(eyesGroup, defaultEyesWater);
						}
						else
						{
							frameGroups.SetFrame(eyesGroup, defaultEyes);
						}
						if (resetMouth)
						{
							if (underWater != null && underWater.isUnderwater.current)
							{
								frameGroups.SetFrame(mouthGroup, defaultMouthWater);
							}
							else
							{
								frameGroups.SetFrame(mouthGroup, defaultMouth);
							}
						}
					}
					if (blinking.B.toggledTrue)
					{
						frameGroups.SetFrame(eyesGroup, blinkFrame);
					}
				}
				// Calls blinking.ToggleNow once whenever defaultEyes has changed since the last
				// frame, as FaceAnim_Griffin changes it.
				if (previousDefaultEyes != defaultEyes)
				{
					previousDefaultEyes = defaultEyes;
					blinking.ToggleNow();
				}
			}
			else
			{
				// Seconds since PlayAnim set playingAnim drive the sequence, which clears
				// playingAnim itself when finished.
				float time = Time.time - playingAnim.toggledTrueTime;
				frameAnims[animID].SetFrame(time, frameGroups, playingAnim);
			}
		}
	}

	public virtual void MouthUVAnimation()
	{
		if (!(askHelpAnim == null))
		{
			// Phase is the fraction through the current loop of askHelpAnim, from 0 up to 1.
			float phase = animationComponent[askHelpAnim.name].normalizedTime % 1f;
			if (!(phase <= mouthOpenTime) && !(phase >= mouthCloseTime) && !mouthOpen)
			{
				frameGroups.SetFrame("Mouth", "Open");
				mouthOpen = true;
			}
			if (!(phase <= 0f) && phase < mouthOpenTime || !(phase <= mouthCloseTime))
			{
				if (mouthOpen)
				{
					frameGroups.SetFrame("Mouth", "Normal");
					mouthOpen = false;
				}
			}
		}
	}

	public virtual void MouthUVAnimation(float animLenght)
	{
		// Example with animLenght 1.5: at time 3.6 the phase is 0.6/1.5 = 0.4, inside 0.2 to 0.6,
		// so the mouth opens; at 4.2 it is 0.8, past 0.6, so it closes.
		float phase = Time.time % animLenght / animLenght;
		frameGroups.SetFrame("Eyes", "Closed");
		if (!(phase <= mouthOpenTime) && !(phase >= mouthCloseTime) && !mouthOpen)
		{
			frameGroups.SetFrame("Mouth", "Open");
			mouthOpen = true;
		}
		// mouthOpen makes each SetFrame call happen once per transition, not every frame.
		if (!(phase <= 0f) && phase < mouthOpenTime || !(phase <= mouthCloseTime))
		{
			if (mouthOpen)
			{
				frameGroups.SetFrame("Mouth", "Normal");
				mouthOpen = false;
			}
		}
	}

	public virtual void Main()
	{
	}
}
