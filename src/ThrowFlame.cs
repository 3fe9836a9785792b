/*
 * Runs a timed flame attack each time throwFlame turns on, unless a screamChance roll cancels it
 * and starts the still animation instead. After flameDelay seconds it plays one sound and spawns a
 * flame prefab on each frame flameTimer.current is set, while FixedUpdate pushes the head
 * rigidbody backwards. Both stop once flameDelay + flameDuration has passed and current is
 * cleared.
 */
using System;
using UnityEngine;
using UnityScript;

[Serializable]
public class ThrowFlame : MonoBehaviour
{
	public PlayStillAnimation anim;
	
	public ToggleBoolean throwFlame;
	
	public float flameDelay = 0.5f;
	
	public float flameDuration = 0.5f;
	
	public Transform flameOrigin;
	
	public Vector3 flameOriginFwd = new Vector3(-1,0,0);
	
	public GameObject flamePrefab;
	
	public Timer flameTimer;
	
	public float flameSpeed = 5;
	
	public Rigidbody headRB;
	
	public float flameForceBack = 10;
	
	public float addVel;
	
	public PlayRandomSound sound;
	
	public bool playedSound;
	
	public float screamChance = 0.2f;
	
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		throwFlame.Update();
		if ( throwFlame.toggledTrue )
		{
			if ( UnityEngine.Random.value < screamChance )
			{
				throwFlame.current = false;
				anim.animationPlay.current = true;
			}
			else
			{
				anim.PlayNoSound();
				playedSound = false;
			}
		}
		flameTimer.Update();
		if ( throwFlame.current )
		{
			if ( Time.time > throwFlame.toggledTrueTime + flameDelay )
			{
				if ( !playedSound )
				{
					playedSound = true;
					sound.PlaySound();
				}
				if ( flameTimer.current )
				{
					GameObject obj = (GameObject)Instantiate(flamePrefab);
					obj.transform.position = flameOrigin.position;
					// Shifts the spawn point by the head's velocity at the origin times addVel;
					// with addVel 0 the flame starts exactly at flameOrigin.
					obj.transform.position += headRB.GetPointVelocity(flameOrigin.position)*addVel;
					Flame flame = obj.GetComponent<Flame>();
					flame.pSpeed.lockToSource = flameOrigin;
					// Only x and y are set, from the origin's world-space forward; e.g. forward
					// (-1,0,0) on an unrotated origin with flameSpeed 5 gives (-5,0).
					flame.pSpeed.startSpeed.x = flameSpeed * flameOrigin.TransformDirection(flameOriginFwd).x;
					flame.pSpeed.startSpeed.y = flameSpeed * flameOrigin.TransformDirection(flameOriginFwd).y;
					flame.pSpeed.Reset();
				}
			}
			if ( Time.time > throwFlame.toggledTrueTime + flameDelay + flameDuration )
			{
				throwFlame.current = false;
			}
		}
	}

	public virtual void FixedUpdate()
	{
		if ( throwFlame.current )
		{
			if ( Time.time > throwFlame.toggledTrueTime + flameDelay )
			{
				headRB.AddForce(flameOrigin.TransformDirection(-flameOriginFwd) * flameForceBack);
			}
		}
	}
}
