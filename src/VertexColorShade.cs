using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VertexColorShade : MonoBehaviour
{
    public Color baseColor;

    public float baseColorBlend;

    public VCShade_ZColorLayer[] zColorLayer;

    public VCShade_HorizontalRange[] horizontalLayers;

    public VCShade_LayersBounds[] zColorLayerBounds;

    public VCShade_BlendSpecific[] blendColorSpecificGLOBAL;

    public ArrayList dynamicObjs;

    public Timer dynamicObjs_NextObjEvery;

    public float dynamicObjs_NextObjEvery_Every = 0.5f;

    public int dynamicObjs_CurrentID;

    private HashSet<Mesh> createdMeshes = new HashSet<Mesh>();

    public void Start()
    {
        int num = 0;
        // Bounds that use the water area take the first AreaMesh under the first WaterArea found.
        // If there is none, areaMesh stays as it was set.
        while (num < this.zColorLayerBounds.Length)
        {
            if (this.zColorLayerBounds[num].useWaterAreaMesh)
            {
                WaterArea waterArea = UnityEngine.Object.FindObjectOfType<WaterArea>();
                if (waterArea != null)
                {
                    this.zColorLayerBounds[num].areaMesh = waterArea.gameObject.GetComponentInChildren<AreaMesh>();
                }
            }
            num++;
        }

        num = 0;
        while (num < this.horizontalLayers.Length)
        {
            float xStart = this.horizontalLayers[num].xStart;
            float xEnd = this.horizontalLayers[num].xEnd;
            float range = this.horizontalLayers[num].range;
            // Each band's weight is 0 at xStart - range, rises to 1 at xStart, stays 1 until xEnd
            // and falls back to 0 at xEnd + range. For xStart 10, xEnd 20 and range 5, x = 7.5
            // gives about 0.5.
            this.horizontalLayers[num].rangeCurve = new AnimationCurve(new Keyframe[]
            {
                new Keyframe(xStart - range, 0f),
                new Keyframe(xStart, 1f),
                new Keyframe(xEnd, 1f),
                new Keyframe(xEnd + range, 0f)
            });
            num++;
        }

        // The timer interval is copied once here, so changing the field after Start has no effect.
        this.dynamicObjs_NextObjEvery.every = this.dynamicObjs_NextObjEvery_Every;
    }

    public void AddDynamic(MeshFilter meshF)
    {
        if (this.dynamicObjs == null)
        {
            this.dynamicObjs = new ArrayList();
        }

        VertexColorShade_Dynamic item = new VertexColorShade_Dynamic { meshF = meshF };
        this.dynamicObjs.Add(item);
    }

    public void AddDynamic(SkinnedMeshRenderer skinnedMesh)
    {
        if (this.dynamicObjs == null)
        {
            this.dynamicObjs = new ArrayList();
        }

        VertexColorShade_Dynamic item = new VertexColorShade_Dynamic { skinnedMesh = skinnedMesh };
        this.dynamicObjs.Add(item);
    }

    public void Update()
    {
        this.dynamicObjs_NextObjEvery.Update();
        if (this.dynamicObjs_NextObjEvery.current && this.dynamicObjs != null && this.dynamicObjs.Count > 0)
        {
            // The index is wrapped after every step, so one object is tinted per timer tick and
            // the list is walked round-robin.
            VertexColorShade_Dynamic vertexColorShade_Dynamic = (VertexColorShade_Dynamic)this.dynamicObjs[this.dynamicObjs_CurrentID];
            if (vertexColorShade_Dynamic.meshF != null)
            {
                this.ApplyColsToMesh(vertexColorShade_Dynamic.meshF);
            }

            if (vertexColorShade_Dynamic.skinnedMesh != null)
            {
                this.ApplyColsToMesh(vertexColorShade_Dynamic.skinnedMesh);
            }

            this.dynamicObjs_CurrentID++;
            // Objects are only ever added, so the modulo keeps the index below Count and it
            // returns to 0 after the last object.
            this.dynamicObjs_CurrentID %= this.dynamicObjs.Count;
        }
    }

    /// <summary>
    /// Starts at 1 and is pulled toward each area's blend value in turn, so later layers win where
    /// areas overlap. A per-tag override replaces the area default, and only the first matching tag
    /// counts.
    /// </summary>
    public float GetMatLerpValue(Vector3 pos, string objTag)
    {
        float result = 1f;
        int num = 0;
        while (num < this.horizontalLayers.Length)
        {
            float num2 = this.horizontalLayers[num].areaBlendsMaterial;
            int num3 = 0;
            while (num3 < this.horizontalLayers[num].areaBlendsMaterialSpecific.Length)
            {
                if (this.horizontalLayers[num].areaBlendsMaterialSpecific[num3].CheckTag(objTag))
                {
                    num2 = this.horizontalLayers[num].areaBlendsMaterialSpecific[num3].areaBlendsMaterial;
                    break;
                }
                num3++;
            }

            result = Mathf.Lerp(
                result,
                num2,
                this.horizontalLayers[num].rangeCurve.Evaluate(pos.x) * this.horizontalLayers[num].blend);
            num++;
        }

        for (int i = 0; i < this.zColorLayerBounds.Length; i++)
        {
            if (zColorLayerBounds[i].disable)
                continue;

            float num2 = this.zColorLayerBounds[i].areaBlendsMaterial;
            int num3 = 0;
            while (num3 < this.zColorLayerBounds[i].areaBlendsMaterialSpecific.Length)
            {
                if (this.zColorLayerBounds[i].areaBlendsMaterialSpecific[num3].CheckTag(objTag))
                {
                    num2 = this.zColorLayerBounds[i].areaBlendsMaterialSpecific[num3].areaBlendsMaterial;
                    break;
                }
                num3++;
            }

            float num4 = 0f;
            for (int j = 0; j < this.zColorLayerBounds[i].bounds.Length; j++)
            {
                float num5 = Vector3.Distance(pos, this.zColorLayerBounds[i].bounds[j].ClosestPoint(pos));
                // The range is floored at 1E-05 so a zero range does not divide by zero. Each
                // bound adds up to 1 when pos is inside it, falling to 0 at the range distance.
                float num6 = Mathf.Max(1E-05f, this.zColorLayerBounds[i].range);
                num4 += Mathf.Max(0f, num6 - num5) / num6;
            }

            num4 = Mathf.Clamp01(num4);
            // Squaring makes the falloff ease in. A combined weight of 0.5 blends only 0.25.
            num4 *= num4;
            result = Mathf.Lerp(result, num2, num4);
        }

        return result;
    }

    public void ApplyColsToMesh(MeshFilter meshF)
    {
        // meshF.mesh hands back this renderer's own mesh instance, so the tint does not spread to
        // other users of the shared asset. Colours are read from the existing colours, so a mesh
        // without vertex colours has none and stays untouched.
        Mesh mesh = meshF.mesh;
        Color[] array = mesh.colors;
        for (int i = 0; i < array.Length; i++)
        {
            Vector3 pos = meshF.transform.TransformPoint(mesh.vertices[i]);
            array[i] = this.GetColorOnPos(pos, array[i]);
        }

        mesh.colors = array;
    }

    public void ApplyColsToMesh(SkinnedMeshRenderer skinnedMesh)
    {
        // Works on a copy so the shared asset is never tinted. Each call makes a new mesh that is
        // built on the current sharedMesh, so repeated calls keep stacking the tint.
        Mesh previous = skinnedMesh.sharedMesh;
        Mesh mesh = UnityEngine.Object.Instantiate(previous);
        Color[] array = mesh.colors;
        for (int i = 0; i < array.Length; i++)
        {
            // Uses bind-pose vertices, not the skinned pose, so the tint follows where the mesh
            // sits at rest.
            Vector3 pos = skinnedMesh.transform.TransformPoint(mesh.vertices[i]);
            array[i] = this.GetColorOnPos(pos, array[i]);
        }

        mesh.colors = array;
        skinnedMesh.sharedMesh = mesh;
        this.createdMeshes.Add(mesh);
        if (this.createdMeshes.Remove(previous))
        {
            UnityEngine.Object.Destroy(previous);
        }
    }

    public Color GetColorOnPos(Vector3 pos, Color currentCol, string objTag)
    {
        Color result = Color.Lerp(currentCol, this.baseColor, this.baseColorBlend);
        float num = 1f;
        // The empty tag means "no tag". Every global match overwrites num, so the last matching
        // entry wins.
        if (objTag != string.Empty)
        {
            int num2 = 0;
            while (num2 < this.blendColorSpecificGLOBAL.Length)
            {
                if (this.blendColorSpecificGLOBAL[num2].CheckTag(objTag))
                {
                    num = this.blendColorSpecificGLOBAL[num2].areaBlendsMaterial;
                }
                num2++;
            }
        }

        int num3 = 0;
        while (num3 < this.zColorLayer.Length)
        {
            result = Color.Lerp(result, this.ApplyColorLayer(pos.z, result, this.zColorLayer[num3]), num);
            num3++;
        }

        float num4 = num;
        for (int i = 0; i < this.zColorLayerBounds.Length; i++)
        {
            if (zColorLayerBounds[i].disable)
                continue;
            
            float num5 = 0f;
            // Area meshes are tested in the XY plane with z dropped. A hit gives full weight and
            // skips the distance falloff.
            if (this.zColorLayerBounds[i].areaMesh != null &&
                this.zColorLayerBounds[i].areaMesh.TestPoint(new Vector3(pos.x, pos.y, 0f)))
            {
                num5 += 1f;
            }
            
            if (num5 < 1f && this.zColorLayerBounds[i].areaMeshes != null)
            {
                int num6 = 0;
                while (num6 < this.zColorLayerBounds[i].areaMeshes.Length)
                {
                    if (this.zColorLayerBounds[i].areaMeshes[num6] != null &&
                        this.zColorLayerBounds[i].areaMeshes[num6].TestPoint(new Vector3(pos.x, pos.y, 0f)))
                    {
                        num5 += 1f;
                        break;
                    }

                    num6++;
                }
            }

            if (num5 < 1f)
            {
                for (int j = 0; j < this.zColorLayerBounds[i].bounds.Length; j++)
                {
                    float d = Vector3.Distance(pos, this.zColorLayerBounds[i].bounds[j].ClosestPoint(pos));
                    num5 += Mathf.Max(0f, this.zColorLayerBounds[i].range - d) / Mathf.Max(1E-05f, this.zColorLayerBounds[i].range);
                    if (num5 >= 1f)
                    {
                        break;
                    }
                }
            }

            num5 = Mathf.Min(num5, 1f);
            // Reset for each bounds entry so one entry's tag override does not leak into the next.
            // Here the last matching tag wins.
            num4 = num;
			
            if (objTag != string.Empty)
            {
                int num7 = 0;
                while (num7 < this.zColorLayerBounds[i].blendColorSpecific.Length)
                {
                    if (this.zColorLayerBounds[i].blendColorSpecific[num7].CheckTag(objTag))
                    {
                        num4 = this.zColorLayerBounds[i].blendColorSpecific[num7].areaBlendsMaterial;
                    }
                    num7++;
                }
            }
			
            for (int num8 = 0; num8 < this.zColorLayerBounds[i].zColorLayer.Length; num8++)
            {
                Color current = this.ApplyColorLayer(pos.z, result, this.zColorLayerBounds[i].zColorLayer[num8]);
                result = Color.Lerp(result, current, num5 * num4);
            }
        }

        // num4 carries over from the last enabled bounds entry, or from the global value when
        // there is none, unless a horizontal tag match sets it again.
        for (int i = 0; i < this.horizontalLayers.Length; i++)
        {
            Color current = result;
            num3 = 0;
            while (num3 < this.horizontalLayers[i].zColorLayer.Length)
            {
                current = this.ApplyColorLayer(pos.z, current, this.horizontalLayers[i].zColorLayer[num3]);
                num3++;
            }

            if (objTag != string.Empty)
            {
                int num2 = 0;
                while (num2 < this.horizontalLayers[i].blendColorSpecific.Length)
                {
                    if (this.horizontalLayers[i].blendColorSpecific[num2].CheckTag(objTag))
                    {
                        num4 = this.horizontalLayers[i].blendColorSpecific[num2].areaBlendsMaterial;
                    }
                    num2++;
                }
            }

            result = Color.Lerp(result, current, this.horizontalLayers[i].rangeCurve.Evaluate(pos.x) * this.horizontalLayers[i].blend * num4);
        }

        return result;
    }

    public Color GetColorOnPos(Vector3 pos, Color currentCol)
    {
        return this.GetColorOnPos(pos, currentCol, string.Empty);
    }

    public Color ApplyColorLayer(float zPos, Color current, VCShade_ZColorLayer cLayer)
    {
        float num = zPos - cLayer.zPos;
        // The weight falls off linearly with distance in z and goes negative past the range.
        // Color.Lerp clamps it to 0 there. A range of 0 gives an infinite or NaN weight.
        float num2 = 1 - Mathf.Abs(num) / cLayer.range;
        num2 *= cLayer.blend;
        return Color.Lerp(current, cLayer.color, num2);
    }

    public void OnDrawGizmosSelected()
    {
    }
}
