/*
 * Searches for an object by tag on timer ticks, every 3 seconds by default, until one is found.
 */
using UnityEngine;
[System.Serializable]
public class GetTag {
	public string tag;
	public GameObject obj;
	public Timer getTimer;
	public virtual void  Update (){
		if (getTimer.every == 0) {
			getTimer.every = 3;
		}
		getTimer.Update();
		// you must assign getTimer in inspector
		if (getTimer.current && obj == null) {
			obj = GameObject.FindGameObjectWithTag(tag);
		}
	}
}
