/*
 * Holds this object's transform at the values it had at Start, reapplying them in every Update.
 * Position and rotation use local or world values, as positionSpace and rotationSpace select.
 * Scale always uses localScale, and each part can be disabled. The snapshot fields are public but
 * are overwritten in Start.
 */
using UnityEngine;

public class DefaultTransformUpdate : MonoBehaviour {
	public bool keepPosition;
	public bool keepRotation;
	public bool keepScale;
	public Space positionSpace;
	public Space rotationSpace;

	public Vector3 defualtPosition;
	public Quaternion defaultRotation;
	public Vector3 defaultScale;

	public Vector3 defualtLocalPosition;
	public Quaternion defaultLocalRotation;

	public DefaultTransformUpdate()
	{
		// All three parts are held by default, with both spaces defaulting to Space.World.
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
	
	/// <summary>
	/// Other scripts' Update calls may run before or after this one in the same frame.
	/// </summary>
	void  Update ()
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
