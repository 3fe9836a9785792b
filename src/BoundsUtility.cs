/*
 * Static containment tests for Bounds offset by a point or by a Transform's position: the box is
 * shifted, tested and shifted back.
 */
using UnityEngine;

[System.Serializable]
public class BoundsUtility : MonoBehaviour
{
	public virtual void Main()
	{
	}

	public static bool BoundsContainsWithCenter(Bounds bounds, Vector3 point, Vector3 center)
	{
		var ret1 = false;
		var origCenter = bounds.center;
		bounds.center += center;
		ret1 = bounds.Contains(point);
		bounds.center = origCenter;
		return ret1;
	}
	
	public static bool BoundsContainsWithCenter(Bounds bounds, Vector3 point, Transform center)
	{
		var ret1 = false;
		var origCenter = bounds.center;
		bounds.center += center.position;
		ret1 = bounds.Contains(point);
		bounds.center = origCenter;
		return ret1;
	}
	
	/// <summary>
	/// Array elements are shifted in place and restored before the method returns, so the caller's
	/// bounds stay as they were. Returns true on the first hit and false for an empty array. A box
	/// centred at (0,1,0) with size 2, offset by (10,0,0), contains (10.5,1,0).
	/// </summary>
	public static bool BoundsContainsWithCenterMultiple(Bounds[] bounds, Vector3 point, Vector3 center)
	{
		for(int i = 0; i < bounds.Length; i ++)
		{
			var origCenter = bounds[i].center;
			bounds[i].center += center;
			var ret1 = bounds[i].Contains(point);
			bounds[i].center = origCenter;
			if(ret1)return true;
		}
		return false;
	}
}
