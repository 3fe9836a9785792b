/*
 * Each physics step, this script sets a joint's spring strength from how far the object has moved
 * since Start. The distance is scaled by speedRangeMultiplier and read off forceCurve, and the
 * result is scaled by multiplier. It drives either a SpringJoint or, in configurableJointMode, two
 * drives of a ConfigurableJoint.
 */
using UnityEngine;

[System.Serializable]
public class SpringJointForceCurve : MonoBehaviour {
  public SpringJoint sj;
  public AnimationCurve forceCurve;
  public float multiplier = 100f;
  public float speedRangeMultiplier = 4f;
  public Vector3 startPos;
  public bool configurableJointMode;
  public ConfigurableJoint confJoint;

  public virtual void Start () {
    sj = GetComponent<SpringJoint>();
    // The start position is captured once, so every later distance is measured from where the
    // object stood on its first frame.
    startPos = transform.position;
    if (configurableJointMode)
      confJoint = GetComponent<ConfigurableJoint>();
  }

  public virtual void FixedUpdate () {
    float dist = Vector3.Distance(startPos, transform.position);
    if (configurableJointMode) {
      // Worked example: dist 0.5 with speedRangeMultiplier 4 samples the curve at 2, and a sample
      // of 0.3 times multiplier 100 gives a spring of 30.
      float fin = forceCurve.Evaluate(dist * speedRangeMultiplier) * multiplier;
      JointDrive jointDrive;
      // JointDrive is a struct, so it is copied out, edited and assigned back; editing the copy
      // alone would not reach the joint.
      jointDrive = confJoint.angularYZDrive;
      jointDrive.positionSpring = fin;
      confJoint.angularYZDrive = jointDrive;
      float fin2 = forceCurve.Evaluate(dist * speedRangeMultiplier) * multiplier;
      JointDrive jointDrive2;
      jointDrive2 = confJoint.yDrive;
      jointDrive2.positionSpring = fin2;
      confJoint.yDrive = jointDrive2;
    } else {
      sj.spring = forceCurve.Evaluate(dist * speedRangeMultiplier) * multiplier;
    }
  }
}
