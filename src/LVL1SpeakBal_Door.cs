/*
 * Keeps the speech balloon from playing until the door has opened. It then schedules the next play
 * delayAfterDoor after door.openTime.
 */
using System;
using UnityEngine;

[Serializable]
public class LVL1SpeakBal_Door : MonoBehaviour
{
	public OpenDoor door;
	public SpeakBaloonAnimate baloonAnim;
	public ToggleBoolean doorOpened;
	public float delayAfterDoor = 1f;
	public virtual void Start()
	{
		baloonAnim = (SpeakBaloonAnimate)GetComponent(typeof(SpeakBaloonAnimate));
	}

	public virtual void Update()
	{
		// The door state is copied in before doorOpened.Update so that toggledTrue reacts to this
		// frame's value.
		doorOpened.current = door.alreadyOpened;
		doorOpened.Update();
		if(!doorOpened.current)
		baloonAnim.playEnabled = false;
		if(doorOpened.toggledTrue)
		baloonAnim.playEvery.next = door.openTime + delayAfterDoor;
	}

	public virtual void Main()
	{
	}
}
