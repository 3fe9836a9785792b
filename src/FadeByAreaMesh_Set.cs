/*
 * On start, finds the first FadeByAreaMesh whose GameObject name equals targetByName and gives it
 * this component's fadeAreasNames. It then has that component look up its fade and exclude areas
 * again. RetrieveAllAreaNames fills fadeAreasNames with the name of every AreaMesh in the scene.
 */
using UnityEngine;

[System.Serializable]
public class FadeByAreaMesh_Set : MonoBehaviour {
	
	// ============================================================
	// code
	
    public string targetByName;
    public string[] fadeAreasNames;
    [Space(50)]
    public bool getAllAreaNames;

    public virtual void Start () {
        // An empty target name skips the search. The assignment below shares one array between
        // both components, so a later change to one array shows in the other.
        if (targetByName != string.Empty) {
            FadeByAreaMesh[] newFad = FindObjectsOfType<FadeByAreaMesh>();
            for(int i = 0; i < newFad.Length; i++){
                if(newFad[i].name == targetByName){
                    newFad[i].fadeAreasNames = fadeAreasNames;
                    newFad[i].GetFadeAreas();
                    newFad[i].GetExludeAreas();
                    break;
                }
            }
        }

    }

    public virtual void Update () {

    }

    public virtual void OnDrawGizmosSelected () {

    }

    public virtual void RetrieveAllAreaNames () {
        UnityScript.Lang.Array nameQueue = new UnityScript.Lang.Array ();
        AreaMesh[] newAreaMesh = FindObjectsOfType<AreaMesh> ();
        for (int i=0; i < newAreaMesh.Length; i++) {
            nameQueue.Add (newAreaMesh [i].name);
        }
        if (nameQueue.length > 0) {
            fadeAreasNames = new string[nameQueue.length];
            fadeAreasNames = (string[])nameQueue.ToBuiltin (typeof(string));
        }
    }
}
