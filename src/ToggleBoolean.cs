/*
 * Tracks a boolean across updates and reports its edges. justToggled is set on any change,
 * toggledTrue on a change from false to true, and toggledFalse on a change from true to false;
 * each lasts until the next Update, along with the time of that edge. The parameterless Update
 * reads current as others have set it, while the other overload assigns it first.
 */
using UnityEngine;
[System.Serializable]
public class ToggleBoolean {
	public bool current;
	public bool previous;
	public bool justToggled;
	public bool toggledTrue;
	public bool toggledFalse;
	public float toggledTime;
	public float toggledTrueTime;
	public float toggledFalseTime;
	public virtual void Update (){
		// down is only the constant true, so comparing current with it is the same as testing
		// current.
		var down = true;
		if (current != previous) {
			justToggled = true;
		}
		else {
			justToggled = false;
		}
		if ((current == down) && !previous) {
			toggledTrue = true;
		}
		else {
			toggledTrue = false;
		}
		if (!current && (previous == down)) {
			toggledFalse = true;
		}
		else {
			toggledFalse = false;
		}
		previous = current;
		if (toggledTrue) {
			toggledTrueTime = Time.time;
			toggledTime = Time.time;
		}
		if (toggledFalse) {
			toggledFalseTime = Time.time;
			toggledTime = Time.time;
		}
		previous = current;
	}

	public virtual void  Update ( bool newCurrent   ){
		var down = true;
		current = newCurrent;
		if (current != previous) {
			justToggled = true;
		}
		else {
			justToggled = false;
		}
		if ((current == down) && !previous) {
			toggledTrue = true;
		}
		else {
			toggledTrue = false;
		}
		if (!current && (previous == down)) {
			toggledFalse = true;
		}
		else {
			toggledFalse = false;
		}
		if (toggledTrue) {
			toggledTrueTime = Time.time;
			toggledTime = Time.time;
		}
		if (toggledFalse) {
			toggledFalseTime = Time.time;
			toggledTime = Time.time;
		}
		previous = current;
	}

	/// <summary>
	/// Copies the state of another instance, but leaves toggledTime as it was.
	/// </summary>
	public virtual void  GetValues ( ToggleBoolean other   ){
		current = other.current;
		previous = other.previous;
		justToggled = other.justToggled;
		toggledTrue = other.toggledTrue;
		toggledFalse = other.toggledFalse;
		toggledTrueTime = other.toggledTrueTime;
		toggledFalseTime = other.toggledFalseTime;
	}
}
