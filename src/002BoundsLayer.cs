/*
 * Swaps the physics layer of tagged objects while their collider sits inside a box placed relative
 * to this object, and puts their earlier layer back when they leave. A timer rebuilds the tracked
 * list from the tags now and then. Each rebuild carries over each collider's inside state and
 * saved layer. LateUpdate tests each tracked collider against the box and acts on the in and out
 * flags of its ToggleBoolean.
 */
using UnityEngine;

[System.Serializable]
public class BLayerChar {

    public Collider col;
    public ToggleBoolean inside;
    public int prevLayer;

}

[System.Serializable]
public class BoundsLayer : MonoBehaviour {
	
	// ============================================================
	// code
	
    public Bounds layerChangeBounds;
    public int setLayer;
    public string[] tags;
    public Timer getTimer;
    public BLayerChar[] bLayerChars;

    public virtual void GetChars () {
        UnityScript.Lang.Array objectsInWorld = new UnityScript.Lang.Array ();
        for (int i=0; i < tags.Length; i++) {
            GameObject[] charObj = GameObject.FindGameObjectsWithTag (tags [i]);
            if (!object.ReferenceEquals (charObj, null)) {
                for (int j=0; j<charObj.Length; j++) {
                    objectsInWorld.Push (charObj [j]);
                }
            } else {
                // If any tag lookup yields null, the whole rebuild is abandoned and the previous
                // bLayerChars array stays in use.
                return;
            }
        }

        BLayerChar[] newBLayerChars = new BLayerChar[ objectsInWorld.length ];

        for (int i=0; i<objectsInWorld.length; i++) {
            GameObject curObj = (GameObject)objectsInWorld [i];
            newBLayerChars [i] = new BLayerChar ();
            // Only the first collider found on the object or its children is tracked; it may be
            // null, and LateUpdate skips such entries.
            newBLayerChars [i].col = curObj.GetComponentInChildren<Collider>();
            newBLayerChars [i].inside = new ToggleBoolean ();

        }
        // Entries are matched by collider reference. Without this carry-over, an object that is
        // inside during a rebuild would lose the prevLayer it must be restored to.
        if (!object.ReferenceEquals (bLayerChars, null)) {
            for (int i=0; i<newBLayerChars.Length; i++) {
                for (int j=0; j < bLayerChars.Length; j++) {
                    if (newBLayerChars [i].col == bLayerChars [j].col) {
                        newBLayerChars [i].inside.GetValues (bLayerChars [j].inside);
                        newBLayerChars [i].prevLayer = bLayerChars [j].prevLayer;
                        break;
                    }
                }
            }
        }

        bLayerChars = newBLayerChars;

    }

    public virtual void Start () {
        // An every of 0 counts as unset and becomes 6.
        if (getTimer.every == 0) {
            getTimer.every = 6;
        }
    }

    public virtual void LateUpdate () {
        // The list is rebuilt before the tests, so newly found objects are checked in the same
        // frame.
        getTimer.Update ();
        if (getTimer.current) {
            GetChars ();
        }

        if (!object.ReferenceEquals (bLayerChars, null)) {
            for (int i=0; i < bLayerChars.Length; i++) {
                if (!object.ReferenceEquals (bLayerChars [i], null)) {
                    if (bLayerChars [i].col != null) {

                        // Example: with this object at (10,0,0) and a collider at (11,0,0), the
                        // offset (1,0,0) is tested, which a box centred at the origin with size 4
                        // contains.
                        if (layerChangeBounds.Contains (bLayerChars [i].col.transform.position - this.transform.position)) {
                            bLayerChars [i].inside.current = true;
                        } else {
                            bLayerChars [i].inside.current = false;
                        }
                        bLayerChars [i].inside.Update ();

                        if (bLayerChars [i].inside.toggledTrue) {
                            // The current layer is saved before it is overwritten, so leaving can
                            // restore it.
                            bLayerChars [i].prevLayer = bLayerChars [i].col.gameObject.layer;
                            bLayerChars [i].col.gameObject.layer = setLayer;
                        }

                        if (bLayerChars [i].inside.toggledFalse) {
                            bLayerChars [i].col.gameObject.layer = bLayerChars [i].prevLayer;
                        }

                    }

                }
            }
        }

    }

    public virtual void OnDrawGizmosSelected () {

    }

}
