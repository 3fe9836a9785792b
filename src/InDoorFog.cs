/*
 * Declares two serializable field containers with no methods. InDoorFog holds a group name, its
 * elements, active-area and other bounds, an AreaMesh reference, a ToggleBoolean, alpha values and
 * several flags. InDoorFogElement holds renderer and material references, a property name, and
 * per-element flags. Nothing in these classes reads or writes the fields.
 */
using UnityEngine;

[System.Serializable]
public class InDoorFog {
	
	// ============================================================
	// code
	
    public string groupName;
    public InDoorFogElement[] elements;
    [Space(30)]
    public bool useActiveArea;
    public Bounds activeArea;
    public Bounds[] activeAreaMultiple;

    [Space(30)]
    public Bounds[] bounds;
    public AreaMesh areaMesh;
    [Space(30)]
    public ToggleBoolean containsPlayer;
    [Space(30)]
    public float targetAlpha;
    public float currentAlpha;
    public float previousAlpha;
    [Space(30)]
    public bool hasPlayer;
    [Space(30)]
    public bool disableOnFade;
    [Space(30)]
    public bool disableThisGroup;
    [Space(30)]
    public bool getDefaultColor;
    [Space(30)]
    public bool firstFrame;
    [Space(30)]
    public bool forceUpdate;

    [Space(30)]
    public Material referenceAlphaMaterial;
    public bool referenceAM_invert;

}

/// <summary>
/// Instances of this record fill the elements array of InDoorFog.
/// </summary>
[System.Serializable]
public class InDoorFogElement {

    public bool useTransformName;
    public bool useTransformChildren;
    public bool useFadeTag;
    public string elementName;
    public Renderer fadeRenderer;
    public Renderer[] multipleRenderers;
    public string propertyName;

    public bool alternateMaterials;
    public Material opaqueMaterial;
    public Material alphaMaterial;
    public bool invert;
    public bool onlyHide;
    public bool instant;
    public bool delete;
    public string createdBy;
    public Transform createdByT;

}
