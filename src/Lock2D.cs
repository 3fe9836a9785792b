/*
 * Each frame, pins an object to a fixed z and optionally to fixed x and y Euler angles, using
 * values taken from the transform in Start when useEditorVals is on.
 */
using System;

[Serializable]
public class Lock2D : UnityEngine.MonoBehaviour
{
	public bool useEditorVals = true;
	public bool lockZ = true;
	public float zPosition;
	public bool lockXYRotation;
	public float xRot;
	public float yRot;
	/// <summary>
	/// When assigned, this Rigidbody's z is pinned even if lockZ is off, and with lockXYRotation it
	/// takes the transform's rotation.
	/// </summary>
	public UnityEngine.Rigidbody rb;
	public virtual void  Start()
	{
		if (this.useEditorVals)
		{
			this.zPosition = this.transform.position.z;
			this.xRot = this.transform.eulerAngles.x;
			this.yRot = this.transform.eulerAngles.y;
		}
	}

	public virtual    void  Update()
	{
		if (this.lockZ)
		{
			UnityEngine.Vector3 lockedPosition = this.transform.position;
			lockedPosition.z = this.zPosition;
			this.transform.position = lockedPosition;
		}
		if (this.rb != null)
		{
			UnityEngine.Vector3 lockedRbPosition = this.rb.position;
			lockedRbPosition.z = this.zPosition;
			this.rb.position = lockedRbPosition;
		}
		if (this.lockXYRotation)
		{
			// x and y are written in two passes through eulerAngles, and the current z angle is
			// kept.
			UnityEngine.Vector3 lockedAnglesX = this.transform.eulerAngles;
			lockedAnglesX.x = this.xRot;
			this.transform.eulerAngles = lockedAnglesX;
			UnityEngine.Vector3 lockedAnglesY = this.transform.eulerAngles;
			lockedAnglesY.y = this.yRot;
			this.transform.eulerAngles = lockedAnglesY;
			if (this.rb != null)
			{
				this.rb.rotation = this.transform.rotation;
			}
		}
	}
}
