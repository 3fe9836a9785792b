/*
 * Pushes this object's Rigidbody along the velocity of nearby moving rigidbodies when this object
 * lies behind them. A timer rescans the scene for rigidbodies within RBDist and records any
 * PickableRigidbody found under each one. FixedUpdate checks up to maxRbs of them and applies
 * force from those within dragDist. It skips this object's own body, bodies being picked, and
 * bodies with an ignored tag.
 */
using UnityEngine;

[System.Serializable]
public class DragMotion : MonoBehaviour {
	
	// ============================================================
	// code
	
    public Rigidbody[] rbs;
    public PickableRigidbody[] pRB;
    public float dragDist;
    public Timer getTimer;
    public Rigidbody rb;
    public float force;
    public string[] ignoreTags;
    public int maxRbs;
    public float RBDist;
    
    public DragMotion () {
        dragDist = 2;
        force = 1;
        maxRbs = 10;
        RBDist = 6;
    }
    
    public virtual void Start () {
        if (getTimer.every == 0) {
            getTimer.every = 4;
        }
        // rb must be present, because FixedUpdate adds force to it.
        rb = GetComponent<Rigidbody> ();
    }

    public virtual void Update () {

        getTimer.Update ();
        if (getTimer.current) {
            GetRBS ();
        }

    }

    public virtual void GetRBS () {
        rbs = FindObjectsOfType<Rigidbody> () as Rigidbody[];
        UnityScript.Lang.Array newRbs = new UnityScript.Lang.Array ();
        for (int i=0; i < rbs.Length; i++) {
            if (Vector3.Distance (rbs [i].transform.position, transform.position) < RBDist) {
                newRbs.Push (rbs [i]);
            }
        }

        //find pickable rigidbodies
        rbs = new Rigidbody[newRbs.length];
        rbs = newRbs.ToBuiltin (typeof(Rigidbody)) as Rigidbody[];
        pRB = new PickableRigidbody[rbs.Length];
        
        for(int i = 0; i < rbs.Length; i++){
            // pRB lines up index for index with rbs and holds null where a body has no
            // PickableRigidbody.
            pRB[i] = rbs[i].GetComponentInChildren<PickableRigidbody>();
        }
    }

    public virtual void FixedUpdate () {
        float dist;
        // Only the first maxRbs bodies in scan order are checked, not the nearest ones.
        for (int i=0; i < Mathf.Min(maxRbs, rbs.Length); i++) {
            if (rbs [i] == null) {
                continue;
            } else if (rbs [i] == rb) {
                continue;
            }else if(pRB[i] != null && pRB[i].beingPicked.current){
                continue;
            }
            
            // check is within ignore tag
            bool inTag = false;
            for(int j=0; j< ignoreTags.Length; j++){
                if(rbs[i].tag == ignoreTags[j]){
                    inTag = true;
                    break;
                }
            }
            if(inTag){
                continue;
            }

            // Bodies at rest are skipped, because LookRotation needs a non-zero direction.
            if (rbs [i].velocity.magnitude > 0) {
                dist = Vector3.Distance (this.transform.position, rbs [i].transform.position);
                if (dist < dragDist) {
                    Matrix4x4 mymat = new Matrix4x4 ();
                    Matrix4x4 newMat = mymat;
                    // The frame is placed at the other body and faces along its velocity; its
                    // inverse takes this object into that frame, where a negative z means it lies
                    // behind that body.
                    newMat.SetTRS (rbs [i].transform.position, Quaternion.LookRotation(rbs[i].velocity, Vector3.forward), Vector3.one);
                    Vector3 relPos = newMat.inverse.MultiplyPoint3x4(this.transform.position);
                    if (relPos.z < 0) {

                        // Example: a body moving at (0,0,3) with force 1 adds (0,0,3) on each
                        // physics step while this object stays behind it and within dragDist.
                        rb.AddForce (rbs [i].velocity * force);
                    }
                    

                }


            }

        }

    }

}
