using UnityEngine;

// One sub-mesh's triangle indices while CombineMesh gathers them, then as the int[] it sets.
[System.Serializable]
public class SubMeshTriangles {
	public UnityScript.Lang.Array triangles = new UnityScript.Lang.Array();
	public int[] trianglesBuiltIn;
}
