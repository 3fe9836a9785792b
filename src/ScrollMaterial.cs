/*
 * Animates the main texture offset of the material at index ID on this object's renderer, either
 * at a constant speed or by sampling two animation curves. Time is Time.time when globalTime is
 * set, or the time since startTime otherwise. Start records the original offset and start time.
 * Reset, which setting resetStartTimeNow triggers, restores them.
 */
using System;
using UnityEngine;

[Serializable]
public class ScrollMaterial : MonoBehaviour
{
    public int ID;
    public Vector2 speed;
    public bool globalTime;
    private Vector2 offset;
    public Renderer rendererComp;

    public bool modUV = true;
    public bool useCurveAnim;
    public float startTime;
    public bool relativeCurve = true;
    public AnimationCurve curveX;
    public AnimationCurve curveY;
    public float curveSpeed = 1f;
    public bool resetStartTimeNow;
    public Vector2 addOffset;
    public Vector2 startOffset;

    public virtual void Start()
    {
        rendererComp = GetComponent<Renderer>();
        startOffset = rendererComp.materials[ID].mainTextureOffset;
        startTime = Time.time;
    }

    public virtual void Update()
    {
        if (resetStartTimeNow)
        {
            resetStartTimeNow = false;
            Reset();
        }

        if (globalTime)
        {
            if (useCurveAnim)
            {
                offset.x = curveX.Evaluate(Time.time * curveSpeed);
                offset.y = curveY.Evaluate(Time.time * curveSpeed);
            }
            else
            {
                // Global constant scrolling depends only on time: speed (0.5, 0) at Time.time 3
                // gives (1.5, 0), which modUV wraps to (0.5, 0).
                offset = Time.time * speed;
            }
        }
        else
        {
            if (useCurveAnim)
            {
                offset.x = curveX.Evaluate((Time.time - startTime) * curveSpeed);
                offset.y = curveY.Evaluate((Time.time - startTime) * curveSpeed);
            }
            else
            {
                // Local constant scrolling accumulates each frame, so a new speed from
                // SetXScrollSpeed or SetYScrollSpeed continues from the current offset without a
                // jump.
                offset += speed * Time.deltaTime;
            }
        }

        // relativeCurve adds the offset currently on the material, which is the value written on
        // the previous frame.
        if (useCurveAnim && relativeCurve)
        {
            offset.x += rendererComp.materials[ID].mainTextureOffset.x;
            offset.y += rendererComp.materials[ID].mainTextureOffset.y;
        }

        if (modUV)
        {
            // C# % keeps the sign, so a negative offset stays in (-1, 0]; for example, -1.25
            // becomes -0.25.
            offset.x = offset.x % 1;
            offset.y = offset.y % 1;
        }

        rendererComp.materials[ID].SetTextureOffset("_MainTex", offset + addOffset);
    }

    public virtual void SetXScrollSpeed(float newSpeed)
    {
        speed.x = newSpeed;
    }

    public virtual void SetYScrollSpeed(float newSpeed)
    {
        speed.y = newSpeed;
    }

    public virtual void Reset()
    {
        startTime = Time.time;
        offset = Vector2.zero;
        // Writes startOffset straight to the material; the next Update overwrites it with the
        // recomputed offset.
        rendererComp.materials[ID].mainTextureOffset = startOffset;
    }
}
