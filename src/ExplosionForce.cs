/*
 * Applies Unity's explosion force from this object's position to a set of rigidbodies once explode
 * is set. Without useDuration it pushes once in Update; with useDuration it pushes on every
 * physics step for forceDuration seconds. Start can fill pieces from children; otherwise the
 * assigned array is used. Both paths clear explode first, so each trigger acts once. Both can also
 * make pieces non-kinematic and gravity-driven.
 */
using UnityEngine;

[System.Serializable]
public class ExplosionForce : MonoBehaviour {
	
	// ============================================================
	// code
	
    public Rigidbody[] pieces;
    public Transform parentOfRBs;
    public bool useChildRBs;
    public bool explode;
    public float explosionForce; // amount of force

    public bool useDuration;
    public float forceDuration; // how long the force works for

    public bool exploding;
    public float explodeStartTime;
    public float explosionRadius;
    public float upwardsModifier;

    public bool setKinematicFalse;
    public bool setUseGravity;

    public AudioSource playAudio;

    public ExplosionForce () {

    }

    /// <summary>
    /// Only raises the flag; the push happens on the next Update or FixedUpdate, depending on
    /// useDuration.
    /// </summary>
    public virtual void Explode () {
        explode = true;
    }

    public virtual void Start () {

        // GetComponentsInChildren also returns a Rigidbody on the searched object itself.
        if (useChildRBs) {
            if (parentOfRBs != null) {
                pieces = parentOfRBs.GetComponentsInChildren <Rigidbody> ();
            } else {
                pieces = GetComponentsInChildren < Rigidbody > ();
            }
        }

    }

    public virtual void FixedUpdate () {
        if (useDuration && explode) {
            explode = false;
            if (playAudio != null)
                playAudio.Play ();

            exploding = true;
            explodeStartTime = Time.time;

            for (int i=0; i < pieces.Length; i++) {
                if (setKinematicFalse) {
                    pieces [i].isKinematic = false;
                }
                if (setUseGravity) {
                    pieces [i].useGravity = true;
                }
            }
        }

        if (exploding) {

            // Example: a start of 2.0 with duration 0.5 pushes on each physics step until
            // Time.time reaches 2.5. A duration of 0 never pushes, because the first test compares
            // 2.0 < 2.0.
            if (Time.time < explodeStartTime + forceDuration) {
                for (int i=0; i < pieces.Length; i++) {
                    pieces [i].AddExplosionForce (explosionForce, transform.position, explosionRadius, upwardsModifier);

                }
            } else {
                exploding = false;
            }

        }

    }

    public virtual void Update () {
        if (explode && !useDuration) {
            explode = false;
            if (playAudio != null)
                playAudio.Play ();

            for (int i=0; i < pieces.Length; i++) {
                if (setKinematicFalse) {
                    pieces [i].isKinematic = false;
                }
                if (setUseGravity) {
                    pieces [i].useGravity = true;
                }
                pieces [i].AddExplosionForce (explosionForce, transform.position, explosionRadius, upwardsModifier);

            }
        }

    }

    public virtual void OnDrawGizmosSelected () {

    }

}
