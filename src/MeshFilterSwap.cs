/*
 * Replaces a child MeshFilter's mesh with meshes[ID]. The filter is looked up on demand, and
 * invalid IDs or a missing filter or array are ignored.
 */
using UnityEngine;

[System.Serializable]
public class MeshFilterSwap : MonoBehaviour
{
	public Mesh[] meshes;
	public MeshFilter meshFilter;
	
	public virtual void MeshSwap (int ID){
		if (meshFilter == null) meshFilter = GetComponentInChildren<MeshFilter>();
		if (meshFilter != null && meshes != null && ID >= 0 && ID < meshes.Length) meshFilter.mesh = meshes[ID];
	}
	
	public virtual void Start (){
		if (meshFilter == null) meshFilter = GetComponentInChildren<MeshFilter>();
	}
	
	public virtual void Update (){
	}
}
