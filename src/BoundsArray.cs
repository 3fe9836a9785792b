/*
 * A serializable set of Bounds treated as one region: a point is inside if any box contains it,
 * optionally with every box offset by a center, and the boxes can be drawn as gizmos.
 */
using UnityEngine;

[System.Serializable]
public class BoundsArray
{	
	public Bounds[] bounds;
	
	public virtual bool Contains(Vector3 point)
	{
		for(int i = 0; i < bounds.Length; i ++)
		{
			if(bounds[i].Contains(point)) return true;
		}
		return false;
	}
	
	public virtual bool ContainsWithCenter(Vector3 point, Vector3 center)
	{
		return BoundsUtility.BoundsContainsWithCenterMultiple(bounds, point, center);
	}
	
	public virtual void DrawWireCubes()
	{
		for(int i = 0; i < bounds.Length; i ++)
		if(bounds != null)
		{
			Gizmos.DrawWireCube(bounds[i].center, bounds[i].size);
		}
	}

	public virtual void DrawWireCubesWithCenter(Vector3 center)
	{
		if(bounds != null)
		{
			for(int i = 0; i < bounds.Length; i ++)
			{
				// The element is changed in place in the array, so its center is restored after
				// drawing to keep the stored bounds unchanged.
				var origCenter = bounds[i].center;
				bounds[i].center += center;
				Gizmos.DrawWireCube(bounds[i].center, bounds[i].size);
				bounds[i].center = origCenter;
			}
		}
	}

}
