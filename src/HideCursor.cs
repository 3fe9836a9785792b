/*
 * Hides the cursor at start, and again whenever the timer reports current.
 */
using UnityEngine;

[System.Serializable]
public class HideCursor : MonoBehaviour {

	public Timer hideTimer;

	public void Start () {

		Cursor.visible = false;

	}

	public void Update () {

		hideTimer.Update();
		if(hideTimer.current) Cursor.visible = false;

	}

}
