/*
 * Applies optional overrides to a prefab instance at start: the collider's and renderer's enabled
 * states and a replacement shader. Each override is gated by its own flag and skipped when a
 * needed reference is unassigned. EnableCol makes the collider solid, hides rend and swaps the
 * shader.
 */
using System;
using UnityEngine;

[Serializable]
public class ModifyPrefab : MonoBehaviour
{
    public bool changeColEnabled;

    public Collider col;

    public bool col_Enabled;

    [Space(30f)]
    public bool changeRendEnabled;

    public Renderer rend;

    public bool rend_Enabled;

    [Space(30f)]
    public bool changeRendShader;

    public Renderer rend_SetShader;

    public Shader otherShader;

    public void Start()
    {
        if (this.changeColEnabled && this.col != null)
        {
            this.col.enabled = this.col_Enabled;
        }

        if (this.changeRendEnabled && this.rend != null)
        {
            this.rend.enabled = this.rend_Enabled;
        }

        if (this.changeRendShader && this.rend_SetShader != null && this.otherShader != null)
        {
            // Renderer.material hands back this renderer's own material copy, so other objects
            // sharing the material keep their shader.
            this.rend_SetShader.material.shader = this.otherShader;
        }
    }

    public void Update()
    {
    }

    public void EnableCol()
    {
        this.col.enabled = true;
        this.col.isTrigger = false;
        if (this.rend != null)
        {
            this.rend.enabled = false;
        }

        if (this.otherShader != null && this.rend_SetShader != null)
        {
            this.rend_SetShader.material.shader = this.otherShader;
        }
    }
}
