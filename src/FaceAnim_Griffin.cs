/*
 * Each frame, sets FaceAnim's default eye frame for a griffin rider. On the ground it uses
 * groundedFrame; in the air it uses the airFrames entry that airAngleFrameCurve picks from the
 * body angle.
 */
using System;
using UnityEngine;

[Serializable]
public class FaceAnim_Griffin : MonoBehaviour
{
	public FaceAnim faceAnim;

	public CharacterScriptMng charMng;

	public Transform ride;

	public Transform angleHandle;

	public int side;

	public float angle;

	public AnimationCurve airAngleFrameCurve;

	public int[] airFrames;

	public int groundedFrame;

	public FaceAnim_Griffin()
	{
	}

	public virtual void Start()
	{
		faceAnim = GetComponent<FaceAnim>();
		charMng = (base.transform.parent.GetComponent(typeof(CharacterScriptMng)) as CharacterScriptMng);
	}

	public virtual void Update()
	{
		side = charMng.wingedFlight.side;
		// The angle runs from ride to angleHandle; facing left mirrors it, so 45 becomes 135, and
		// DeltaAngle then wraps it into -180 to 180.
		angle = Mathf.Atan2(angleHandle.position.y - ride.position.y, angleHandle.position.x - ride.position.x) * Mathf.Rad2Deg;
		if (side == -1)
		{
			angle = 180f - angle;
		}
		angle = Mathf.DeltaAngle(0f, angle);
		if (charMng.isGrounded.isGrounded)
		{
			faceAnim.defaultEyes = groundedFrame;
		}
		else
		{
			faceAnim.defaultEyes = airFrames[Mathf.RoundToInt(airAngleFrameCurve.Evaluate(angle))];
		}
	}

	public virtual void Main()
	{
	}
}
