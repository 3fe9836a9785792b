/*
 * Moves this object back to resetPosition when resetKey (R by default) is pressed. With
 * useInitialPosition the target is the position at Start; otherwise it is the inspector value.
 */
using System;
using UnityEngine;

[Serializable]
public class ResetPosition : MonoBehaviour
{
	public KeyCode resetKey;
	public bool useInitialPosition;
	public Vector3 resetPosition;
	public ResetPosition()
	{
		resetKey = UnityEngine.KeyCode.R;
		useInitialPosition = true;
	}
	public virtual void Start()
	{
		if (useInitialPosition)
			resetPosition = transform.position;
	}
	public virtual void Update()
	{
		if (Input.GetKeyDown(resetKey))
			transform.position = resetPosition;
	}
	public virtual void Main()
	{
		return;
	}
}
