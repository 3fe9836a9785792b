/*
 * Alternates two ToggleBooleans, holding each one on for a random duration within its range. Both
 * are then refreshed so their edge flags show the switch.
 */
using UnityEngine;
[System.Serializable]
public class TimerToggle {
	public ToggleBoolean A;
	public ToggleBoolean B;

	public Vector2 ADuration;
	public Vector2 BDuration;
	public float nextToggleTime;

	public virtual void  Update (){
		if (Time.time > nextToggleTime) {
			if (A.current || (!A.current && !B.current)) {
				A.current = false;
				B.current = true;
				nextToggleTime = Time.time + Random.Range(BDuration.x, BDuration.y);
			}
			else if (B.current) {
				B.current = false;
				A.current = true;
				nextToggleTime = Time.time + Random.Range(ADuration.x, ADuration.y);
			}
		}
		A.Update();
		B.Update();
	}

	public virtual void  ToggleNow (){
		// The switch happens on a later frame's Update, because the check needs the time to pass
		// this value.
		nextToggleTime = Time.time;
	}
}
