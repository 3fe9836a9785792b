/*
 * Forwards Start, Update and LateUpdate to every BodyPartProportion, giving those plain serialized
 * objects their per-frame reset and offsets.
 */
using UnityEngine;

[System.Serializable]
public class ChangeProportions : MonoBehaviour {
    public BodyPartProportion[] bodyParts;

    public virtual void Start() {
        foreach (var bodyPart in bodyParts) {
            bodyPart.Start();
        }
    }

    public virtual void Update() {
        foreach (var bodyPart in bodyParts) {
            bodyPart.Update();
        }
    }

    public virtual void LateUpdate() {
        foreach (var bodyPart in bodyParts) {
            bodyPart.LateUpdate();
        }
    }
}
