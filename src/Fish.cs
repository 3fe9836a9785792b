/*
 * Serializable data holder for one fish: its transform, animation and body references, swim
 * target, velocity, swim timing, angle values, and current and previous flags for swimming away
 * and being underwater.
 */
using UnityEngine;

[System.Serializable]
public class Fish{
	public Transform transform;
	public Animation animation;
	public Vector3 targetPos;
	public Vector2 velocity;
	public float lastSwimTime;
	public float nextSwimTime;
	public float angleTarget;
	public float angleSpeed;
	public float angle;
	public bool swimmingAway;
	public bool wasSwimmingAway;
	public bool underwater;
	public bool wasUnderwater;
	public Transform body;
}
