/*
 * At Start, appends this object's limitBounds entry to the array of the scene's
 * CameraYLimitBounds. It copies the existing entries into a list, pushes its own, and converts the
 * list back. Entries are not checked for duplicates, so every instance adds one.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CameraYLimitBoundsRegister : MonoBehaviour {

	public CameraYLimitBound limitBounds;

	public bool debug;

	public virtual void  Start () {
		
		CameraYLimitBounds cYLimitBounds = FindObjectOfType(typeof(CameraYLimitBounds)) as CameraYLimitBounds;
		
		Array arrLbList = new Array();
		for(int z = 0; z < cYLimitBounds.limitBounds.Length; z++){
			arrLbList.Push(cYLimitBounds.limitBounds[z]);
		}
		arrLbList.Push(limitBounds);
		
		cYLimitBounds.limitBounds = arrLbList.ToBuiltin(typeof(CameraYLimitBound)) as CameraYLimitBound[];
	
	}

	public virtual void  OnDrawGizmosSelected (){}
}
