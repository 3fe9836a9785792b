/*
 * Moves this object with a target transform on the chosen axes, keeping an offset whose x is
 * mirrored to match a root character's facing. The target is looked up by tag at start and again
 * each frame while it is missing. With lerp at zero the object snaps; otherwise it eases toward
 * the offset position.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class Follow : MonoBehaviour
{	
	public Transform target;

	[Space(20)]
	public Transform rootCharacter;
	public Follow getRootCharacerFrom;
	public bool useRootCharSide;
	public bool invertSide;

	[Space(20)]
	public string findTag;

	public bool useStartingOffset = true;
	[Space(20)]
	public Vector3 offset;

	[Space(20)]
	public bool x;
	public bool y;
	public bool z;

	public float lerp;

	public virtual void FindTarget()
	{
		GameObject foundTarget = GameObject.FindGameObjectWithTag(findTag);
		if(foundTarget != null)
			target = foundTarget.transform;
	}

	public virtual void Start ()
	{
		if(findTag != string.Empty)
			FindTarget();
		// The default offset is the spacing between the two objects at start, so following keeps
		// that spacing.
		if (target != null && useStartingOffset)
			offset = transform.position - target.position;
	}


	public virtual void Update ()
	{
		if (target == null)
		{
			if(findTag != string.Empty)
				FindTarget();
		}
		else
		{
			Vector3 finalOffset = offset;
			// The root character can be read from another Follow each frame, so several followers
			// share one facing source.
			if(getRootCharacerFrom != null)
				rootCharacter = getRootCharacerFrom.rootCharacter;
			if(rootCharacter != null && useRootCharSide)
			{
				// Facing is the sign of the root's x scale: offset.x 2 with scale.x -1 becomes -2,
				// and invertSide turns it back to 2.
				var invertFactor = (int) Mathf.Sign(rootCharacter.localScale.x);
				if (invertSide)
					invertFactor = -invertFactor;

				finalOffset.x = finalOffset.x * invertFactor;
			}


			if (x)
			{
				if (lerp == 0)
				{
					float x = target.position.x + finalOffset.x;
			        Vector3 position = transform.position;
			        position.x = x;
			        transform.position = position;
				}
				else
				{
					// Each frame covers deltaTime*lerp of the remaining gap, clamped to the whole
					// gap; lerp 5 at 0.02 s covers 10%.
					var x = Mathf.Lerp(transform.position.x, target.position.x + finalOffset.x, Time.deltaTime * lerp);
					var position1 = transform.position;
					position1.x = x;
					transform.position = position1;
				}
			}

			if (y)
			{
				if (lerp == 0)
				{
					float y = target.position.y + finalOffset.y;
					Vector3 position = transform.position;
					position.y = y;
					transform.position = position;
				}
				else
				{
					var y = Mathf.Lerp(transform.position.y, target.position.y + finalOffset.y, Time.deltaTime * lerp);
					var position1 = transform.position;
					position1.y = y;
					transform.position = position1;
				}
			}

			if (z)
			{
				if (lerp == 0)
				{
					float z = target.position.z + finalOffset.z;
					Vector3 position = transform.position;
					position.z = z;
					transform.position = position;
				}
				else
				{
					var z = Mathf.Lerp(transform.position.z, target.position.z + finalOffset.z, Time.deltaTime * lerp);
					var position1 = transform.position;
					position1.z = z;
					transform.position = position1;
				}
			}
		}
	}
}
