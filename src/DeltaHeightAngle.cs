/*
 * Tilts this object around world X by an angle proportional to its height relative to the main
 * camera, clamped between minRot and maxRot. Each frame starts from the rotation the object had at
 * Start.
 */
using UnityEngine;

[System.Serializable]
public class DeltaHeightAngle : MonoBehaviour {
	
	// ============================================================
	// code
	
    public float rotationHeight;
    public float deltaOffset;
    public float maxRot;
    public float minRot;
    public bool setDefaultRotation;
    [Space(30)]
    public Quaternion defaultRotation;

    public DeltaHeightAngle () {
        rotationHeight = -4;
        deltaOffset = 1f;
        minRot = -20;
        setDefaultRotation = true;
    }

    public virtual void Start () {
        defaultRotation = transform.rotation;
    }

    public virtual void LateUpdate () {

        if (setDefaultRotation) {
            // Without this reset the tilt would add up frame after frame.
            transform.rotation = defaultRotation;
        }
        // Example: object y 5, camera y 2, offset 1 gives deltaH 4, times -4 gives -16. With
        // maxRot left at 0, that lies within the clamp range [-20, 0].
        float deltaH = transform.position.y - Camera.main.transform.position.y + deltaOffset;
        float targetRot = deltaH * rotationHeight;
        targetRot = Mathf.Clamp (targetRot, minRot, maxRot);
        transform.RotateAround (transform.position, Vector3.right, targetRot);

    }

}
