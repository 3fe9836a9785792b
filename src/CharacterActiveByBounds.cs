/*
 * Enables a character's other scripts only while a checked transform, the Player-tagged object by
 * default, is inside bounds that follow the character, and disables them when it leaves. While
 * outside, holdRB pins the character to the position, rotation and velocity recorded at Start or
 * on leaving. Start collects every MonoBehaviour under the character except this one and sets
 * their first state; forceUpdate reapplies it in the first LateUpdate, and OnDestroy enables them
 * all again.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CharacterActiveByBounds : MonoBehaviour {
    public bool characterIsParent = true;
    public GameObject characterObject;
    public Rigidbody characterRigidbody;
    public MonoBehaviour[] affectedScripts;
    public Bounds bounds;
    public bool followCharacter = true;
    public Transform boundsFollowTransform;
    public bool usePlayer = true;
    public string playerTag = "Player";
    public Transform checkTransform;
    public ToggleBoolean containsTransform;
    public bool holdRB = true;
    public Vector3 holdRBPos;
    public Quaternion holdRBRot;
    public Vector3 holdRBVelocity;
    public bool disableOnStart;
    public bool forceUpdate = true;
    public bool debug;

    public virtual void Start() {
        if (characterIsParent) {
            // Otherwise characterObject and characterRigidbody must be assigned, since GetScripts
            // and the hold logic use them.
            characterObject = transform.parent.gameObject;
            characterRigidbody = characterObject.GetComponentInChildren<Rigidbody>();
        }
        GetScripts();
        if (usePlayer) {
            GetPlayer();
        }
        if (followCharacter) {
            boundsFollowTransform = characterObject.transform;
        }
        if (boundsFollowTransform != null) {
            bounds.center = boundsFollowTransform.position;
            if (holdRB) {
                holdRBPos = boundsFollowTransform.transform.position;
                holdRBRot = boundsFollowTransform.transform.rotation;
                // A failure reading the rigidbody is caught only to log a name; holdRBVelocity
                // keeps its old value.
                try {
                    holdRBVelocity = characterRigidbody.velocity;
                } catch (System.Exception) {
                    if (transform.parent != null) {
                        Debug.Log(transform.parent.name);
                    } else {
                        Debug.Log(transform.name);
                    }
                }
            }
        }
        // Outside, scripts are switched off at Start only with disableOnStart; forceUpdate does it
        // in the first LateUpdate anyway.
        if (checkTransform != null && bounds.Contains(checkTransform.position)) {
            for (var s = 0; s < affectedScripts.Length; s++) {
                affectedScripts[s].enabled = true;
            }
        } else {
            for (var s = 0; s < affectedScripts.Length; s++) {
                if (disableOnStart) {
                    affectedScripts[s].enabled = false;
                }
            }
        }
    }

    public virtual void GetScripts() {
        var inheritedScripts = new Array(characterObject.GetComponentsInChildren<MonoBehaviour>());
        // Removes only the first match, this component, so toggling never disables itself.
        for (var s = inheritedScripts.length - 1; s >= 0; s--) {
            if (inheritedScripts[s] == (object)this) {
                inheritedScripts.RemoveAt(s);
                break;
            }
        }
        affectedScripts = inheritedScripts.ToBuiltin(typeof(MonoBehaviour)) as MonoBehaviour[];
    }

    public virtual void GetPlayer() {
        var playerCharacter = GameObject.FindGameObjectWithTag(playerTag);
        if (playerCharacter != null) {
            checkTransform = playerCharacter.transform;
        }
    }

    public virtual void LateUpdate() {
        // Retries the lookup every frame until a player is found.
        if (checkTransform == null && usePlayer) {
            GetPlayer();
        }
        if (boundsFollowTransform != null) {
            bounds.center = boundsFollowTransform.position;
        }
        // One-shot that applies the inside/outside state regardless of toggles, then clears
        // itself.
        if (forceUpdate) {
            forceUpdate = false;
            if (checkTransform != null && bounds.Contains(checkTransform.position)) {
                for (var s = 0; s < affectedScripts.Length; s++) {
                    if (affectedScripts[s] == null) {
                        continue;
                    }
                    affectedScripts[s].enabled = true;
                }
            } else {
                for (var s = 0; s < affectedScripts.Length; s++) {
                    if (affectedScripts[s] == null) {
                        continue;
                    }
                    affectedScripts[s].enabled = false;
                }
            }
        }
        // With no checkTransform, containsTransform keeps its last value.
        if (checkTransform != null) {
            containsTransform.current = bounds.Contains(checkTransform.position);
        }
        containsTransform.Update();
        if (containsTransform.toggledTrue) {
            for (var s = 0; s < affectedScripts.Length; s++) {
                if (affectedScripts[s] == null) {
                    continue;
                }
                affectedScripts[s].enabled = true;
            }
        }
        if (containsTransform.toggledFalse) {
            for (var s = 0; s < affectedScripts.Length; s++) {
                if (affectedScripts[s] == null) {
                    continue;
                }
                affectedScripts[s].enabled = false;
            }
            // Snapshot taken on the frame of leaving and replayed below to freeze the character.
            if (holdRB) {
                holdRBPos = boundsFollowTransform.transform.position;
                holdRBRot = boundsFollowTransform.transform.rotation;
                holdRBVelocity = characterRigidbody.velocity;
            }
        }
        // Runs every LateUpdate while outside, overwriting whatever physics did since.
        if (holdRB && !containsTransform.current) {
            characterObject.transform.position = holdRBPos;
            characterObject.transform.rotation = holdRBRot;
            characterRigidbody.velocity = holdRBVelocity;
        }
    }

    /// <summary>
    /// Leaves every collected script enabled once this component is gone.
    /// </summary>
    public virtual void OnDestroy() {
        for (var s = 0; s < affectedScripts.Length; s++) {
            if (affectedScripts[s] == null) {
                continue;
            }
            affectedScripts[s].enabled = true;
        }
    }

    public virtual void OnDrawGizmosSelected() {
    }
}
