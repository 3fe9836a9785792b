using UnityEngine;
using System;

// 2D inverse kinematics for legs or arms.
[Serializable]
public class IK2D : MonoBehaviour
{
	[Header("--------------------Input-----------------------")]
	public Transform target ; //what should be reached
	public Vector3 targetPos ; //the position of target
	public FloatLerp transitionIK ; //transition between normal and ik orientation
	public float transitionIK_UpSpeed = 10.0f ; //transitionIK's up lerp speed
	public float transitionIK_DownSpeed = 10.0f ; //transitionIK's down lerp speed
	public ToggleBoolean updateIK ; //whether the ik is actually active and updated
	
	[Space(30.0f)]
	public float ZOffsetCamera ; //offset the limb's z position, so that it will be in front of stuff
	public float localYOffset ; //how much the upper arm should be rotated along its own Y axis
	public bool thisIsUpperArm = true ; //whether the transform that this script is attached to is the upper arm of theg limb
	public Transform upperArm ; //upper arm reference
	public Vector3 upperArmAngleZero ; //the rotation of the upper arm when IK isn't actasive
	public AnimationCurve upperArmShoulderReachCurve ; //how much should the shoulder reach toward target, based on distance of hand:target
	public AnimationCurve stretchCurve ; //how should the limb scale when it reaches for the target
	
	[Space(10.0f)]
	public bool childIsForearm = true ; //whether the child of the upper arm is the forearm
	public Transform forearm ; //forearm refenrence
	public Vector3 forearmAngleZero ; //the rotation of the forearm when IK isn't actasive
	public float forearmUpperArmRatio = 1.0f ; //the ratio of the ratio of forearm over upper arm
	
	[Space(10.0f)]
	public bool useRoot = true ; //whether a root exists other than the transform of this script
	public bool useRBasRoot = true ; //whether the root of the character is the character's root
	public Transform charRoot ; //root of the character
	[Space(5.0f)]
	public string boneFlipSearch = "Root" ; //the bone's name to search within the character root children for the value that flips based on left/right
	public Transform boneFlip ; //the bone that flips based on left/right
	public float rootAngle ; //the angle rotated by the root, for up/down slopes
	
	[Header("--------------------Values-----------------------")]
	public int side ; //1/-1, left/right
	public float upperArmAngle ; //upper arm's angle
	public float upperArmIKAngle ; //difference in angle from upper arm to square reaching
	public float forearmAngle ; //forearm's angle
	public float targetDist ; //distance to target
	
