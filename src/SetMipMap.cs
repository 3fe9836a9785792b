/*
 * Gives this renderer its own copy of its main texture in Start, then sets that copy's mipMapBias
 * from the inspector value every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class SetMipMap : MonoBehaviour
{
    public float mipMapBias;

    public virtual void Start()
    {
        // Because of the copy, the bias change stays off the shared texture asset.
        GetComponent<Renderer>().material.mainTexture = (Texture) Instantiate(GetComponent<Renderer>().material.mainTexture);
    }

    public virtual void Update()
    {
        GetComponent<Renderer>().material.mainTexture.mipMapBias = mipMapBias;
    }
}
