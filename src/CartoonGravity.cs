/*
 * Adds extra downward force each physics step to a rigidbody, equal to its vertical speed times
 * multiplier, until it falls faster than a cap that drops to maxUnderwaterFallSpeed while
 * UnderWater reports underwater. Setting disableThisFrame_FixedUpdate skips one step.
 */
using UnityEngine;

[System.Serializable]
public class CartoonGravity : MonoBehaviour {
    public float multiplier = 1f;
    public float maxFallSpeed = 10;
    public float maxUnderwaterFallSpeed = 2f;
    public bool autoFindComponents = true;
    public UnderWater underWaterScript;
    public Rigidbody movingRigidbody;

    public bool disableThisFrame_FixedUpdate;

    public virtual void Start() {
        if (autoFindComponents) {
            // Looks on this object first, then searches the parent for UnderWater or takes the
            // parent's Rigidbody.
            underWaterScript = GetComponent<UnderWater>();
            if (underWaterScript == null && transform.parent != null) {
                underWaterScript = transform.parent.gameObject.GetComponentInChildren<UnderWater>();
            }
            movingRigidbody = GetComponent<Rigidbody>();
            if (movingRigidbody == null && transform.parent != null) {
                movingRigidbody = transform.parent.GetComponent<Rigidbody>();
            }
        }
    }

    public virtual void FixedUpdate() {
        // Uses absolute speed, so rising bodies are pushed down too; y velocity 3 with multiplier
        // 1 adds (0, −3, 0).
        var negativeVelocity = Vector3.down * Mathf.Abs(movingRigidbody.velocity.y);
        var finalMaxFallSpeed = maxFallSpeed;
        if (underWaterScript != null) {
            if (underWaterScript.isUnderwater.current) {
                finalMaxFallSpeed = maxUnderwaterFallSpeed;
            }
        }
        if (!disableThisFrame_FixedUpdate) {
            if (movingRigidbody.velocity.y > -finalMaxFallSpeed) {
                movingRigidbody.AddForce(negativeVelocity * multiplier);
            }
        }
        // Cleared every step, so the flag suppresses only the next FixedUpdate.
        disableThisFrame_FixedUpdate = false;
    }
}
