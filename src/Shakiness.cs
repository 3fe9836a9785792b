/*
 * Shakes this object around its starting local position, rotation and scale. In each LateUpdate
 * three lerp controllers move toward random targets, and their values, scaled by multiplier, are
 * applied on top of the defaults. New targets are drawn from the min/max ranges every
 * setNewEvery.x to setNewEvery.y seconds. dynamicMultiplier fades multiplier toward zero, and the
 * one-shot flags lowQuake and highQuake set it to 0.4 or 1.
 */
using System;
using UnityEngine;

[Serializable]
public class Shakiness : MonoBehaviour
{
    public float multiplier = 1f;
    public float changeSpeed;
    public Vector2 setNewEvery;
    public float nextSetTime;
    public Vector3Lerp localPositionControl;
    public QuaternionLerp localRotationControl;
    public Vector3Lerp localScaleControl;
    public Vector3 minPos;
    public Vector3 maxPos;
    public Vector3 minRot;
    public Vector3 maxRot;
    public Vector3 minScale;
    public Vector3 maxScale;
    public Vector3 defaultLocalPosition;
    public Quaternion defaultLocalRotation;
    public Vector3 defaultLocalScale;
    public bool dynamicMultiplier;
    public bool lowQuake;
    public bool highQuake;

    public virtual void Start()
    {
        defaultLocalPosition = transform.localPosition;
        defaultLocalRotation = transform.localRotation;
        defaultLocalScale = transform.localScale;
        // Both start at identity, because a default Quaternion of all zeros is not a valid
        // rotation.
        localRotationControl.current = Quaternion.identity;
        localRotationControl.target = Quaternion.identity;
    }

    public virtual void LateUpdate()
    {
        // At 0.05 or below only the position is restored; rotation and scale keep their last
        // applied values.
        if (!(multiplier <= 0.05f))
        {
            localPositionControl.speed = changeSpeed;
            localPositionControl.Lerp();
            transform.localPosition = defaultLocalPosition + localPositionControl.current * multiplier;
            localRotationControl.speed = changeSpeed;
            localRotationControl.Lerp();
            // Interpolating from identity scales the rotation: multiplier 0.4 applies 40% of the
            // shake rotation.
            transform.localRotation = defaultLocalRotation *
                                      Quaternion.Lerp(Quaternion.identity, localRotationControl.current, multiplier);
            localScaleControl.speed = changeSpeed;
            localScaleControl.Lerp();
            // The scale offset is added, not multiplied: default (1, 1, 1), current (0.1, 0, 0)
            // and multiplier 0.5 give (1.05, 1, 1).
            transform.localScale = defaultLocalScale + localScaleControl.current * multiplier;
            if (!(Time.time <= nextSetTime))
            {
                // Float Random.Range includes both ends, so setNewEvery (0.1, 0.3) picks a new
                // target every 0.1 to 0.3 seconds.
                nextSetTime = Time.time + UnityEngine.Random.Range(setNewEvery.x, setNewEvery.y);
                localPositionControl.target = new Vector3(UnityEngine.Random.Range(minPos.x, maxPos.x),
                    UnityEngine.Random.Range(minPos.y, maxPos.y), UnityEngine.Random.Range(minPos.z, maxPos.z));
                localRotationControl.target = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(minRot.x, maxRot.x),
                    UnityEngine.Random.Range(minRot.y, maxRot.y), UnityEngine.Random.Range(minRot.z, maxRot.z)));
                localScaleControl.target = new Vector3(UnityEngine.Random.Range(minScale.x, maxScale.x),
                    UnityEngine.Random.Range(minScale.y, maxScale.y), UnityEngine.Random.Range(minScale.z, maxScale.z));
            }
        }
        else
        {
            transform.localPosition = defaultLocalPosition;
        }

        // The fade runs at 1 per second, so from 1 the multiplier reaches the 0.05 cutoff after
        // about 0.95 seconds.
        if (dynamicMultiplier) multiplier = Mathf.MoveTowards(multiplier, 0f, Time.deltaTime);

        // The quake flags are cleared once used, and because they follow the fade, the value they
        // set is used from the next frame.
        if (lowQuake)
        {
            multiplier = 0.4f;
            lowQuake = false;
        }

        if (highQuake)
        {
            multiplier = 1f;
            highQuake = false;
        }
    }
}
