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
        // Runs once, on the first frame, so that every VertexColorShade has already run its Start
        // and filled in its curves and area meshes.
        if (!this.done)
        {
            this.done = true;
            // Uses the first VertexColorShade found. The same mesh can be tinted twice if it is
            // also a child or is listed in meshFilters.
            VertexColorShade vertexColorShade = UnityEngine.Object.FindObjectOfType<VertexColorShade>();
            if (this.addThis)
            {
                MeshFilter component = base.GetComponent<MeshFilter>();
                if (component != null)
                {
                    vertexColorShade.ApplyColsToMesh(component);
                }
            }

            if (this.allChildrenMesh)
            {
                MeshFilter[] componentsInChildren = base.GetComponentsInChildren<MeshFilter>();
                for (int i = 0; i < componentsInChildren.Length; i++)
                {
                    if (this.IsExcluded(componentsInChildren[i]))
                    {
                        continue;
                    }

                    vertexColorShade.ApplyColsToMesh(componentsInChildren[i]);
                }
            }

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
    /// Excluded when it is listed by reference, or when its object name contains any of the
    /// substrings. An empty substring would exclude every name.
    /// </summary>
    public bool IsExcluded(MeshFilter test)
    {
        bool result = false;
        int num = 0;
        while (num < this.excludeList.Length)
        {
            if (this.excludeList[num] == test)
            {
                result = true;
            }
            num++;
        }

        if (this.exludeString != null)
        {
            int num2 = 0;
            while (num2 < this.exludeString.Length)
            {
                if (test.transform.name.Contains(this.exludeString[num2]))
                {
                    result = true;
                }
                num2++;
            }
        }

        return result;
    }
}
