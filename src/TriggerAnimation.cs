/*
 * Plays one AnimationClip on an Animation component when its play flag is raised, whether by the
 * inspector, a Timer, a delayed Invoke, the alwaysPlay check, an underwater condition or another
 * TriggerAnimation. Play sets the clip's time, speed and weight and fires the configured side
 * effects at once. Update then runs effects timed from playedTime, such as sound sequences,
 * spawned prefabs, camera quakes, an end-clip blend and self-disable. FixedUpdate keeps nTime as
 * the clip's last normalized time, which the underwater logic reads and RestoreNTime writes back
 * after a pause ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;


/// <summary>
/// Each message name in msg goes to each object in tgt, through BroadcastMessage when
/// toChildrenAsWell is set so children receive it too.
/// </summary>
[System.Serializable]
public class TrigggerAnim_SendMsg
{
	
	public string[] msg;
	public GameObject[] tgt;
	public bool toChildrenAsWell;
	
	
}




/// <summary>
/// On Play, every collider in cols has enabled set to setEnabled.
/// </summary>
[System.Serializable]
public class TriggerAnim_SetCol
{
	
	public Collider[] cols;	
	public bool setEnabled;
	
}





/// <summary>
/// A timed event fired once per play when more than triggerTime seconds have passed since Play.
/// Quake 1 and 2 raise a low or high quake, and makePrefab spawns at makePrefab_UseBonePos or else
/// at this transform.
/// </summary>
[System.Serializable]
public class SoundSequence
{
	
	
	public AudioSource sound ;
	public float triggerTime ;
	public bool played ;
	
	public int quake ;
	
	
	[Space(20)]
	public GameObject makePrefab ;
	public Transform makePrefab_UseBonePos  ;
	public bool parent = false ;
	
	public bool changeScale;
	public Vector3 newScale ;
	
	
}






[System.Serializable]
public class TriggerAnimation : MonoBehaviour
{
	
	
	public Animation animComp ;
	public AnimationClip animationClip ;
	
	
	[Space(20)]
	
	public bool play ;
	
	public float speed = 1;
	public bool reverse = false ;
	
	public bool disableOtherAnimsOnPlay = false ;
	
	
	/// <summary>
	/// Written only while the clip is enabled and no restore is pending, so it holds the last time
	/// reached before the clip was disabled.
	/// </summary>
	public float nTime;
	
	
	
	
	[Space(20)]
	public bool alwaysPlay = false ;
	
	
	
	
	
	
	
	[Space(10)]
	public bool playDelated ;
	public bool playDelatedAlways ; //using invoke
	public float delay = 1;
	
	[Space(10)]
	public bool useTimer ;
	public Timer playTimer ;
	public GameObject timer_NextPlayDeletesObject;
	
	
	
	[Space(20)]
	public AudioSource playSound;
	public SoundSequence[] soundSequence;
	
	[Space(20)]
	public float playedTime ;
	public bool played ;
	
	public KeyCode useKey ;
	
	
	[Space(20)]
	public Transform mixingTransform ;
	
	public Transform[] mixingTransformSelect ;
	
	
	
	
	[Space(30)]
	public AnimationClip endAnimTrigger ;
	public float endAnimSpeed = 1;
	
	
	[Space(30)]
	public AlphaControl triggerAlphaControl ;
	
	
	[Space(20)]
	public TriggerAnimation[] triggerOtherAnim;
	
	
	
	
	[Space(20)]
	public FaceAnim triggerUVAnim;
	public int animID  ;
	
	
	[Space(20)]
	public bool disableAfterAnim = false ;
	public float  disableDelay  = 3;
	
	
	public bool lockDelayedPlay = false ;
	
	
	[Space(20)]
	public bool triggerPauseOverlay = false ;
	public float overlayTgtSet ;
	public Pause pauseObj;
	public float triggerPauseOverlay_Delay =0 ;
	
	
	
	
	[Space(20)]
	public TrigggerAnim_SendMsg[] sendMsg;
	
	
	
	
	[Space(20)]
	public UnderWater condition_Underwater ;
	public float condition_Underwater_TimeLeft = 0;
	public float condition_Underwater_Delay = 1;
	
	
	
	
	[Space(20)]
	public TriggerAnim_SetCol[] triggerSetCols;
	
	
	[Space(20)]
	public bool unPauseStoreNTime = false ;
	
	
	[Space(20)]
	public OffsetFramesAnim[] offsetFramesAnim_Reset;
	
	
	[Space(20)]
	public bool restoringNTime ;
	
	
	/// <summary>
	/// Waits one frame before writing nTime back; restoringNTime stops FixedUpdate from overwriting
	/// nTime during that wait.
	/// </summary>
	public virtual IEnumerator RestoreNTime ()
	{
		restoringNTime = true;
		yield return null;
		animComp[animationClip.name].normalizedTime = nTime;
		restoringNTime = false;
	}
	
	
	void FixedUpdate ()
	{
		if(unPauseStoreNTime)
		if(pauseObj.unStoppedThisFrame)
		{
			StartCoroutine(RestoreNTime());
		}
		
		if(animComp[animationClip.name].enabled && !restoringNTime)
		nTime = animComp[animationClip.name].normalizedTime;
		
		
	}
	
	
	public virtual void SendMsg ()
	{
		for(int m = 0 ; m < sendMsg.Length ; m ++)
		{
			for(int t = 0 ; t < sendMsg[m].tgt.Length ; t ++)
			{
				for(int mes = 0 ; mes < sendMsg[m].msg.Length ; mes ++)
				{
					if(sendMsg[m].toChildrenAsWell)
					sendMsg[m].tgt[t].BroadcastMessage(sendMsg[m].msg[mes]);
					else
					sendMsg[m].tgt[t].SendMessage(sendMsg[m].msg[mes]);
				}
			}
		}
	}
	
	
	void Start ()
	{
		if(animComp == null)
		animComp = GetComponent<Animation>();
		
		
		if(animComp != null)
		{
			if(mixingTransform != null)
			animComp[animationClip.name].AddMixingTransform(mixingTransform);
			
			
			if(RuntimeServices.EqualityOperator(mixingTransformSelect ,  null) == false)
			if(mixingTransformSelect.Length > 0)
			{
				for(int i = 0 ; i < mixingTransformSelect.Length ; i ++)
				{
					animComp[animationClip.name].AddMixingTransform(mixingTransformSelect[i], false);
				}
			}
			
		}
		
		
		// Takes the first Pause found in the scene, which the resume check and SetOverlay use.
		pauseObj = (Pause)FindObjectOfType(typeof(Pause));
		
		
		condition_Underwater_TimeLeft = condition_Underwater_Delay ;
		
		
	}
	
	
	
	void Update ()
	{
		
		//useTimer
		if(useTimer)
		{
			playTimer.Update();
			
			// Each time the timer reports current, play is raised and timer_NextPlayDeletesObject
			// is destroyed.
			if(playTimer.current)
			{
				if(timer_NextPlayDeletesObject != null)
				Destroy(timer_NextPlayDeletesObject);
				
				play = true;
			}
			
		}
		
		
		
		
		//delated ---------------------------
		if(playDelated)
		{
			// Cleared at once so only one Invoke is scheduled per request.
			playDelated = false;
			Invoke("Play", delay);
			lockDelayedPlay = true;
		}
		
		
		
		
		
		//always play when it's not enabled
		if(alwaysPlay)
		if(!animComp[animationClip.name].enabled || animComp[animationClip.name].weight < 0.1f)
		play = true;
		
		
		
		
		//test if we have a underWaterScript set as condition
		if(!animComp[animationClip.name].enabled)
		if(condition_Underwater != null)
		{
			//its underWater, force the anim to start animating under water.
			if(nTime > 0.9f) //test if the nTime is near end of anim in situation that it was finishing playztex above water, and player is going under water
			if(condition_Underwater.isUnderwater.current)
			{
				// Both checks share one countdown and run only while the clip is disabled. If the
				// clip stopped near its end (nTime above 0.9) and the object stays under water for
				// condition_Underwater_Delay seconds, the clip replays in reverse. Each else
				// branch resets the countdown when its condition lapses.
				condition_Underwater_TimeLeft -= Time.deltaTime;
				if(condition_Underwater_TimeLeft <= 0)
				{
					condition_Underwater_TimeLeft = condition_Underwater_Delay;
					reverse = true;
					play = true;
				}
			}
			else
			condition_Underwater_TimeLeft = condition_Underwater_Delay;
			
			
			//force the anim to start animating above water.
			if(nTime < 0.1f)//test if the nTime is near end of anim in situation that it was finishing playztex inside water and now player is above water
			if(!condition_Underwater.isUnderwater.current)
			{
				// In the mirror case, a clip stopped near its start (nTime below 0.1) that stays
				// above water for the delay replays forward.
				condition_Underwater_TimeLeft -= Time.deltaTime;
				if(condition_Underwater_TimeLeft <= 0)
				{
					condition_Underwater_TimeLeft = condition_Underwater_Delay;
					reverse = false;
					play = true;
				}
			}
			else
			condition_Underwater_TimeLeft = condition_Underwater_Delay;
		}
		
		
		
		if(play)
		{
			
			// playDelatedAlways defers every play by delay seconds; play is still cleared now, so
			// each request is handled once.
			if(playDelatedAlways)
			{
				Invoke("Play", delay);
				lockDelayedPlay = true;
			}
			else
			Play();
			
			
			play = false;
			
			
			//reset offset uv
			for(int i = 0 ; i < this.offsetFramesAnim_Reset.Length ; i ++)
			{
				this.offsetFramesAnim_Reset[i].ResetAnim();
			}
			
			
			
			
			if(timer_NextPlayDeletesObject != null)
			Destroy(timer_NextPlayDeletesObject);
			
		}
		
		
		
		if(played)
		{
			
			// totalTime restarts at each Play, which also clears every SoundSequence played flag
			// so the entries fire again.
			float totalTime = Time.time - playedTime ;
			
			
			//play sounds
			for(int i = 0 ; i < this.soundSequence.Length ; i ++)
			{
				if(this.soundSequence[i].played == false)
				if(totalTime > this.soundSequence[i].triggerTime)
				{
					
					if(this.soundSequence[i].sound != null)
					this.soundSequence[i].sound.Play();
					
					
					this.soundSequence[i].played = true;
					
					
					
					if(this.soundSequence[i].quake > 0)
					{
						Shakiness shak = null ;
						// Shakiness is looked up on the main camera's parent, so with no parent
						// the quake is skipped.
						if(Camera.main.transform.parent != null)
						shak = (Shakiness)Camera.main.transform.parent.GetComponent(typeof(Shakiness));
						
						if(shak != null)
						{
							if(this.soundSequence[i].quake == 1 )
							shak.lowQuake = true ;
							if(this.soundSequence[i].quake == 2 )
							shak.highQuake =  true;
						}
						
					}
					
					
					if(this.soundSequence[i].makePrefab != null)
					{
						
						GameObject localPrefab = null;
						
						localPrefab = (GameObject)Instantiate(this.soundSequence[i].makePrefab);
						
						
						if(this.soundSequence[i].makePrefab_UseBonePos != null)
						{
							localPrefab.transform.position = this.soundSequence[i].makePrefab_UseBonePos.position;
							
							if(this.soundSequence[i].parent)
							localPrefab.transform.parent = this.soundSequence[i].makePrefab_UseBonePos;
						}
						else
						{
							localPrefab.transform.position = this.transform.position;
							
							if(this.soundSequence[i].parent)
							localPrefab.transform.parent = this.transform;
						}
						
						
						if(this.soundSequence[i].changeScale)
						localPrefab.transform.localScale = this.soundSequence[i].newScale;
						
					}
					
				}
			}
			
			
			
			
			// Past 90% of the clip, endAnimTrigger is enabled and its weight eased toward 1 by
			// Time.deltaTime times 10 each frame.
			if(animComp[animationClip.name].normalizedTime > 0.9f)
			if(endAnimTrigger != null)
			{
				animComp[endAnimTrigger.name].enabled = true;
				animComp[endAnimTrigger.name].weight = Mathf.Lerp(animComp[endAnimTrigger.name].weight, 1, Time.deltaTime * 10);
				animComp[endAnimTrigger.name].speed = endAnimSpeed ;
			}
			
			
			// Deactivates this GameObject once disableDelay seconds have passed since the last
			// Play.
			if(disableAfterAnim)
			if( totalTime > disableDelay)
			this.gameObject.SetActive(false);
			
			
		}
		
	}
	
	
	
	
	public virtual void Play ()
	{
		
		AnimationState e;
		// Every state in animComp is disabled, including this clip, which the steps below enable
		// again.
		if(this.disableOtherAnimsOnPlay)
		{
			//try to disable any animation yet enabled
			
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.animComp);
			while(enumerator.MoveNext())
			{
				object o = enumerator.Current;
				
				if(o is AnimationState == false)
				o = RuntimeServices.Coerce(o, typeof(AnimationState));
				
				
				e = (AnimationState)o;
				{
					e.enabled = false;
				}
				
				UnityRuntimeServices.Update(enumerator, e);
			}
			
		}
		
		
		
		
		
		
		// A repeat play only rearms the sound sequence; the first play also adds the mixing
		// transforms, which Start adds as well.
		if(played)
		{
			//reset the sound sequences
			for(int i = 0 ; i < this.soundSequence.Length ; i ++)
			{
				this.soundSequence[i].played = false;
			}
		}
		else
		{
			if(this.mixingTransform != null)
			this.animComp[this.animationClip.name].AddMixingTransform(this.mixingTransform);
			
			
			if(RuntimeServices.EqualityOperator(this.mixingTransformSelect , null) == false)
			if(this.mixingTransformSelect.Length > 0)
			{
				for(int i = 0 ; i < this.mixingTransformSelect.Length ; i ++)
				{
					this.animComp[this.animationClip.name].AddMixingTransform(this.mixingTransformSelect[i], false);
				}
			}
			
		}
		
		this.animComp[this.animationClip.name].enabled = true;
		this.animComp[this.animationClip.name].weight = 1;
		
		
		// Reverse starts at the clip's end with negated speed, so speed 1.5 reversed runs from
		// length back toward 0 at -1.5.
		if(reverse)
		{
			this.animComp[this.animationClip.name].time = this.animComp[this.animationClip.name].length;
			this.animComp[this.animationClip.name].speed = -speed;
		}
		else
		{
			this.animComp[this.animationClip.name].time = 0;
			this.animComp[this.animationClip.name].speed = speed;
		}
		
		
		// Setting playedTime and played starts the timed effects that Update runs.
		this.playedTime = Time.time;
		
		played = true;
		
		
		if(this.playSound != null)
		this.playSound.Play();
		
		
		if(this.triggerAlphaControl != null)
		{
			this.triggerAlphaControl.enabled = true;
			triggerAlphaControl.unHide = true;
			triggerAlphaControl.PlayAgain();
		}
		
		
		
		if(RuntimeServices.EqualityOperator(this.triggerOtherAnim , null) == false)
		{
			for(int i = 0 ; i < this.triggerOtherAnim.Length ; i ++)
			{
				if(this.triggerOtherAnim[i] != null)
				this.triggerOtherAnim[i].play = true;
			}
		}
		
		
		
		
		if(this.triggerUVAnim != null)
		{
			this.triggerUVAnim.animID = this.animID ;
			this.triggerUVAnim.playingAnim.current = true;
		}
		
		
		
		// SetOverlay sets the overlay target after triggerPauseOverlay_Delay seconds.
		if(triggerPauseOverlay)
		Invoke("SetOverlay", triggerPauseOverlay_Delay);
		
		
		SendMsg();
		
		
		
		
		if(RuntimeServices.EqualityOperator(triggerSetCols , null) == false)
		{
			for(int i = 0 ; i < this.triggerSetCols.Length ; i ++)
			{
				for(int ii = 0 ; ii < this.triggerSetCols[i].cols.Length ; ii ++)
				{
					this.triggerSetCols[i].cols[ii].enabled = this.triggerSetCols[i].setEnabled ;
				}
			}
		}
		
	}
	
	
	
	
	public virtual void SetOverlay ()
	{
		// Does nothing when no Pause object was found at Start.
		if(pauseObj != null)
		
		pauseObj.overlayLerp.target = overlayTgtSet;
	}
	
}
