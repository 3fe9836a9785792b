/*
 * Holds this object's transform at the values it had at Start, reapplying them in LateUpdate.
 * LateUpdate runs after all Update calls, so this overrides any motion applied earlier in the
 * frame. Position and rotation use local or world values, as positionSpace and rotationSpace
 * select. Scale always uses localScale, and each part can be switched off.
 */
using UnityEngine;

public class DefaultTransformLateUpdate : MonoBehaviour {
	public bool keepPosition;
	public bool keepRotation;
	public bool keepScale;
	public Space positionSpace;
	public Space rotationSpace;

	/// <summary>
	/// Public but overwritten in Start, so values set in the inspector are replaced by the
	/// transform's starting pose.
	/// </summary>
	public Vector3 defualtPosition;
	public Quaternion defaultRotation;
	public Vector3 defaultScale;

	Vector3 defualtLocalPosition;
	Quaternion defaultLocalRotation;

	/// <summary>
	/// All three parts are held by default, with both spaces defaulting to Space.World.
	/// </summary>
	public DefaultTransformLateUpdate()
	{
		keepPosition = true;
		keepRotation = true;
		keepScale = true;
	}

	void  Start ()
	{
		defualtPosition = transform.position;
		defualtLocalPosition = transform.localPosition;
		defaultRotation = transform.rotation;
		defaultLocalRotation = transform.localRotation;
		defaultScale = transform.localScale;	
	}
	
	void  LateUpdate ()
	{
		if(keepPosition)
			if(positionSpace==Space.Self)
				transform.localPosition = defualtLocalPosition;
			else
				transform.position = defualtPosition;
		if(keepRotation)
			if(rotationSpace == Space.Self)
				transform.localRotation = defaultLocalRotation;
			else
				transform.rotation = defaultRotation;				
		if(keepScale)
			transform.localScale = defaultScale;	
	}
}
