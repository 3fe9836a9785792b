/*
 * On start, sets explode.current on each ExplodeObjectTarget within explodeDist of this object. It
 * then removes only this component, so the check runs once.
 */
using UnityEngine;

[System.Serializable]
public class ExplodeObject : MonoBehaviour {
	
	// ============================================================
	// code
	
    public ExplodeObjectTarget[] targets;
    public float explodeDist;

    public ExplodeObject () {
        explodeDist = 2f;
    }

    public virtual void Start () {
        targets = FindObjectsOfType < ExplodeObjectTarget > ();

        for (int i=0; i < targets.Length; i++) {
            float dist = Vector3.Distance (transform.position, targets [i].transform.position);
            if (dist < explodeDist) {
                targets [i].explode.current = true;
            }

        }
        Destroy (this);

    }


}
