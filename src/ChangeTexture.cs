/*
 * Shows otherTexture on the renderer while the left mouse button is held, if changeOnClick is set,
 * and shows defaultTexture again on release.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ChangeTexture : MonoBehaviour
{
    public Texture defaultTexture;
    public Texture otherTexture;

    [Space(30f)]
    public Renderer rend;

    [Space(30f)]
    public bool changeOnClick;

    public virtual void Start()
    {
        if (rend == null) rend = GetComponent<Renderer>();
    }

    public virtual void Update()
    {
        if (changeOnClick)
        {
            // Renderer.material gives this renderer its own material instance, so other objects
            // sharing the material are unaffected.
            if (Input.GetMouseButtonDown(0)) rend.material.mainTexture = otherTexture;

            if (Input.GetMouseButtonUp(0)) rend.material.mainTexture = defaultTexture;
        }
    }

    public virtual void Main()
    {
    }

    public ChangeTexture()
    {
    }
}
