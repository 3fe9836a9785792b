/*
 * Sets current for one Update each time the scheduled time passes, then schedules the next tick
 * every seconds later plus up to randomize.
 */
using UnityEngine;
[System.Serializable]
public class Timer {
	public bool current;
	public float every;
	public float randomize;
	public float next;
	public float last;
	public virtual void  Update (){
		if (Time.time > next) {
			next = Time.time + every + (Random.value * randomize);
			current = true;
			last = Time.time;
		}
		else {
			current = false;
		}
		if (every == 0) {
			every = 5;
		}
	}
}
