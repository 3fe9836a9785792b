/*
 * Turns on the scene's RideGauge once at start, and does nothing when none exists.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class EnableRideGauge : MonoBehaviour
{
	public virtual void  Start (){
        RideGauge rideGauge = GameObject.FindObjectOfType(typeof(RideGauge)) as RideGauge;
        if(rideGauge != null)
            rideGauge.SetRideGauge(true);
	}
	public EnableRideGauge() {}
}
