/*
 * Holds this object's transform at the values it had at Start, reapplying them in every physics
 * step. Position and rotation are restored either locally or in world space, as positionSpace and
 * rotationSpace select. Scale is always restored as localScale. Each of the three parts can be
 * turned off separately.
 */
using UnityEngine;

public class DefaultTransformFixedUpdate : MonoBehaviour {
	public bool keepPosition;
	public bool keepRotation;
	public bool keepScale;
	public Space positionSpace;
	public Space rotationSpace;

	private Vector3 defualtPosition;
	private Quaternion defaultRotation;
	private Vector3 defaultScale;

	private Vector3 defualtLocalPosition;
	private Quaternion defaultLocalRotation;

	/// <summary>
	/// All three parts are held by default. Both Space fields default to Space.World, the enum's
	/// first value.
	/// </summary>
	public DefaultTransformFixedUpdate()
	{
		keepPosition = true;
		keepRotation = true;
		keepScale = true;
	}

	void  Start ()
	{
		// Both world and local values are captured, so the choice of space can change later
		// without taking a new snapshot.
		defualtPosition = transform.position;
		defualtLocalPosition = transform.localPosition;
		defaultRotation = transform.rotation;
		defaultLocalRotation = transform.localRotation;
		defaultScale = transform.localScale;	
	}
	
	void  FixedUpdate ()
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
