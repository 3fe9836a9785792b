/*
 * Fades or toggles this object's renderers according to whether AreaMesh components, matched by
 * GameObject name, report a character inside. Start turns the name lists into fadeAreas and
 * excludeAreas, then SetFade runs in every LateUpdate. Any occupied fade area sets the alpha
 * target to 1, or 0 when hiding; any occupied exclude area forces 0. The FloatLerp eases toward
 * that target, and the eased value sets material alpha and turns renderers on or off. The Retrieve
 * methods fill a name list with every AreaMesh in the scene.
 */
using UnityEngine;

[System.Serializable]
public class FadeByAreaMesh : MonoBehaviour {
	
	// ============================================================
	// code
	
    public FloatLerp alpha;
    public string[] fadeAreasNames;
    public AreaMesh[] fadeAreas;
    public Visibility action;

    public bool useAllChildren;
    public Renderer[] renderers;

    [Space(30)]
    public string[] excludeAreasNames;
    public AreaMesh[] excludeAreas;

    [Space(30)]
    public bool playedAudio;
    public AudioSource audioFirstShow;

    [Space(50)]
    public bool getAllAreaNames;
    public bool getAllAreaNames_Exclude;

    public FadeByAreaMesh () {
        useAllChildren = true;
    }

    /// <summary>
    /// If the scene has no AreaMesh, the existing name list is kept.
    /// </summary>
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

    public virtual void RetrieveAllAreaNames_Exclude () {
        UnityScript.Lang.Array nameQueue = new UnityScript.Lang.Array ();
        AreaMesh[] newAreaMesh = FindObjectsOfType<AreaMesh> ();
        for (int i=0; i < newAreaMesh.Length; i++) {
            nameQueue.Add (newAreaMesh [i].name);
        }
        if (nameQueue.length > 0) {
            excludeAreasNames = new string[nameQueue.length];
            excludeAreasNames = (string[])nameQueue.ToBuiltin (typeof(string));
        }
    }

    /// <summary>
    /// A name can match several AreaMesh objects and all of them are added; a name listed twice
    /// adds its matches twice. If nothing matches, excludeAreas keeps its earlier contents.
    /// </summary>
    public virtual void GetExludeAreas () {
        if (!object.ReferenceEquals (excludeAreasNames, null) && excludeAreasNames.Length > 0) {
            UnityScript.Lang.Array areaQueue = new UnityScript.Lang.Array ();
            AreaMesh[] newAreaMesh = FindObjectsOfType<AreaMesh> ();
            for (int i=0; i < excludeAreasNames.Length; i++) {
                for (int j=0; j < newAreaMesh.Length; j++) {
                    if (excludeAreasNames [i] == newAreaMesh [j].gameObject.name) {
                        areaQueue.Add (newAreaMesh [j]);
                    }
                }
            }
            if (areaQueue.length > 0)
                excludeAreas = (AreaMesh[])areaQueue.ToBuiltin (typeof(AreaMesh)); 

        } 
    }

    /// <summary>
    /// Also called by FadeByAreaMesh_Set after it replaces fadeAreasNames; it follows the same
    /// matching rules as GetExludeAreas.
    /// </summary>
    public virtual void GetFadeAreas () {
        if (!object.ReferenceEquals (fadeAreasNames, null) && fadeAreasNames.Length > 0) {
            UnityScript.Lang.Array areaQueue = new UnityScript.Lang.Array ();
            AreaMesh[] newAreaMesh = FindObjectsOfType<AreaMesh> ();
            for (int i=0; i < fadeAreasNames.Length; i++) {
                for (int j=0; j < newAreaMesh.Length; j++) {
                    if (fadeAreasNames [i] == newAreaMesh [j].gameObject.name) {
                        areaQueue.Add (newAreaMesh [j]);
                    }
                }
            }
            if (areaQueue.length > 0)
                fadeAreas = (AreaMesh[])areaQueue.ToBuiltin (typeof(AreaMesh)); 
        }  
    }

    public virtual void Start () {

        if (useAllChildren) {
            renderers = GetComponentsInChildren<Renderer> ();
        }

        // Setting changed lets the first SetFade pass the renderer-update check even within the
        // first second after level load.
        alpha.changed = true;
        GetFadeAreas ();

        GetExludeAreas ();


        SetFade ();
        // A speed or magnet of 0 counts as unset and gets a default; the first SetFade above runs
        // before these defaults are set.
        if (alpha.speed == 0) {
            alpha.speed = 8;
        }
        if (alpha.magnet == 0) {
            alpha.magnet = 0.1f;
        }
    }

    public virtual void LateUpdate () {
        SetFade ();
    }

    public virtual void SetFade () {
        alpha.target = 0;
        for (int i=0; i < fadeAreas.Length; i++) {
            if (fadeAreas [i].charInArea) {
                alpha.target = 1;
                // The audio plays only the first time any fade area is occupied, whatever the
                // action is.
                if (!playedAudio) {
                    playedAudio = true;
                    if (audioFirstShow != null) {
                        audioFirstShow.Play ();
                    }
                }
                break;
            }
        }
        if (action == Visibility.Hide) {
            // Hide inverts the target: 1 becomes 0 and 0 becomes 1.
            alpha.target = -alpha.target + 1;
        }

        // An occupied exclude area overrides both show and hide.
        for (int i=0; i < excludeAreas.Length; i++) {
            if (excludeAreas [i].charInArea) {
                alpha.target = 0;
                break;
            }
        }

        alpha.Lerp ();

        for (int i=0; i < renderers.Length; i++) {
            if (renderers [i] == null) {
                continue;
            }
            // Within the first second after level load, renderers update only while alpha.changed
            // is set; after that they update every frame.
            if (alpha.changed || Time.timeSinceLevelLoad > 1) {
                // Materials with _Color get the eased alpha and are disabled below 0.05, so a
                // current of 0.03 already hides them. Materials without _Color follow the target
                // directly and switch at once.
                if (renderers [i].material.HasProperty ("_Color")) {
                    renderers [i].enabled = alpha.current > 0.05f;
                    renderers [i].material.color = new Color (renderers [i].material.color.r, renderers [i].material.color.g, renderers [i].material.color.b, alpha.current);
                } else {
                    renderers [i].enabled = alpha.target > 0.05f;
                }
            }
        }

    }

    public virtual void OnDrawGizmosSelected () {

    }


}
