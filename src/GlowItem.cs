/*
 * Marks an object as a glow source for the Glow controller and holds its color, size and
 * renderer-matching options. On Start it records its color as the fade target, asks the controller
 * found by glowControllerTag to rebuild its list, and binds a renderer found from its transform.
 */
using System;
using UnityEngine;

using Boo.Lang.Runtime;

[Serializable]
public class GlowItem : MonoBehaviour
{
    public Color color = new Color(0.05f, 0.07f, 0.1f, 0.7f);
    public float size = 5;
    public Color startColor;
    public bool boundToRenderer = true;
    public bool matchRGB = true;
    public bool matchAlpha;
    public bool lerpRendColor = true;
    public float matchAlphaMultiply = 1.0f;
    public Renderer boundRenderer;
    public string propertyName = "_Color";
    public bool createdInRuntime = true;
    public string glowControllerTag = "Glow Controller";
    public bool manualFade;

    public virtual void Start()
	{
		tag = "Glow Item";
		if(propertyName == string.Empty) propertyName = "_Color";
		// startColor is the color Glow fades back to; GlowSetStartColor sets both, so the change
		// shows at once with no fade.
		startColor = color;
		// The rebuild runs before boundRenderer is set below; Glow skips renderer matching while
		// boundRenderer is null.
		if(createdInRuntime) SetGlowItems();
		boundRenderer = FindUtility.ReverseFindRenderer(transform);
	}

	public virtual void GlowSetStartColor(Color newColor)
	{
		color = newColor;
		startColor = newColor;
	}

	public virtual void GlowSetGlowSize(float newSize)
	{
		size = newSize;
	}	

	public virtual void SetGlowItems()
	{
        GameObject go = GameObject.FindGameObjectWithTag(glowControllerTag);
        if (go != null)
		{
            Glow glow = go.GetComponent<Glow>();
            if(glow != null) glow.SetGlowItems();
		}
	}

    public virtual void Main(){}
}
