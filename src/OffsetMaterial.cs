/*
 * Each frame, writes offset as the renderer's material texture offset for the property named
 * propertyName.
 */
using System;
using UnityEngine;

[Serializable]
public class OffsetMaterial : MonoBehaviour
{
    public Vector2 offset;

    public string propertyName;

    public void Start()
    {
    }

    public void Update()
    {
        base.GetComponent<Renderer>().material.SetTextureOffset(this.propertyName, this.offset);
    }
}
