/*
 * Each time toggleTimer reports current, flips the sign of the hinge spring's target, so the joint
 * swings between the target and its negative.
 */
using System;
using UnityEngine;

[Serializable]
public class RBHingeSwing : MonoBehaviour
{
	public HingeJoint hJoint;

	public Timer toggleTimer;

	public virtual void Start()
	{
		if (hJoint == null)
		{
			hJoint = GetComponent<HingeJoint>();
		}
	}

	public virtual void Update()
	{
		toggleTimer.Update();
		if (toggleTimer.current)
		{
			// For example, 30 becomes -30. JointSpring is a struct, so it is copied and assigned
			// back.
			float reversedTarget = hJoint.spring.targetPosition * -1f;
			JointSpring spring = hJoint.spring;
			spring.targetPosition = reversedTarget;
			hJoint.spring = spring;
		}
	}
}
