/*
 * Reports in charInArea whether one tagged object stands over this object's mesh. It does this by
 * casting a short ray from that object's position along world -Z against a MeshCollider. The
 * object is looked up by tag on a timer, and only while none is held. The test runs only on every
 * skipFrame-th frame.
 */
using UnityEngine;

[System.Serializable]
public class AreaMesh : MonoBehaviour {
	
	// ============================================================
	// code
	
    public MeshCollider col;
    public bool checkChar;
    public GameObject character;
    public string charTag;
    public Timer getTimer;
    public int skipFrame;
    public bool charInArea;

    public bool setNoCollideLayer;
    public int noCollideLayer;

    public bool addMeshCollider;




    public AreaMesh () {
        checkChar = true;
        charTag = "Player";
        skipFrame = 3;

        setNoCollideLayer = true;
        noCollideLayer = 21;

        addMeshCollider = true;
    }

    public virtual void GetChar () {
        character = GameObject.FindGameObjectWithTag (charTag);
        
    }

    public virtual void Start () {
        if (col == null) {
            col = GetComponent<MeshCollider> ();
        }
        
        if (getTimer.every == 0) {
            getTimer.every = 0.1f;
        }

        gameObject.layer = noCollideLayer;

        // auto setup check
        if (col == null) {
            // no collider, add one
            col = gameObject.AddComponent<MeshCollider> ();
            // When no MeshCollider exists, one is added that uses this object's MeshFilter mesh,
            // so the object needs a MeshFilter.
            col.sharedMesh = GetComponent<MeshFilter> ().mesh;
        }



       
    }

    public virtual void Update () {
        getTimer.Update ();
        if (getTimer.current && character == null) {
            GetChar ();
        }
        if (checkChar) {
            if (character != null) {
                // skipFrame must be positive. Example: with 3, the test runs on frames 0, 3, 6 and
                // so on, and the frames between keep the last result.
                if (Time.frameCount % skipFrame == 0) {
                    charInArea = TestPoint (character.transform.position);
                }
            } else {
                charInArea = false;
            }
        }

    }

    public virtual bool TestPoint (Vector3 point) {
        // Collider.Raycast only tests this one collider, so the result is true when the mesh lies
        // within 10 units of the point in the -Z direction.
        Ray r = new Ray (point, -Vector3.forward);
        RaycastHit hit;
        return col.Raycast (r, out hit, 10) ? true : false;

    }


}
