/*
 * Caches a ControllerInput from its own children and the Cats component under the main camera. It
 * also provides a coroutine that puts a cat back into its normal playable state at a new position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class BringCats : MonoBehaviour
{
    public Transform catA;
    public Transform catB;
    public Transform catC;
    public Cats cats;
    public KeyCode bringKey;
    public bool allowGameInput;
    public ControllerInput input;

    public virtual void Start()
    {
        input = (ControllerInput)GetComponentInChildren(typeof(ControllerInput));
        cats = Camera.main.transform.GetComponentInChildren<Cats>();
    }

    public virtual void Update()
    {
    }

    public virtual IEnumerator DelayedCatRestore(GameObject cat, Vector3 newCatPos)
    {
        // The restore runs one frame after the coroutine starts, not in the frame that started it.
        yield return null;
        var pickableRB = (PickableRigidbody)cat.GetComponentInChildren(typeof(PickableRigidbody));
        pickableRB.enabled = true;
        pickableRB.SetColliders(true);
        StartCoroutine_Auto(pickableRB.SetDisableComponents(true));
        pickableRB.pickable = true;
        pickableRB.rb.useGravity = true;
        pickableRB.rb.velocity = Vector3.zero;
        pickableRB.beingPicked.current = false;
        // If something is holding the cat, that holder is re-enabled and made to drop it.
        if (pickableRB.pickingObject != null)
        {
            pickableRB.pickingObject.enabled = true;
            pickableRB.pickingObject.Drop();
        }

        var tied = cat.GetComponentInChildren<CatTied>();
        if (tied != null)
            tied.tied.current = false;
        var tomb = cat.GetComponentInChildren<JumpOutTomb>();
        if (tomb != null)
        {
            tomb.zpos.zPosition = tomb.setZ;
            tomb.open.current = true;
            tomb.SetNormalValues();
            // open is set again after SetNormalValues, so it ends true whatever that call does to
            // it.
            tomb.open.current = true;
        }

        cat.transform.position = newCatPos;
        var maxRBDelta = (MaxRigidbodyDeltaPos)cat.GetComponentInChildren(typeof(MaxRigidbodyDeltaPos));
        // previousPosition is written after the move, so it matches the new position. This lookup
        // and the Caged one below have no null check, so the cat must have both components.
        maxRBDelta.previousPosition = cat.transform.position;
        cat.GetComponentInChildren<Caged>().isCaged = false;
    }

    public virtual void Main()
    {
    }
}
