/*
 * Recolors mesh vertex colors from their world positions in stages: a blend toward baseColor,
 * global z bands, regional bands weighted by area meshes or distance to bounds, then bands limited
 * to x ranges. Object tags can scale each stage. Start must run first, because it links water-area
 * meshes and builds the x curves that GetColorOnPos and GetMatLerpValue evaluate. Meshes
 * registered with AddDynamic are recolored one at a time, round-robin, on timer hits.
 */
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

    /// <summary>
    /// Start copies dynamicObjs_NextObjEvery_Every into its every field; Update recolors only when
    /// current is set after its own Update call.
    /// </summary>
    public Timer dynamicObjs_NextObjEvery;

    public float dynamicObjs_NextObjEvery_Every = 0.5f;

    public int dynamicObjs_CurrentID;

    /// <summary>
    /// Mesh copies made here for skinned meshes; only these are destroyed when replaced, so the
    /// original shared mesh survives.
    /// </summary>
    private HashSet<Mesh> createdMeshes = new HashSet<Mesh>();

    public void Start()
    {
        int i = 0;
        // For entries flagged useWaterAreaMesh, the AreaMesh under the WaterArea found replaces
        // areaMesh; with no WaterArea the assigned one stays.
        while (i < this.zColorLayerBounds.Length)
        {
            if (this.zColorLayerBounds[i].useWaterAreaMesh)
            {
                WaterArea waterArea = UnityEngine.Object.FindObjectOfType<WaterArea>();
                if (waterArea != null)
                {
                    this.zColorLayerBounds[i].areaMesh = waterArea.gameObject.GetComponentInChildren<AreaMesh>();
                }
            }
            i++;
        }

        i = 0;
        while (i < this.horizontalLayers.Length)
        {
            float xStart = this.horizontalLayers[i].xStart;
            float xEnd = this.horizontalLayers[i].xEnd;
            float range = this.horizontalLayers[i].range;
            // Trapezoid weight over x: 0 at xStart - range, 1 across xStart to xEnd, 0 again at
            // xEnd + range and beyond. These keyframes have flat tangents, so the ramps ease; with
            // xStart 10 and range 5, x = 7.5 gives 0.5.
            this.horizontalLayers[i].rangeCurve = new AnimationCurve(new Keyframe[]
            {
                new Keyframe(xStart - range, 0f),
                new Keyframe(xStart, 1f),
                new Keyframe(xEnd, 1f),
                new Keyframe(xEnd + range, 0f)
            });
            i++;
        }

        this.dynamicObjs_NextObjEvery.every = this.dynamicObjs_NextObjEvery_Every;
    }

    /// <summary>
    /// Duplicates are not checked, so a mesh added twice is recolored twice per cycle.
    /// </summary>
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

    /// <summary>
    /// On each timer hit, recolors one entry and advances; with 3 entries, index 2 becomes 3 % 3 =
    /// 0. Colors are read back from the mesh, so every pass blends on top of the last.
    /// </summary>
    public void Update()
    {
        this.dynamicObjs_NextObjEvery.Update();
        if (this.dynamicObjs_NextObjEvery.current && this.dynamicObjs != null && this.dynamicObjs.Count > 0)
        {
            VertexColorShade_Dynamic dynamicObj = (VertexColorShade_Dynamic)this.dynamicObjs[this.dynamicObjs_CurrentID];
            if (dynamicObj.meshF != null)
            {
                this.ApplyColsToMesh(dynamicObj.meshF);
            }

            if (dynamicObj.skinnedMesh != null)
            {
                this.ApplyColsToMesh(dynamicObj.skinnedMesh);
            }

            this.dynamicObjs_CurrentID++;
            this.dynamicObjs_CurrentID %= this.dynamicObjs.Count;
        }
    }

    /// <summary>
    /// Starts at 1. Each x-range layer pulls the value toward its areaBlendsMaterial, or the first
    /// tag-matching override, by curve value times blend. Each enabled bounds entry then pulls it
    /// by a squared proximity weight: with range 4 and a point 1 unit away, 0.75 squared is 0.5625,
    /// so 1 toward 0 gives 0.4375. Area meshes are not consulted.
    /// </summary>
    public float GetMatLerpValue(Vector3 pos, string objTag)
    {
        float result = 1f;
        int layerIndex = 0;
        while (layerIndex < this.horizontalLayers.Length)
        {
            float areaBlend = this.horizontalLayers[layerIndex].areaBlendsMaterial;
            int k = 0;
            while (k < this.horizontalLayers[layerIndex].areaBlendsMaterialSpecific.Length)
            {
                if (this.horizontalLayers[layerIndex].areaBlendsMaterialSpecific[k].CheckTag(objTag))
                {
                    areaBlend = this.horizontalLayers[layerIndex].areaBlendsMaterialSpecific[k].areaBlendsMaterial;
                    break;
                }
                k++;
            }

            result = Mathf.Lerp(
                result,
                areaBlend,
                this.horizontalLayers[layerIndex].rangeCurve.Evaluate(pos.x) * this.horizontalLayers[layerIndex].blend);
            layerIndex++;
        }

        for (int i = 0; i < this.zColorLayerBounds.Length; i++)
        {
            if (zColorLayerBounds[i].disable)
                continue;

            float areaBlend = this.zColorLayerBounds[i].areaBlendsMaterial;
            int k = 0;
            while (k < this.zColorLayerBounds[i].areaBlendsMaterialSpecific.Length)
            {
                if (this.zColorLayerBounds[i].areaBlendsMaterialSpecific[k].CheckTag(objTag))
                {
                    areaBlend = this.zColorLayerBounds[i].areaBlendsMaterialSpecific[k].areaBlendsMaterial;
                    break;
                }
                k++;
            }

            float weight = 0f;
            for (int j = 0; j < this.zColorLayerBounds[i].bounds.Length; j++)
            {
                float dist = Vector3.Distance(pos, this.zColorLayerBounds[i].bounds[j].ClosestPoint(pos));
                // The 1E-05 floor keeps a range of 0 from dividing by zero, and then only points
                // within 1E-05 of a bound add weight. Contributions from several bounds add up
                // before the clamp.
                float range = Mathf.Max(1E-05f, this.zColorLayerBounds[i].range);
                weight += Mathf.Max(0f, range - dist) / range;
            }

            weight = Mathf.Clamp01(weight);
            weight *= weight;
            result = Mathf.Lerp(result, areaBlend, weight);
        }

        return result;
    }

    /// <summary>
    /// MeshFilter.mesh returns this filter's own mesh instance, so the shared asset keeps its
    /// colors. A mesh without vertex colors has an empty array and is left as it is.
    /// </summary>
    public void ApplyColsToMesh(MeshFilter meshF)
    {
        Mesh mesh = meshF.mesh;
        Color[] colors = mesh.colors;
        for (int i = 0; i < colors.Length; i++)
        {
            Vector3 pos = meshF.transform.TransformPoint(mesh.vertices[i]);
            colors[i] = this.GetColorOnPos(pos, colors[i]);
        }

        mesh.colors = colors;
    }

    /// <summary>
    /// Works on a copy of sharedMesh and swaps it in. The previous mesh is destroyed only when this
    /// component made it, so the first call keeps the imported asset. Positions come from the
    /// unskinned vertices through the renderer's transform.
    /// </summary>
    public void ApplyColsToMesh(SkinnedMeshRenderer skinnedMesh)
    {
        Mesh previous = skinnedMesh.sharedMesh;
        Mesh mesh = UnityEngine.Object.Instantiate(previous);
        Color[] colors = mesh.colors;
        for (int i = 0; i < colors.Length; i++)
        {
            Vector3 pos = skinnedMesh.transform.TransformPoint(mesh.vertices[i]);
            colors[i] = this.GetColorOnPos(pos, colors[i]);
        }

        mesh.colors = colors;
        skinnedMesh.sharedMesh = mesh;
        this.createdMeshes.Add(mesh);
        if (this.createdMeshes.Remove(previous))
        {
            UnityEngine.Object.Destroy(previous);
        }
    }

    /// <summary>
    /// Blends in stages, and each stage reads the last result: baseColor by baseColorBlend, global
    /// z layers, bounds entries, then x-range layers. An empty tag skips every tag lookup, leaving
    /// every tag strength at 1.
    /// </summary>
    public Color GetColorOnPos(Vector3 pos, Color currentCol, string objTag)
    {
        Color result = Color.Lerp(currentCol, this.baseColor, this.baseColorBlend);
        float globalBlend = 1f;
        // The empty tag means "no tag". Every global match overwrites globalBlend, so the last matching
        // entry wins.
        if (objTag != string.Empty)
        {
            int k = 0;
            while (k < this.blendColorSpecificGLOBAL.Length)
            {
                if (this.blendColorSpecificGLOBAL[k].CheckTag(objTag))
                {
                    globalBlend = this.blendColorSpecificGLOBAL[k].areaBlendsMaterial;
                }
                k++;
            }
        }

        int layerIndex = 0;
        // Each global layer's result is blended in at globalBlend, so untagged calls take it
        // fully.
        while (layerIndex < this.zColorLayer.Length)
        {
            result = Color.Lerp(result, this.ApplyColorLayer(pos.z, result, this.zColorLayer[layerIndex]), globalBlend);
            layerIndex++;
        }

        float tagBlend = globalBlend;
        // The entry's weight is 1 when the position, flattened to z = 0, lies in areaMesh, or else
        // 1 on the first areaMeshes hit. Failing both, it is the summed linear falloff from each
        // bound, stopping at 1: with range 2 and distances 0.5 and 1.5, 0.75 + 0.25 = 1.
        for (int i = 0; i < this.zColorLayerBounds.Length; i++)
        {
            if (zColorLayerBounds[i].disable)
                continue;
            
            float weight = 0f;
            if (this.zColorLayerBounds[i].areaMesh != null &&
                this.zColorLayerBounds[i].areaMesh.TestPoint(new Vector3(pos.x, pos.y, 0f)))
            {
                weight += 1f;
            }
            
            if (weight < 1f && this.zColorLayerBounds[i].areaMeshes != null)
            {
                int meshIndex = 0;
                while (meshIndex < this.zColorLayerBounds[i].areaMeshes.Length)
                {
                    if (this.zColorLayerBounds[i].areaMeshes[meshIndex] != null &&
                        this.zColorLayerBounds[i].areaMeshes[meshIndex].TestPoint(new Vector3(pos.x, pos.y, 0f)))
                    {
                        weight += 1f;
                        break;
                    }

                    meshIndex++;
                }
            }

            if (weight < 1f)
            {
                for (int j = 0; j < this.zColorLayerBounds[i].bounds.Length; j++)
                {
                    float d = Vector3.Distance(pos, this.zColorLayerBounds[i].bounds[j].ClosestPoint(pos));
                    weight += Mathf.Max(0f, this.zColorLayerBounds[i].range - d) / Mathf.Max(1E-05f, this.zColorLayerBounds[i].range);
                    if (weight >= 1f)
                    {
                        break;
                    }
                }
            }

            weight = Mathf.Min(weight, 1f);
            // Reset for each entry, and then the last matching override of this entry wins.
            tagBlend = globalBlend;
			
            if (objTag != string.Empty)
            {
                int k = 0;
                while (k < this.zColorLayerBounds[i].blendColorSpecific.Length)
                {
                    if (this.zColorLayerBounds[i].blendColorSpecific[k].CheckTag(objTag))
                    {
                        tagBlend = this.zColorLayerBounds[i].blendColorSpecific[k].areaBlendsMaterial;
                    }
                    k++;
                }
            }
			
            for (int j = 0; j < this.zColorLayerBounds[i].zColorLayer.Length; j++)
            {
                Color current = this.ApplyColorLayer(pos.z, result, this.zColorLayerBounds[i].zColorLayer[j]);
                result = Color.Lerp(result, current, weight * tagBlend);
            }
        }

        // tagBlend carries over from the last enabled bounds entry, or from the global value when
        // there is none, unless a horizontal tag match sets it again.
        for (int i = 0; i < this.horizontalLayers.Length; i++)
        {
            // An entry's layers are applied in full to a copy, which is blended into result once
            // by curve value times blend times tagBlend. A curve value of 0.5 with both factors at
            // 1 lands halfway.
            Color current = result;
            layerIndex = 0;
            while (layerIndex < this.horizontalLayers[i].zColorLayer.Length)
            {
                current = this.ApplyColorLayer(pos.z, current, this.horizontalLayers[i].zColorLayer[layerIndex]);
                layerIndex++;
            }

            if (objTag != string.Empty)
            {
                int k = 0;
                while (k < this.horizontalLayers[i].blendColorSpecific.Length)
                {
                    if (this.horizontalLayers[i].blendColorSpecific[k].CheckTag(objTag))
                    {
                        tagBlend = this.horizontalLayers[i].blendColorSpecific[k].areaBlendsMaterial;
                    }
                    k++;
                }
            }

            result = Color.Lerp(result, current, this.horizontalLayers[i].rangeCurve.Evaluate(pos.x) * this.horizontalLayers[i].blend * tagBlend);
        }

        return result;
    }

    public Color GetColorOnPos(Vector3 pos, Color currentCol)
    {
        return this.GetColorOnPos(pos, currentCol, string.Empty);
    }

    /// <summary>
    /// Weight falls linearly from blend at zPos to 0 at range away: with zPos 10, range 4, z 11 and
    /// blend 1, 1 - 1/4 = 0.75. Color.Lerp clamps the factor, so points farther than range keep
    /// their color.
    /// </summary>
    public Color ApplyColorLayer(float zPos, Color current, VCShade_ZColorLayer cLayer)
    {
        float zOffset = zPos - cLayer.zPos;
        float weight = 1 - Mathf.Abs(zOffset) / cLayer.range;
        weight *= cLayer.blend;
        return Color.Lerp(current, cLayer.color, weight);
    }

    public void OnDrawGizmosSelected()
    {
    }
}
