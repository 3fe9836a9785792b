/*
 * Tilts this transform about the world Z axis each LateUpdate from the acceleration a
 * TransformSpeedInfo reports, using a FloatSpring that moves toward a clamped target angle. Start
 * caches the resting local rotation, finds a SideMovement through FindUtility, and falls back to a
 * TransformSpeedInfo on the same object. LateUpdate reads the references that Start sets.
 */
using UnityEngine;

[System.Serializable]
public class RotationInertia : MonoBehaviour
{
    public Vector2 multiplier;
    public bool Z_Y_Switch;
    public bool additiveRotation;
    public float minAngle=-35;
    public float maxAngle=35;
    public FloatSpring currentRotation;
    public Quaternion defaultRotation;
    public TransformSpeedInfo transformSpeedInfoScript;
    public Vector3 inertia;
    public SideMovement sideMovement;

    public virtual void  Start (){
        defaultRotation = transform.localRotation;
        sideMovement = FindUtility.ReverseFindSideMovement(transform);
        if (transformSpeedInfoScript == null)
            transformSpeedInfoScript = GetComponent<TransformSpeedInfo>();
    }

    /// <summary>
    /// Unless additiveRotation is set, the rotation first returns to the cached rest pose, so the
    /// spring angle replaces the last frame's tilt instead of adding to it.
    /// </summary>
    public virtual void  LateUpdate (){
        if (!additiveRotation)
            transform.localRotation = defaultRotation;

        inertia = transformSpeedInfoScript.acceleration;
        // Multiplying by currentSide mirrors the x term when the side value is negative.
        if (sideMovement != null)
            inertia.x *= sideMovement.currentSide;
        
        var inertiaX = inertia.x;
        var inertiaYZ = 0f;
        
        if (Z_Y_Switch)
		    inertiaYZ = inertia.z;
	    else
		    inertiaYZ = inertia.y;
	   
       // Example: inertia x 2 and y 10 with multiplier (3, 4) gives 46, which the default limits
       // clamp to 35.
       currentRotation.target = (inertiaX * multiplier.x + inertiaYZ * multiplier.y);
       currentRotation.target = Mathf.Clamp(currentRotation.target, minAngle, maxAngle);
        
        // If the spring has gone past a limit, its angle is pinned to that limit and its velocity
        // is turned back inward, so it bounces off instead of staying out of range.
        if (currentRotation.current < minAngle){
            currentRotation.current = minAngle;
            currentRotation.velocity = Mathf.Abs(currentRotation.velocity);
        }
        
        if (currentRotation.current > maxAngle){
            currentRotation.current = maxAngle;
            currentRotation.velocity = -Mathf.Abs(currentRotation.velocity);
        }
        
        currentRotation.Spring();
        var tempRot = currentRotation.current;
        transform.RotateAround(transform.position, Vector3.forward, tempRot);
    }
}
