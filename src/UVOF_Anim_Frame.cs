/*
 * One step: after time seconds, show frame in group.
 */
using System;
using UnityEngine;

[Serializable]
public class UVOF_Anim_Frame
{
	public float time;

	public int group;

	public int frame;

	public bool played;

	public UVOF_Anim_Frame()
	{
	}
}
