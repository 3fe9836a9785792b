/*
 * Turns a list of components on while the tagged player is inside enableBounds and off while the
 * player is inside disableBounds; both regions are centred on this object. The player is looked up
 * by tag on a timer, and only while none is held. The disable test runs second, so where the
 * regions overlap the scripts end up off. Outside both regions they keep their last state.
 */
using UnityEngine;

[System.Serializable]
public class EnableScriptBounds : MonoBehaviour {
	
	// ============================================================
	// code
	
    public BoundsArray enableBounds;
    public BoundsArray disableBounds;
    public MonoBehaviour[] scripts;
    public GameObject player;
    public string playerTag;

    public Timer getTimer;

    public EnableScriptBounds () {
        playerTag = "Player";
    }

    public virtual void GetPlayer () {
        player = GameObject.FindGameObjectWithTag (playerTag);
    }

    public virtual void Start () {
        if (getTimer.every == 0) {
            // An every of 0 counts as unset and becomes 3 seconds.
            getTimer.every = 3f;
        }
    }

    public virtual void Update () {
        getTimer.Update ();
        if (getTimer.current && player == null) {
            GetPlayer ();
        }

        if (player != null) {
            if (enableBounds.ContainsWithCenter (player.transform.position, transform.position)) {
                ScriptsSet (true);
            }

            if (disableBounds.ContainsWithCenter (player.transform.position, transform.position)) {
                ScriptsSet (false);
            }

        }

    }

    public virtual void ScriptsSet (bool valueSet) {
        for (int i=0; i < scripts.Length; i++) {
            scripts [i].enabled = valueSet;
        }
    }

    public virtual void OnDrawGizmosSelected () {

    }

}
