/*
 * Each Update sets the angular YZ drive spring of every listed ConfigurableJoint to its grounded
 * or airborne strength, depending on the isGrounded flag.
 */
using UnityEngine;
using System;

[Serializable]
public class StandRBChar_RBState
{
	public ConfigurableJoint cJoint;

	public float angularYZDrive_Spring_Grounded;

	public float angularYZDrive_Spring_Air;
}

[Serializable]
public class StandRBCharacter : MonoBehaviour
{
	public p isGrounded;

	public StandRBChar_RBState[] RBStates;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (isGrounded.isGrounded)
		{
			for (int i = 0; i < RBStates.Length; i++)
			{
				float angularYZDrive_Spring_Grounded = RBStates[i].angularYZDrive_Spring_Grounded;
				// JointDrive is a struct, so the drive is copied, edited and assigned back;
				// editing the copy alone leaves the joint unchanged.
				JointDrive angularYZDrive = RBStates[i].cJoint.angularYZDrive;
				angularYZDrive.positionSpring = angularYZDrive_Spring_Grounded;
				RBStates[i].cJoint.angularYZDrive = angularYZDrive;
			}
			return;
		}
		for (int j = 0; j < RBStates.Length; j++)
		{
			float angularYZDrive_Spring_Air = RBStates[j].angularYZDrive_Spring_Air;
			JointDrive angularYZDrive2 = RBStates[j].cJoint.angularYZDrive;
			angularYZDrive2.positionSpring = angularYZDrive_Spring_Air;
			RBStates[j].cJoint.angularYZDrive = angularYZDrive2;
		}
	}
}
