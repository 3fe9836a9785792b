/*
 * Pushes wind into nearby SecondaryAnimationBone components. On each timer tick it refreshes the
 * list from the scene, and on every frame it raises each bone's wind to a strength that falls
 * linearly with distance.
 */
using UnityEngine;

[System.Serializable]
public class SecondaryAnimationWind : MonoBehaviour {

    public float range;
    public SecondaryAnimationBone[] secAnims;
    public Timer getTimer;
    public virtual void Start () {
	    // A timer interval of zero is replaced with 4.
	    if (getTimer.every == 0)
		    getTimer.every = 4;
    }
    public virtual void Update () {
        getTimer.Update();
        if (getTimer.current)
            secAnims = FindObjectsOfType<SecondaryAnimationBone>();
        
        if (secAnims != null) {
            for (int i = 0; i < secAnims.Length; i++) {
                if (secAnims[i] == null)
                    continue;
                var dist = Vector3.Distance(transform.position, secAnims[i].transform.position);
                // Example: with range 10, a distance of 4 gives 0.6. Taking the max never lowers a
                // bone's existing wind.
                var final = Mathf.Max(0, range - dist) / range;
                secAnims[i].wind = Mathf.Max(final, secAnims[i].wind);
            }
        }
    }

    public virtual void OnDrawGizmosSelected () {
    }
}
