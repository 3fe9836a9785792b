/*
 * Static lookup helpers for scene objects. Every ReverseFind method uses the same recursion:
 * search the start transform and its children, and if nothing is found repeat from the parent. The
 * result therefore comes from the nearest ancestor whose subtree holds a match, or is null at the
 * root. The name helpers scan tagged objects or a hierarchy for an exact or partial name, and the
 * GetClosest helpers pick the item nearest a point.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class FindUtility : MonoBehaviour
{
	public static Renderer ReverseFindRenderer(Transform startSearchFrom)
	{
		// GetComponentInChildren includes the transform itself, and each climb searches the
		// parent's whole subtree again, including the branch already checked.
		Renderer rend = startSearchFrom.GetComponentInChildren(typeof(Renderer)) as Renderer;

		if (rend == null && startSearchFrom.parent != null)
			rend = ReverseFindRenderer(startSearchFrom.parent);

		return rend;
	}

	public static Animation ReverseFindAnimation(Transform startSearchFrom)
	{
		Animation anim = startSearchFrom.GetComponentInChildren(typeof(Animation)) as Animation;

		if (anim == null && startSearchFrom.parent != null)
			anim = ReverseFindAnimation(startSearchFrom.parent);

		return anim;
	}

	public static SideMovement ReverseFindSideMovement(Transform startSearchFrom)
	{
		SideMovement cmp = startSearchFrom.GetComponentInChildren(typeof(SideMovement)) as SideMovement;

		if (cmp == null && startSearchFrom.parent != null)
			cmp = ReverseFindSideMovement(startSearchFrom.parent);

		return cmp;
	}

	public static PickUpRigidbody ReverseFindPickUpRigidbody(Transform startSearchFrom)
	{
		PickUpRigidbody cmp = startSearchFrom.GetComponentInChildren(typeof(PickUpRigidbody)) as PickUpRigidbody;

		if (cmp == null && startSearchFrom.parent != null)
			cmp = ReverseFindPickUpRigidbody(startSearchFrom.parent);

		return cmp;
	}

	public static JumpSwim ReverseFindJumpSwim(Transform startSearchFrom)
	{
		JumpSwim cmp = startSearchFrom.GetComponentInChildren(typeof(JumpSwim)) as JumpSwim;

		if (cmp == null && startSearchFrom.parent != null)
			cmp = ReverseFindJumpSwim(startSearchFrom.parent);

		return cmp;
	}

	public static Rigidbody ReverseFindRigidbody(Transform startSearchFrom)
	{
		Rigidbody body = startSearchFrom.GetComponentInChildren(typeof(Rigidbody)) as Rigidbody;

		if (body == null && startSearchFrom.parent != null)
			body = ReverseFindRigidbody(startSearchFrom.parent);

		return body;
	}

    public static UVFrameGroups ReverseFindUVFrameGroups(Transform startSearchFrom)
    {
        UVFrameGroups uvGroup = startSearchFrom.GetComponentInChildren(typeof(UVFrameGroups)) as UVFrameGroups;

        if (uvGroup == null && startSearchFrom.parent != null)
            uvGroup = ReverseFindUVFrameGroups(startSearchFrom.parent);

        return uvGroup;
    }

	/// <summary>
	/// Same upward search, for components of type p.
	/// </summary>
	public static p ReverseFindIsGrounded(Transform startSearchFrom)
	{
		p isGrounded = startSearchFrom.GetComponentInChildren(typeof(p)) as p;

		if (isGrounded == null && startSearchFrom.parent != null)
			isGrounded = ReverseFindIsGrounded(startSearchFrom.parent);

		return isGrounded;
	}

	public static SideDetection ReverseFindSideDetection(Transform startSearchFrom)
	{
		SideDetection sides = startSearchFrom.GetComponentInChildren(typeof(SideDetection)) as SideDetection;

		if(sides == null && startSearchFrom.parent != null)
			sides = ReverseFindSideDetection(startSearchFrom.parent);
		
		return sides;
	}

	/// <summary>
	/// A lone tagged object is returned whatever its name. With several, the first exact name match
	/// wins, and with none the result is null.
	/// </summary>
	public static GameObject FindWithTagAndName(string tag, string name)
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
		
		if(objs != null)
		{
			if(objs.Length == 1)
				return objs[0];

			for(int i=0; i<objs.Length; i++)
				if(objs[i].name == name) return objs[i];
		}
		
		return null;
	}

	public static GameObject FindWithNameInArray(GameObject[] array, string name)
	{
		// Linear scan returning the first exact name match or null; every entry must be non-null.
		for(int i=0; i<array.Length; i++)
		{
			if(array[i].name == name)
				return array[i];
		}
		
		return null;
	}

	public static GameObject FindWithNameInObjChildren(GameObject obj, string name)
	{
		// The list starts with obj's own transform, so obj itself matches if it carries the name.
		Transform[] children = obj.GetComponentsInChildren<Transform>();
		
		for(int i=0; i<children.Length; i++)
		{
			if(children[i].name == name)
				return children[i].gameObject;
		}
		
		return null;
	}

	public static GameObject FindWithNameInObjChildren_Contains(GameObject obj, string name)
	{
		Transform[] children = obj.GetComponentsInChildren<Transform>();
		
		for(int i=0; i<children.Length; i++)
		{
			// Case-sensitive substring match; the first transform in hierarchy order wins, so
			// "Head" matches "Cat Head 2".
			if(children[i].name.Contains(name))
				return children[i].gameObject;
		}
		
		return null;
	}
	
	public static GameObject GetClosest(Vector3 to, GameObject[] objs)
	{
		GameObject trans = null;
		// Infinity makes the first object the initial candidate. Strict less-than keeps the
		// earlier object on ties, and an empty array returns null.
		var distance = Mathf.Infinity;
		
		for ( var i=0;i<objs.Length;i++ ) 
		{
			var thisDistance = Vector3.Distance(to, objs[i].transform.position);                        
			
			if (thisDistance < distance) 
			{
				trans = objs[i];
				distance = thisDistance;
			}
		}
		return trans;
	}

	public static Component GetClosestComp(Vector3 to, Component[] objs)
	{
		Component trans = null;
		var distance = Mathf.Infinity;
		
		for ( var i=0;i<objs.Length;i++ ) 
		{
			// Distance is measured from each component's Transform position.
			Transform indTrans = objs[i].GetComponent<Transform>();
			var thisDistance = Vector3.Distance(to, indTrans.position);                        
			
			if (thisDistance < distance) 
			{
				trans = objs[i];
				distance = thisDistance;
			}
		}
		return trans;
	}
}
