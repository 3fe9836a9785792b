/*
 * Destroys the listed components, and this object's ConfigurableJoint if asked, whenever
 * beingPicked on pickableRB or any of otherPRB reports toggledTrue.
 */
using System;
using UnityEngine;

[Serializable]
public class PickRemoveScript : MonoBehaviour
{
	public PickableRigidbody pickableRB;

	public PickableRigidbody[] otherPRB;

	public MonoBehaviour[] removeScripts;

	public bool removeConfigurableJoint;

	public virtual void Start()
	{
		if (pickableRB == null)
		{
			pickableRB = GetComponentInChildren<PickableRigidbody>();
		}
	}

	public virtual void Update()
	{
		if (pickableRB.beingPicked.toggledTrue)
		{
			RemoveScripts();
		}
		// Each flagged entry calls RemoveScripts again, so it can run several times in one frame.
		for (int i = 0; i < otherPRB.Length; i++)
		{
			if (otherPRB[i].beingPicked.toggledTrue)
			{
				RemoveScripts();
			}
		}
	}

	public virtual void RemoveScripts()
	{
		for (int i = 0; i < removeScripts.Length; i++)
		{
			// Destroy takes effect at the end of the frame.
			UnityEngine.Object.Destroy(removeScripts[i]);
		}
		if (removeConfigurableJoint)
		{
			UnityEngine.Object.Destroy(GetComponent<ConfigurableJoint>());
		}
	}
}
