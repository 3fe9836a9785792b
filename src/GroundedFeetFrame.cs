/*
 * Shows one UV frame on the feet group while grounded and another while not, checked every frame;
 * Start fills any unassigned reference from the parent's children.
 */
using UnityEngine;
using System;

[Serializable]
public class GroundedFeetFrame : MonoBehaviour
{
	[Header("----------Input-------------")]
	public int feetGroup ;
	public int groundedFrame ;
	public int looseFrame ;
	
	[Header ( "----------Comps-------------" )]
	public UVFrameGroups frameGroups ;
	public p isGrounded ;
	
	public virtual void Start ()
	{
		if (frameGroups == null)
			frameGroups = transform.parent.GetComponentInChildren<UVFrameGroups>();
		if (isGrounded == null)
			isGrounded = transform.parent.GetComponentInChildren<p>();
	}
	
	
	
	
	public virtual void Update ()
	{
		// SetFrame is called every frame, even when the grounded state has not changed.
		if (isGrounded.isGrounded)
			frameGroups.SetFrame ( feetGroup, groundedFrame );
		else
			frameGroups.SetFrame ( feetGroup, looseFrame );
	}
}
