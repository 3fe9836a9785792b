/*
 * Moves a low-pass cutoff toward lowPass when the player's UnderWater component goes under, and
 * toward 22000 when it leaves. The player is looked up again whenever getTimer is current.
 */
using UnityEngine;

[System.Serializable]
public class UnderwaterMusic : MonoBehaviour
{
	
	public UnderWater underWaterChar;
	public Timer getTimer;
	public string playerTag = "Player";
	public float lowPass = 650;
	
	public float blendSpeedDown = 3;
	public float blendSpeedUp = 0.2f;
	public float currentFreq = 10000;
	public float targetFreq = 10000;
	public AudioLowPassFilter lowPassFilter;
	
	
	public virtual void GetUnderWaterChar()
	{	
		//player
		GameObject obj = GameObject.FindGameObjectWithTag(playerTag);
		if(obj != null) 
		{
			underWaterChar = obj.GetComponentInChildren<UnderWater>();
		}
	}
	
	public virtual void Start()
	{
		if (getTimer.every == 0) getTimer.every = 4f;
		lowPassFilter = GetComponent<AudioLowPassFilter>();
	}
	
	public virtual void Update()
	{
		//get timer
		getTimer.Update();
		if(getTimer.current) GetUnderWaterChar();
		
		//set target freq
		if (underWaterChar != null)
		{
			// The target changes only on frames where toggledTrue or toggledFalse is set, so it
			// holds between those frames.
			if (underWaterChar.isUnderwater.toggledTrue) targetFreq = lowPass;
			if (underWaterChar.isUnderwater.toggledFalse) targetFreq = 22000;
		}
		
		
		//interpolate
		if(currentFreq > targetFreq)
			currentFreq = Mathf.Lerp(currentFreq, targetFreq, Time.deltaTime * blendSpeedDown);
		else
			currentFreq = Mathf.Lerp(currentFreq, targetFreq, Time.deltaTime * blendSpeedUp);
		
		// currentFreq eases down using blendSpeedDown and up using blendSpeedUp. Going from 10000
		// toward 650 with deltaTime 0.02 and a speed of 3, one frame gives 10000 - 9350 × 0.06 =
		// 9439.
		lowPassFilter.cutoffFrequency = currentFreq;
	}

	public virtual void Main()
	{
	}

}
