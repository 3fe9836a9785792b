/*
 * Replaces this object with an explodePrefab instance at its position plus prefabOffset once
 * explode is current and explodeDelay seconds have passed since explode.toggledTrueTime.
 */
using UnityEngine;

[System.Serializable]
public class ExplodeObjectTarget : MonoBehaviour {
	
	// ============================================================
	// code
	
    public ToggleBoolean explode;
    public float explodeDelay;
    public GameObject explodePrefab;
    public Vector3 prefabOffset;

    public virtual void Start () {

    }

    public virtual void Update () {

        explode.Update ();


        // Example: toggledTrueTime 10 and delay 0.5 trigger on the first frame after Time.time
        // 10.5. Destroying the GameObject stops any further spawns.
        if (explode.current && Time.time > explode.toggledTrueTime + explodeDelay) {

            GameObject newThing = Instantiate (explodePrefab) as GameObject;
            newThing.transform.position = transform.position + prefabOffset;
            
            Destroy (gameObject);
        }

    }

}
