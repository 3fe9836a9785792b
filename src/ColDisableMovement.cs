using System;
using UnityEngine;

[Serializable]
public class ColDisableMovement : MonoBehaviour
{
	public p isGrounded;
	public SideMovement sideMovement;
	public bool debug;
	
	#if true	
	public ColDisableMovement()
	{
	}

	public virtual void Start()
	{
		isGrounded = (p) GetComponentInChildren(typeof(p));
		sideMovement = (SideMovement) GetComponentInChildren(typeof(SideMovement));
	}

	public virtual void Update()
	{
	}

	public virtual void OnCollisionStay()
	{
		if ((!isGrounded.isGrounded))
		{
			sideMovement.disableMovementUntil = (Time.time + 0.2f);
			if (((Time.frameCount % 2) == 0))
			{
				DebugUtility.DrawPoint(transform.position, 1f, Color.red);
			}
		}
	}

	public virtual void Main()
	{
	}
	#endif
}
