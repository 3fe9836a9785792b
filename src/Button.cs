/*
 * Turns a held flag into one-frame edge flags: each Update sets down or up only on the call where
 * pressed changes, and stamps the time.
 */
using UnityEngine;
[System.Serializable]
public class Button {
	public bool pressed;
	public bool up; 
	public bool down;
	public bool previouslyPressed;
	public float lastDownTime;
	public float lastUpTime;
	public virtual void  Update (){
		if (pressed && !previouslyPressed)
		{
			down = true;
			lastDownTime = Time.time;
		}  
		else down = false;
		if (!pressed && previouslyPressed) 
		{
			up = true;
			lastUpTime = Time.time;
		}
		else up = false;
		previouslyPressed = pressed;
	}
}
