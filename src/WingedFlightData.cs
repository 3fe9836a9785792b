/*
 * Data records WingedFlight uses for timed wing-force entries and for spring-driven secondary
 * bones.
 */
using System;
using UnityEngine;
using UnityScript;
using Object = UnityEngine.Object;

[Serializable]
public class WingedFlightCurve
{
	public Direction wing;
	
	public float startTime;
}

[Serializable]
public class WingedFlightSecondaryAnimationObject
{
	public Transform bone;
	
	public FloatSpring rotation;
	
	public float multiplier;
}
