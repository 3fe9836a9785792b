/*
 * Steers a WingedFlight character toward a target by setting flap flags and cutting one wing to
 * turn. It also pushes the rigidbody toward the target with a force scaled by a distance curve.
 * Update works out the target position, the flaps and the wing cuts, and FixedUpdate applies the
 * force. LateUpdate can turn the side to face the target on a timer. onTarget records whether the
 * target is within targetRange.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
[Serializable]
public class WingedFlightAI:MonoBehaviour {
 public WingedFlight wingedFlight;
 public Rigidbody characterRigidbody;
 public Vector3 targetPosition;
 public Transform targetTransform;
 public float constantForceHelp;
 public float wingForceHelp;
 public AnimationCurve forceHelp_DistanceCurve;
 public AnimationCurve forceHelp_DistVerticalOffsetCurve;
 public Vector3 targetDirection;
 public Vector3 addOffset;
 public float predictVelocity;
 public float predictAngle;
 public float targetAngle;
 public float deltaAngle;
 public float maxTargetAngle;
 public float angleMultiplier;
 public float angleDeadZone;
 public bool disableLeftWing;
 public bool disableRightWing;
 public bool useExtraHeight;
 public float addHeightForHorizontalDistance;
 public float heightForHDistanceMultiplier;
 public float maxHeightForHDistance;
 public SideDetection sideDetection;
 public float obstacleDistance;
 public ToggleBoolean onTarget;
 public float targetRange;
 public bool faceTarget;
 public Transform flipTransform;
 public int direction;
 public Timer changeDirection;
 public bool useFlyArea;
 public bool centerFlyArea;
 public Vector3 flyAreaCenterOffset;
 public Bounds flyArea;
 public bool debug;
 public GUIStyle debugGUIStyle;
 public WingedFlightAI() {
  angleDeadZone =10;
  heightForHDistanceMultiplier =2f;
  maxHeightForHDistance =1f;
  obstacleDistance =1f;
 }
 public virtual void Start() {
  debugGUIStyle =new GUIStyle();
  // The rigidbody comes from this object first, or else from among the parent's children.
  if(GetComponent<Rigidbody>()!=null)characterRigidbody=GetComponent<Rigidbody>();
  else if(transform.parent!=null)characterRigidbody=(Rigidbody)transform.parent.GetComponentInChildren(typeof(Rigidbody));
  if(sideDetection==null&&transform.parent!=null)sideDetection=transform.parent.GetComponentInChildren<SideDetection>();
  // WingedFlight is looked for in this object's own children first, then under the parent.
  wingedFlight=(WingedFlight)GetComponentInChildren(typeof(WingedFlight));
  if(transform.parent!=null&&wingedFlight==null)wingedFlight=(WingedFlight)transform.parent.GetComponentInChildren(typeof(WingedFlight));
  if(transform.parent!=null)flipTransform=transform.parent;
  else flipTransform=transform;
  if(centerFlyArea){
   centerFlyArea =true;
   // The fly area is re-centred on the spawn position plus the offset.
   flyArea.center=transform.position+flyAreaCenterOffset;
  }
  var setParams=SetParams.GetSetParams(gameObject);
  // The first entry from SetParams.GetSetParams that has wingedAITarget set becomes the target.
  for(var i =0;i<setParams.Length;i ++)if(setParams[i].wingedAITarget){
   targetTransform=setParams[i].transform;
   break;
  }
 }
 public virtual void Update() {
  // Without a targetTransform, targetPosition keeps its inspector value.
  if(targetTransform!=null){
   targetPosition=targetTransform.position;
   targetPosition +=addOffset;
  }
  if(useFlyArea){
   targetPosition.x=Mathf.Clamp(targetPosition.x,flyArea.min.x,flyArea.max.x);
   targetPosition.y=Mathf.Clamp(targetPosition.y,flyArea.min.y,flyArea.max.y);
   targetPosition.z=Mathf.Clamp(targetPosition.z,flyArea.min.z,flyArea.max.z);
  }
  targetDirection=targetPosition-transform.position;
  // Extra height grows with the square of the horizontal gap. With multiplier 2 and max 1, a gap
  // of 0.5 gives 0.5, while a gap of 1 gives 2, which is capped to 1.
  addHeightForHorizontalDistance=Mathf.Min(Mathf.Pow(Mathf.Abs(targetDirection.x),2)*heightForHDistanceMultiplier,maxHeightForHDistance);
  if(useExtraHeight)targetDirection.y=targetDirection.y+addHeightForHorizontalDistance;
  // Flap when the target is higher than the rising speed times predictVelocity. With
  // predictVelocity 0.5 and velocity.y of 4, the threshold is 2. While falling, the threshold is
  // 0.
  if(targetDirection.y> Mathf.Max(characterRigidbody.velocity.y,0)*predictVelocity){
   // The disable flags read here were set by the previous Update, because they are changed further
   // down.
   if(!disableLeftWing)wingedFlight.flapLeft=true;
   if(!disableRightWing)wingedFlight.flapRight=true;
  }
  // When an obstacle is near on the side the rules check, both wings flap and the disable flags
  // are ignored.
  if((sideDetection.leftFeetBlockDistance<obstacleDistance&& targetDirection.x>0)||(sideDetection.rightFeetBlockDistance<obstacleDistance&& targetDirection.x<0)
  ){
   wingedFlight.flapRight=true;
   wingedFlight.flapLeft=true;
  }
  // For example, a gap of dx 2 with multiplier 10, velocity.x of 1 and predictVelocity 0.5 gives
  // -20.5, which is clamped to -maxTargetAngle.
  targetAngle=Mathf.Clamp(-targetDirection.x*angleMultiplier-characterRigidbody.velocity.x*predictVelocity,-maxTargetAngle,maxTargetAngle);
  // The error also subtracts the current angle and how far the angle speed will carry it over
  // predictAngle.
  deltaAngle=targetAngle-wingedFlight.angle.current-wingedFlight.angle.speed*predictAngle;
  // Inside the dead zone both wings are re-enabled. Which wing is cut depends on the flip transform's
  // facing (scale sign) here and on wingedFlight.side below.
  if(deltaAngle<-angleDeadZone )if(flipTransform.localScale.x> 0 )disableRightWing=true;
  else disableLeftWing=true;
  else if(flipTransform.localScale.x> 0 )disableRightWing=false;
  else disableLeftWing=false;
  if(deltaAngle> angleDeadZone )if(wingedFlight.side> 0 )disableLeftWing=true;
  else disableRightWing=true;
  else if(wingedFlight.side> 0 )disableLeftWing=false;
  else disableRightWing=false;
  if(targetDirection.magnitude<targetRange )onTarget.current=true;
  else onTarget.current=false;
  // Update runs after current is set, so onTarget's toggle state reflects this frame.
  onTarget.Update();
 }
 public virtual void FixedUpdate() {
  var distToTarget=Vector3.Distance(transform.position,targetPosition);
  // The force strength comes from the distance curve times constantForceHelp. verticalOffset is
  // zero, so the push points straight at the target.
  var distCurveForce=forceHelp_DistanceCurve.Evaluate(distToTarget)*constantForceHelp;
  var verticalOffset=0f;
  characterRigidbody.AddForce((targetPosition-transform.position+new Vector3(0,verticalOffset,0)).normalized*distCurveForce);
 }
 public virtual void LateUpdate() {
  var rightDirection=1f;
  var leftDirection =-1f;
  if(faceTarget){
   changeDirection.Update();
   // When the timer reports current, the direction becomes 1 if the target is to the left and -1
   // otherwise. Between those moments, the last direction is kept; it starts at 0.
   if(changeDirection.current)if(targetPosition.x<transform.position.x)direction=(int)rightDirection;
   else direction=(int)leftDirection;
   wingedFlight.side=direction;
  }
 }
 public virtual void OnDrawGizmosSelected() {
 }
}
