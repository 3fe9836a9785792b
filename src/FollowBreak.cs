/*
 * Copies the target's position plus an offset onto the chosen axes until this object is more than
 * breakDist from its start. It then stops following for good and starts the break clip.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class FollowBreak : MonoBehaviour
{
	public Transform target;

	public bool useStartingOffset = true;
	public Vector3 offset;

	public bool x;
	public bool y;
	public bool z;

	public Vector3 startPos;
	public float breakDist;
	public bool breakFollow;

	public AnimationClip playBreakAnim;

	public virtual void Start ()
	{
		// target must be set before Start when useStartingOffset is on, because its position is
		// read here.
		if (useStartingOffset)
			offset = transform.position - target.position;
		startPos = transform.position;
	}
	
	public virtual void Update ()
	{
		if (!breakFollow)
		{
			if (x)
			{
				float x = target.position.x + offset.x;
				Vector3 position = transform.position;
				position.x = x;
				transform.position = position;
			}

			if (y)
			{
				float y = target.position.y + offset.y;
		        Vector3 position = transform.position;
		        position.y = y;
		        transform.position = position;
			}

			if (z)
			{
				float z = target.position.z + offset.z;
		        Vector3 position = transform.position;
		        position.z = z;
		        transform.position = position;
			}
		}

		// Checked after this frame's move: with breakDist 3, a 3.5-unit drift breaks. The clip
		// starts from time zero at full weight.
		if (!breakFollow && Vector3.Distance(transform.position, startPos) > breakDist)
		{
			breakFollow = true;			
			GetComponent<Animation>()[playBreakAnim.name].enabled = true;
			GetComponent<Animation>()[playBreakAnim.name].weight = 1;
			GetComponent<Animation>()[playBreakAnim.name].time = 0;
		}
	}
}
