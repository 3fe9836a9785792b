/*
 * Holds one transform's captured local pose and per-frame offsets: Start records the pose, Update
 * restores it, and LateUpdate adds the deltas, so each frame gets the offsets once instead of
 * piling them up.
 */
using UnityEngine;

[System.Serializable]
public class BodyPartProportion {
    public string transformName;
    public Transform transform;
    public Vector3 defPos;
    public Vector3 defRot;
    public Vector3 defScale;
    public Vector3 deltaPosition;
    public Vector3 deltaRotation;
    public Vector3 deltaScale;

    public virtual void Start() {
        if (transform != null) {
            defPos = transform.localPosition;
            defRot = transform.localEulerAngles;
            defScale = transform.localScale;
        }
    }

    public virtual void Update() {
        if (transform != null) {
            transform.localPosition = defPos;
            transform.localEulerAngles = defRot;
            transform.localScale = defScale;
        }
    }

    public virtual void LateUpdate() {
        if (transform != null) {
            // The += relies on Update having restored the defaults earlier in the same frame.
            transform.localPosition += deltaPosition;
            transform.localEulerAngles += deltaRotation;
            transform.localScale += deltaScale;
        }
    }
}
