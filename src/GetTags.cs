/*
 * Refreshes the list of objects that carry any of several tags on each timer tick, every 3 seconds
 * unless set otherwise.
 */
using UnityEngine;
using System;
[System.Serializable]
public class GetTags {
	public string[] tags;
	public GameObject[] objs;
	public Timer getTimer;

	public virtual void  Update (){
		if (getTimer.every == 0) {
			getTimer.every = 3.0F;
		}
		getTimer.Update(); // you must assign getTimer in inspector
		if (getTimer.current) {
			GetObjs();
		}
	}

	public virtual void  GetObjs (){
		if ((tags!=(null)) && (tags.Length==1)) {
			objs = GameObject.FindGameObjectsWithTag(tags[0]);
		}
		else {
			// With several tags, the results are appended tag by tag and then copied into one
			// GameObject array.
			var aryObjs = new UnityScript.Lang.Array();
			for (var i = 0; i < tags.Length; i++) {
				var newObjs = GameObject.FindGameObjectsWithTag(tags[i]);
				foreach (var obj in newObjs) {
					aryObjs.Push(obj);
				}
			}
			objs = (GameObject[])aryObjs.ToBuiltin(typeof(GameObject));
		}
	}
}
