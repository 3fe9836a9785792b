/*
 * Adds a springy lag to this transform on top of whatever else moves it. Update restores the rest
 * local pose. LateUpdate measures the world velocity and acceleration by finite differences,
 * drives a Vector3Spring toward a target opposite to them, and adds the spring offset and a fixed
 * local offset. Optionally, the speed of the spring offset is turned into a Z rotation through a
 * FloatSmoothDamp. Start must run first, because it creates the spring and damp objects and seeds
 * previousPosition.
 */
using UnityEngine;

[System.Serializable]
public class SecondaryAnimation : MonoBehaviour
{
    public Vector3 defaultLocalPosition;
    public Quaternion defaultLocalRotation;
    public Vector3Spring offset;
    public float springForce;
    public float damp;
    public Vector2 multiplier;
    public bool useAccel = true;
    public float accelerationCurve=1f;
    public float springGravity;
    public Vector3 velocity;
    public Vector3 previousPosition;
    public Vector3 acceleration;
    public Vector3 previousVelocity;
    public bool addRotation;
    public Vector2 rotationInertia;
    public float rotationTime;
    private Vector3 previousOffset;
    private Vector3 offsetVelocity;
    private FloatSmoothDamp rotationOffset;
    public bool useRoot = true;
    public Transform charRoot;

    public bool shakeVel;
    public Vector3 shakeVelAmount;
    public bool mulRot_ScaleSign = true;

    public Vector3 addLocalPosOffset;



    /// <summary>
    /// Queues a one-frame velocity kick, which LateUpdate adds to the spring and then clears.
    /// </summary>
    public virtual void AddShakeVelocity(Vector3 newShakeVel){
        shakeVel = true;
        shakeVelAmount = newShakeVel;
    }

    public virtual void Start (){
        defaultLocalPosition = transform.localPosition;
        defaultLocalRotation = transform.localRotation;
        offset = new Vector3Spring();
        rotationOffset = new FloatSmoothDamp();
        previousPosition = transform.position;
        if (useRoot)
            charRoot = transform.root;
    }

    /// <summary>
    /// Returning to the rest pose every frame keeps the offsets added in LateUpdate from building
    /// up frame after frame.
    /// </summary>
    public virtual void Update (){
        transform.localPosition = defaultLocalPosition;
        transform.localRotation = defaultLocalRotation;
    }

    public virtual void  LateUpdate (){
        if (useRoot)
            charRoot = transform.root;
        
        // With zero or negative delta time, the divisions below cannot be used, so the last spring
        // offset is reapplied unchanged and no state is updated.
        if (Time.deltaTime <= 0f){
            transform.position += offset.current;
            transform.localPosition += addLocalPosOffset;
            return;
        }
        
        // previousPosition is sampled before this frame's offset is added, and the next frame
        // starts from the rest pose again, so the measured motion excludes the spring itself.
        velocity = (transform.position - previousPosition) / Time.deltaTime;
        previousPosition = transform.position;
        
        acceleration = (velocity- previousVelocity) / Time.deltaTime;
        previousVelocity = velocity;
        
        
        // Raising the magnitude to the power accelerationCurve while keeping the direction
        // reshapes the response. The default of 1 leaves the vector unchanged. Example: magnitude
        // 4 with a curve of 0.5 gives length 2.
        var accelNorm = acceleration.normalized * Mathf.Pow(acceleration.magnitude, accelerationCurve);
        var velNorm = velocity.normalized * Mathf.Pow(velocity.magnitude, accelerationCurve);
        
        offset.springForce = springForce;
        offset.damp = damp;
        offset.gravity.y = springGravity;
		// The target is the negated x and y of the chosen vector, each scaled by multiplier, so
		// the offset trails opposite to the motion. Its z is always 0.
		if (useAccel)
			offset.target = -new Vector3(accelNorm.x * multiplier.x, accelNorm.y * multiplier.y, 0f);
		else
			offset.target = -new Vector3(velNorm.x * multiplier.x, velNorm.y * multiplier.y, 0f);
        
        if (shakeVel){
            offset.velocity += shakeVelAmount;
            shakeVel = false;
        }
        
        offset.Spring();
        
        // If the offset is NaN, both the offset and the rotation step are skipped for this frame.
        if (float.IsNaN(offset.current.x) || float.IsNaN(offset.current.y) || float.IsNaN(offset.current.z))
            return;


        transform.position += offset.current;
        transform.localPosition += addLocalPosOffset;
        
        if (addRotation){
            rotationOffset.time = rotationTime;
            
            // The rotation target comes from how fast the spring offset moved, weighted per axis
            // by rotationInertia.
            offsetVelocity = (offset.current - previousOffset)/Time.deltaTime;
            previousOffset = offset.current;
            
            rotationOffset.target = offsetVelocity.x * rotationInertia.x 
									+ offsetVelocity.y * rotationInertia.y;
            
            rotationOffset.SmoothDamp();
            var t = rotationOffset.current;
            // Multiplying by the sign of the root's x scale mirrors the rotation when the root is
            // flipped. charRoot must be set at this point.
            if (mulRot_ScaleSign)
                t *= Mathf.Sign(charRoot.localScale.x);
            transform.RotateAround(transform.position, Vector3.forward, t);
        }
        
    }
}
