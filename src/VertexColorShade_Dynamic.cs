/*
 * These are serializable settings containers for vertex-colour shading: colour layers by z
 * position and range, bounds, area meshes, horizontal x ranges, and per-tag blend overrides. The
 * only behaviour is the tag lookup in VCShade_BlendSpecific. VertexColorShade_Dynamic only holds
 * the mesh references.
 */
using UnityEngine;

[System.Serializable]
public class VCShade_ZColorLayer {
  public float zPos;
  public float range;
  public Color color;
  public float blend;
}

[System.Serializable]
public class VCShade_LayersBounds {
  public bool disable;
  public VCShade_ZColorLayer[] zColorLayer;
  public Bounds[] bounds;

  [Space(10)]
  public AreaMesh areaMesh;
  public AreaMesh[] areaMeshes;
  public bool useWaterAreaMesh;

  [Space(10)]
  public float range;
  public Color debugColor;

  public float areaBlendsMaterial;
  public VCShade_BlendSpecific[] areaBlendsMaterialSpecific;
  public VCShade_BlendSpecific[] blendColorSpecific;
}

[System.Serializable]
public class VCShade_BlendSpecific {
  public float areaBlendsMaterial;
  public string[] tag;

  /// <summary>
  /// This is a linear scan that returns true on the first exact, case-sensitive match. It returns
  /// false for an empty tag array or when nothing matches.
  /// </summary>
  public virtual bool CheckTag(string objTag) {
    for (int i = 0; i < tag.Length; i ++) {
      if (objTag == tag[i])
        return true;
    }
    return false;
  }
}

[System.Serializable]
public class VCShade_HorizontalRange {
  public float blend;
  public float range;
  public float xStart;
  public float xEnd;
  public VCShade_ZColorLayer[] zColorLayer;
  [Space(30)]
  public float areaBlendsMaterial;
  public VCShade_BlendSpecific[] areaBlendsMaterialSpecific;

  [Space(30)]
  public AnimationCurve rangeCurve;
  public VCShade_BlendSpecific[] blendColorSpecific;
}

[System.Serializable]
public class VertexColorShade_Dynamic {
  public MeshFilter meshF;
  public SkinnedMeshRenderer skinnedMesh;
}
