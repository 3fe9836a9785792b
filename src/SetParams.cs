/*
 * Marks a sphere of influence that carries a few settings. GetSetParams returns each SetParams in
 * the scene whose radius contains the given object, except those that list the tag of the object's
 * parent in ignoreTags.
 */
using UnityEngine;

[System.Serializable]
public class SetParams : MonoBehaviour
{
	public string[] ignoreTags;
	public float radius;
	public bool wingedAITarget;
	public bool lookAt2DTarget;

	public virtual void Start (){
	}

	public virtual void Update (){
	}

	public virtual void OnDrawGizmosSelected (){
	}

	public static SetParams[] GetSetParams(GameObject obj){
		var t = GameObject.FindObjectsOfType<SetParams>();
        var temp = new UnityScript.Lang.Array();
	    for (int i = 0; i < t.Length; i++){
		    // A distance equal to the radius counts as outside.
		    if (Vector3.Distance(obj.transform.position, t[i].transform.position) >= t[i].radius)
				continue;
				
			var ignore = false;
			for (int u = 0; u < t[i].ignoreTags.Length; u++)
				if (obj.transform.parent != null && t[i].ignoreTags[u] == obj.transform.parent.tag){
					ignore = true;
					break;
				}
				
			if (ignore)
				continue;
			
		    temp.Add(t[i]);
	    }
		return (SetParams[]) temp.ToBuiltin(typeof(SetParams));
	}
}