	/// <summary>
	/// The upper arm and forearm must be resolved here because LateUpdate reads them without
	/// checks. The flip bone is the first child of the character root whose name contains
	/// boneFlipSearch, ignoring case.
	/// </summary>
	public virtual void  Start ()
	{	
		if (thisIsUpperArm)
			upperArm = transform;
		if (upperArm != null && childIsForearm)
			forearm = upperArm.GetChild(0);
		
		if (useRoot)
			charRoot = transform.root;
		// A rigidbody found above this object replaces the transform root as the character root.
		if (useRBasRoot)
		{
			Rigidbody charRB = FindUtility.ReverseFindRigidbody(transform);
			if (charRB != null)
				charRoot = charRB.transform;
		}
		
		Transform[] charChildren = charRoot.GetComponentsInChildren<Transform>();
		for (int i = 0; i < charChildren.Length; i++)
		{
			if (charChildren[i].name.ToLower().Contains(boneFlipSearch.ToLower()))
			{
				boneFlip = charChildren[i];
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs after the animation has posed the limb for the frame, so the IK result is blended over
	/// that pose.
	/// </summary>
	public virtual void LateUpdate ()
	{
		// The up speed is used while rising towards the target and the down speed otherwise.
		if (!(transitionIK.target <= transitionIK.current))
			transitionIK.speed = transitionIK_UpSpeed;
		else
			transitionIK.speed = transitionIK_DownSpeed;
		
		transitionIK.Lerp();
		
		updateIK.Update();
		
		// Exits early only when the blend is nearly zero and the IK is off, so a fade-out still
		// finishes.
		if (!(transitionIK.current >= 0.05f) && !updateIK.current)	return;
		
		if (target != null)
			targetPos = target.position;
		if (updateIK.toggledTrue)
			transitionIK.target = 1.0f;
		if (updateIK.toggledFalse)
			transitionIK.target = 0 ;
		if (!(transitionIK.current <= 0.01f))
		{
			// get the initial positions for the arms
			Vector3 upperArmPosBegin = upperArm.position ;
			Quaternion upperArmRotBegin = upperArm.rotation ;
			Vector3 upperArmScaleBegin = upperArm.localScale;
			Quaternion forearmRotBegin = forearm.rotation ;
			
			// The rootAngle comes from the flip bone's local X axis in world space, e.g. a slope
			// tilted 10 degrees gives a rootAngle of 10.
			Vector3 normRO = boneFlip.TransformDirection(1,0,0);
			float roY = normRO.y;
			float roX = normRO.x;
			rootAngle = Mathf.Atan2(roY, roX) * Mathf.Rad2Deg;
			
			// side (left/right)
			side = (int)(Mathf.Sign(charRoot.localScale.x) * Mathf.Sign(boneFlip.localScale.x));
			
			// target distance
			targetDist = Vector3.Distance(upperArm.position, targetPos);
			
			// stretch limb
			float upperArmStretchAmt = upperArm.localScale.x * stretchCurve.Evaluate(targetDist);
			upperArm.localScale = new Vector3(upperArmStretchAmt, upperArm.localScale.y, upperArm.localScale.z);
			// Dividing the Y scale by the same curve value keeps the limb's area about the same as
			// it stretches. A curve value of 0 would cause a division by zero.
			float upperArmPerpendicularStretchAmt = upperArm.localScale.y / stretchCurve.Evaluate(targetDist);
			upperArm.localScale = new Vector3(upperArm.localScale.x, upperArmPerpendicularStretchAmt, upperArm.localScale.z);
			
			// pull arm to z = 0 and set it to initial rotation
			upperArm.position = upperArm.position + (Camera.main.transform.position - upperArm.position).normalized * ZOffsetCamera;
			upperArm.eulerAngles = upperArmAngleZero;
			
			// shoulder reach : reach to target with a little bit by pulling the shoulder toward target
			upperArm.position = upperArm.position + (targetPos - upperArm.position).normalized * upperArmShoulderReachCurve.Evaluate(targetDist);
			
			// adjust on side
			AdjustOnSide(upperArm);
			
			// set upper arm's angle as a ray towards the target
			upperArmAngle = LookAtAngle(upperArm);
			
			// rotate the upper arm towards target ; needs to be done to stretch the hand or else angles would be all wrong
			upperArm.RotateAround(upperArm.position, -Vector3.forward, upperArmAngle);
			upperArm.Rotate(new Vector3(0, localYOffset, 0), Space.Self);
			
			// rotate upper arm towards target by the alpha angle
			// include alpha angle : 1st triangle
			float beta1 = Vector3.Distance(upperArm.position, forearm.position);
			float beta2 = beta1 * forearmUpperArmRatio;
			float c = beta1 + beta2;
			// The distance is clamped just under the full limb length so the Acos input stays in
			// range when the target is out of reach.
			float tD = Mathf.Min(targetDist, c - 0.00001f);
			// This is the law of cosines for the upper-arm side. With beta1 = 1, beta2 = 1 and tD
			// = 1, cosABC is 0.5, which gives an angle of 60 degrees.
			float cosABC = (beta1 * beta1 - beta2 * beta2 + tD * tD)/( 2 * tD);
			upperArmIKAngle = -Mathf.Acos(cosABC / beta1) * Mathf.Rad2Deg;
			upperArm.RotateAround(upperArm.position, -Vector3.forward, upperArmIKAngle);
			
			
			// forearm : set initial rotation, adjust on side and look towards target
			forearm.eulerAngles = forearmAngleZero;
			AdjustOnSide(forearm);
			upperArmAngle = LookAtAngle(forearm);
			forearm.RotateAround(forearm.position, -Vector3.forward, upperArmAngle);
			
			
			// The IK pose is blended with the animated pose taken at the start, using the
			// transition weight, so the IK fades in and out smoothly.
			upperArm.position = Vector3.Lerp(upperArmPosBegin, upperArm.position, transitionIK.current);
			upperArm.rotation = Quaternion.Lerp(upperArmRotBegin, upperArm.rotation, transitionIK.current);
			upperArm.localScale = Vector3.Lerp(upperArmScaleBegin, upperArm.localScale, transitionIK.current);
			forearm.rotation = Quaternion.Lerp(forearmRotBegin, forearm.rotation, transitionIK.current);
		}
	}
	
	/// <summary>
	/// Mirrors the limb for the facing side. When the flip bone is scaled negatively, it also
	/// cancels twice the slope angle.
	/// </summary>
	public virtual void  AdjustOnSide ( Transform limb  )
	{
		if (side == -1)
			limb.RotateAround(limb.position, -Vector3.forward, 180.0f);
		
		if
		(
			!(boneFlip.localScale.x >= 0)//Flipped by the scale on the root
		)
			limb.RotateAround(limb.position, -Vector3.forward, -rootAngle*2);
	}
	
	/// <summary>
	/// Returns the angle to the target in the range 0 to 360, with X negated and the result scaled
	/// by side, so the direction is mirrored for each facing.
	/// </summary>
	public virtual float LookAtAngle ( Transform limb  )
	{
		float diffX = targetPos.x - limb.position.x ;
		float diffY = targetPos.y - limb.position.y ;
		float Angle = Mathf.Atan2(diffY, -diffX) * Mathf.Rad2Deg * side;
		
		if (!(Angle >= 0))	Angle = 360 + Angle;
		
		return Angle ;
	}
}
