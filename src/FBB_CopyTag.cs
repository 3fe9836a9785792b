/*
 * Holds inspector lists of renderers and parent transforms; it has no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class FBB_CopyTag : MonoBehaviour {
	
	// ============================================================
	// code
	
    public Renderer[] rends;
    public Transform[] rendParents;

}
