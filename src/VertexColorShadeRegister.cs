/*
 * Sends MeshFilters to the scene's VertexColorShade for a one-time recolor: its own filter,
 * optionally all child filters, and the meshFilters list, with the last two filtered through
 * IsExcluded. The work happens on the first Update, guarded by done, so the Start calls of objects
 * present at load have already run. A VertexColorShade must exist in the scene.
 */
using System;
using UnityEngine;

[Serializable]
public class VertexColorShadeRegister : MonoBehaviour
{
    public bool addThis;

    public bool allChildrenMesh;

    public MeshFilter[] excludeList;

    public string[] exludeString;

    public MeshFilter[] meshFilters;

    public bool done;

    public void Start()
    {
    }

    public void Update()
    {
        if (!this.done)
        {
            this.done = true;
            VertexColorShade vertexColorShade = UnityEngine.Object.FindObjectOfType<VertexColorShade>();
            if (this.addThis)
            {
                MeshFilter meshFilter = base.GetComponent<MeshFilter>();
                if (meshFilter != null)
                {
                    vertexColorShade.ApplyColsToMesh(meshFilter);
                }
            }

            if (this.allChildrenMesh)
            {
                MeshFilter[] childMeshFilters = base.GetComponentsInChildren<MeshFilter>();
                for (int i = 0; i < childMeshFilters.Length; i++)
                {
                    if (this.IsExcluded(childMeshFilters[i]))
                    {
                        continue;
                    }

                    vertexColorShade.ApplyColsToMesh(childMeshFilters[i]);
                }
            }

            // A filter that is both a child and listed here is recolored twice, blending again
            // over the first result.
            for (int i = 0; i < this.meshFilters.Length; i++)
            {
                if (this.IsExcluded(this.meshFilters[i]))
                {
                    continue;
                }

                vertexColorShade.ApplyColsToMesh(this.meshFilters[i]);
            }
        }
    }

    /// <summary>
    /// A filter is excluded when it is in excludeList or its object name contains any exludeString
    /// entry, matched case-sensitively.
    /// </summary>
    public bool IsExcluded(MeshFilter test)
    {
        bool result = false;
        int i = 0;
        while (i < this.excludeList.Length)
        {
            if (this.excludeList[i] == test)
            {
                result = true;
            }
            i++;
        }

        if (this.exludeString != null)
        {
            int j = 0;
            while (j < this.exludeString.Length)
            {
                if (test.transform.name.Contains(this.exludeString[j]))
                {
                    result = true;
                }
                j++;
            }
        }

        return result;
    }
}
