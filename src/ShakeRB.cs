/*
 * Applies a z-axis torque to a Rigidbody each frame, shaped by shakeTorqueCurve sampled at the
 * time since shakeTimer.last and scaled by a random multiplier, until the curve's final key time
 * has passed.
 */
using System;
using UnityEngine;

[Serializable]
public class ShakeRB : MonoBehaviour{

	public Rigidbody rb;
	
	public AnimationCurve shakeTorqueCurve;
	public float multiplierMin = 1.0f;
	public float multiplierMax = 1.0f;
	
	public Timer shakeTimer;
	public bool shakeNow;


	public virtual void Start () {
		rb = GetComponent<Rigidbody>();
		
	}
	
	public virtual void Update () {
		shakeTimer.Update();
		// shakeNow keeps the shake running on frames after the timer stops reporting current.
		if(shakeTimer.current) shakeNow = true;
		if(shakeNow){
			if(Time.time <= shakeTimer.last + shakeTorqueCurve.keys[shakeTorqueCurve.keys.Length-1].time){
				//SHAKE BODY
				rb.AddTorque( new Vector3((0), (0), (shakeTorqueCurve.Evaluate(Time.time-shakeTimer.last))) * UnityEngine.Random.Range(multiplierMin,multiplierMax));
			}else shakeNow = false;
		}
		
	}

}
