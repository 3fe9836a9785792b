/*
 * Merges the meshes under this object into one mesh on this object, with one submesh for each
 * distinct material name, then destroys the source objects. CombineChildren first builds the
 * material list from all child renderers. It then sizes buffers from all mesh filters and copies
 * each filter's vertices into this object's local space. Each filter's triangle indices are
 * shifted by the vertices already copied, and its triangles go into the submesh of its renderer's
 * material. Clear removes this object's own MeshFilter and MeshRenderer.
 */
using UnityEngine;

[System.Serializable]
public class CombineMesh : MonoBehaviour {
	
	// ============================================================
	// code
	
    public bool setStatic;

    public virtual void Start () {
           
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, not at once.
    /// </summary>
    public virtual void Clear () {
        MeshFilter meshFilter = (MeshFilter)GetComponent (typeof(MeshFilter));
        MeshRenderer meshRenderer = (MeshRenderer)GetComponent (typeof(MeshRenderer));

        if (meshFilter != null) {
            Destroy (meshFilter);
        }
        if (meshRenderer != null) {
            Destroy (meshRenderer);
        }
    }


    public virtual GameObject CombineChildren () {

        MeshFilter meshFilter = null;
        Renderer renderer2 = null;   
        MeshFilter[] filters = null;
        Renderer[] renderers = null;
        Material[] materials = null;
        SubMeshTriangles[] subTris = null;

        filters = gameObject.GetComponentsInChildren<MeshFilter> () as MeshFilter[];
        renderers = gameObject.GetComponentsInChildren<Renderer>() as Renderer[];
       
        //find and build list of materials
        UnityScript.Lang.Array materialsQueue = new UnityScript.Lang.Array ();
        // Materials are deduplicated by name, not by reference, so two Material instances with the
        // same name share one slot, and the first one seen is the one rendered.
        for (var i = 0; i < renderers.Length; i++) {
            bool newAdd = true;
            for(var j = 0; j < materialsQueue.length; j++){
                var mat1 = materialsQueue[j] as Material;

                if(renderers[i].material.name == mat1.name){

                    newAdd = false;
                }

            }
            if(newAdd){
                materialsQueue.Push(renderers[i].material);
            }
        }
        // Materials keep the order in which they first appear. Submesh index s matches material
        // index s, which keeps the later renderer2.materials assignment lined up.
        materials = materialsQueue.ToBuiltin(typeof(Material)) as Material[];

        // create triangle index array for the sub mesh
        subTris = new SubMeshTriangles[materials.Length];
        for (var g = 0; g < subTris.Length; g++) {
            subTris [g] = new SubMeshTriangles ();
        }


        meshFilter = (MeshFilter)gameObject.AddComponent (typeof(MeshFilter));
        renderer2 = (MeshRenderer)gameObject.AddComponent (typeof(MeshRenderer));

        int totalVertices = 0;
        int totalUnvs = 0;
        int totalTris = 0;
        int totalNormals = 0;
        for (var i = 0; i < filters.Length; i++) {
            totalVertices += filters [i].mesh.vertices.Length;
            totalUnvs += filters [i].mesh.uv.Length;
            totalTris += filters [i].mesh.triangles.Length;
        }
        meshFilter.mesh.vertices = new Vector3[totalVertices];
        meshFilter.mesh.uv = new Vector2[totalUnvs];
        meshFilter.mesh.triangles = new int[totalTris];
        meshFilter.mesh.normals = new Vector3[totalNormals];

        int combineMeshVertice = 0;
        int combineMeshTriangle = 0;
        int combineMeshOffset = 0;

        Vector3[] combineMeshVertices = new Vector3[totalVertices];
        Vector2[] combineMeshUvs = new Vector2[totalVertices];
        int[] combineMeshTriangles = new int[totalTris];
        Vector3[] combineMeshNormals = new Vector3[totalVertices];

        // go through each filter to collect the mesh data
        for (var i = 0; i < filters.Length; i++) {
            // If no material name matches, the filter's triangles fall into submesh 0.
            var subTriIdx = 0;
            for (var s = 0; s < materials.Length; s++) {
                if ((filters [i] as MeshFilter).GetComponent<Renderer> ().material.name == materials [s].name) {
                    subTriIdx = s;
                    break;
                }
            }
            // combine mesh components and update child mesh
            for (var j = 0; j < filters[i].mesh.vertices.Length; j++) {
                // A two-step transform takes the vertex from child local space to world space,
                // then into this object's local space, so the combined mesh keeps the same world
                // placement under this transform.
                combineMeshVertices [combineMeshVertice] = filters [i].transform.localToWorldMatrix.MultiplyPoint3x4(filters [i].mesh.vertices [j]);
                combineMeshVertices [combineMeshVertice] = this.transform.worldToLocalMatrix.MultiplyPoint3x4(combineMeshVertices [combineMeshVertice]);


                // Each source mesh needs at least as many uv and normal entries as vertices, since
                // they are indexed by the vertex index j.
                combineMeshUvs [combineMeshVertice] = filters [i].mesh.uv [j];
                combineMeshNormals [combineMeshVertice] = filters [i].mesh.normals [j];
                
                
                combineMeshVertice++;
            }

            // With any negative scale axis the index list is read backwards, which reverses each
            // triangle's winding. Example: (0,1,2),(3,4,5) becomes (5,4,3),(2,1,0).
            if(filters [i].transform.localScale.x < 0 || filters [i].transform.localScale.y < 0 || filters [i].transform.localScale.z < 0){

                for (var k = filters [i].mesh.triangles.Length-1; k >= 0; k--) {
                    // Example: if the first filter had 4 vertices, index 0 of the second filter
                    // becomes 4.
                    combineMeshTriangles [combineMeshTriangle] = (filters [i].mesh.triangles [k] + combineMeshOffset);
                    subTris [subTriIdx].triangles.Push (combineMeshTriangles [combineMeshTriangle]);
                    combineMeshTriangle++;
                }
            }else{

                for (var k = 0; k < filters[i].mesh.triangles.Length; k ++) {
                    combineMeshTriangles [combineMeshTriangle] = (filters [i].mesh.triangles [k] + combineMeshOffset);
                    subTris [subTriIdx].triangles.Push (combineMeshTriangles [combineMeshTriangle]);
                    combineMeshTriangle++;
                }
            }


            // The offset is advanced only after this filter's triangles are written, so the next
            // filter starts at the total vertex count so far.
            combineMeshOffset = combineMeshVertice;
        }

        meshFilter.mesh.vertices = combineMeshVertices;
        meshFilter.mesh.uv = combineMeshUvs;
        meshFilter.mesh.triangles = combineMeshTriangles;
        meshFilter.mesh.normals = combineMeshNormals;
        meshFilter.mesh.subMeshCount = subTris.Length;
        for (var a = 0; a < subTris.Length; a++) {


            subTris [a].trianglesBuiltIn = subTris [a].triangles.ToBuiltin (typeof(int)) as int[];
            // Each submesh gets its own triangle list from the per-material lists built above.
            meshFilter.mesh.SetTriangles (subTris [a].trianglesBuiltIn, a);

        }

        // Normals are recomputed from the merged geometry, replacing the copied ones.
        meshFilter.mesh.RecalculateNormals ();
        meshFilter.mesh.RecalculateBounds ();
        renderer2.materials = materials;




        if(setStatic) this.gameObject.isStatic = true;

        // The sources are destroyed only after all their data has been copied; destroying a
        // GameObject also takes its children.
        for (var i = 0; i < filters.Length; i++) {
            Destroy (filters[i].gameObject);
        }

        return this.gameObject;

    }


}
