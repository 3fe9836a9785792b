/*
 * This script swings a chain of hinge joints toward a target found by tag, retrying on a timer
 * while none is set. The aim point circles the target, is kept inside a bounds box relative to
 * this object, and its distance picks a bend from bendCurve. The root rotation about Z and every
 * hinge's spring target ease toward these values through FloatLerp. Without a target, both keep
 * easing toward their last targets.
 */
using UnityEngine;

[System.Serializable]
public class Tentacle : MonoBehaviour {
  public bool invert;
  public string playerTag = "Player";
  public Transform target;
  public Vector3 targetPos;
  public float targetSpinRadius = 3f;
  public float targetSpinSpeed = 1f;
  public float spinAngle;
  public float stretchCircle = 1f;
  public Bounds limitTargetBounds;
  public bool bonesAreChildren = true;
  public HingeJoint[] bones;

  public FloatLerp rootAngle;
  public float minRootAngle = -90f;
  public float maxRootAngle = 90f;
  public FloatLerp bend;
  public AnimationCurve bendCurve;
  public bool debug;
  public Timer getTimer;
  public float targetDistance;
  public float adjustToBend = 2f;
  public Transform mouth;

  public virtual void GetPlayer() {
    GameObject playerObj = GameObject.FindGameObjectWithTag(playerTag);
    if (playerObj != null)
      target = playerObj.transform;
  }

  public virtual void Start () {
    // A zero speed or period in the inspector falls back to these defaults.
    if (bend.speed == 0)
      bend.speed = 9f;
    if (rootAngle.speed == 0)
      rootAngle.speed = 4f;
    if (bonesAreChildren)
      bones = transform.GetComponentsInChildren<HingeJoint>();
    if (getTimer.every == 0)
      getTimer.every = 3f;
  }

  public virtual void Update () {
    getTimer.Update();
    if (getTimer.current && target == null)
      GetPlayer();

    //Update Position
    if (target != null) {

      spinAngle += Time.deltaTime * targetSpinSpeed;
      // The lower limit keeps the 1 / stretchCircle term below finite and positive.
      if (!(stretchCircle >= .0001f))
        stretchCircle = .0001f;
      Vector3 startPos = transform.position;
      if (mouth != null)
        startPos = mouth.position;
      float distToTarget = Vector3.Distance(target.position, startPos);
      // The circle radius is the distance to the target, capped at targetSpinRadius.
      distToTarget = Mathf.Min(distToTarget, targetSpinRadius);
      // The aim point traces an ellipse around the target. For example, stretchCircle 2 doubles
      // the horizontal radius and halves the vertical one.
      targetPos = target.position + Vector3.right * Mathf.Sin(spinAngle) * distToTarget * stretchCircle + Vector3.up * Mathf.Cos(spinAngle) * distToTarget * (1 / stretchCircle);
      Vector3 lbC = limitTargetBounds.center;
      // The bounds are stored relative to this object. They are moved to world space for
      // ClosestPoint and then restored, so the stored center does not drift frame by frame.
      limitTargetBounds.center = limitTargetBounds.center + transform.position; //Offset
      targetPos = limitTargetBounds.ClosestPoint(targetPos); //Gets relative position
      limitTargetBounds.center = lbC;
      // At least one bone is needed here.
      targetDistance = Vector3.Distance(bones[0].transform.position, targetPos);
      float bendF = bendCurve.Evaluate(targetDistance);
      if (invert)
        bendF = -bendF;
      if (debug)
        DebugUtility.DrawPoint(targetPos, .5f);

      //Update Root Angle
      rootAngle.target = -90 + Mathf.Rad2Deg * Mathf.Atan2((targetPos.y - transform.position.y), (targetPos.x - transform.position.x));
      // The bend adds to the root angle before the clamp, so a strong bend can push the root to
      // its limit.
      rootAngle.target = rootAngle.target + bendF * adjustToBend;
      rootAngle.target = Mathf.Clamp(rootAngle.target, minRootAngle, maxRootAngle);

      //Update Hinge targetPositions
      bend.target = bendF;
    }

    //Lerp
    rootAngle.Lerp();
    // The rotation is rebuilt from identity each frame, so only the Z angle from rootAngle
    // survives.
    transform.rotation = Quaternion.identity;
    transform.RotateAround(transform.position, Vector3.forward, rootAngle.current);
    bend.Lerp();
    //Update Hinge Bends
    for (int i = 0; i < bones.Length; i ++) {
      // Every hinge gets the same bend, so the curl spreads evenly along the chain.
      float targetPosition = bend.current;
      JointSpring tempSpring = bones[i].spring;
      tempSpring.targetPosition = targetPosition;
      bones[i].spring = tempSpring;
    }
  }

  public virtual void OnDrawGizmos() {
  }
}
