/*
 * Scrolls any number of named texture properties, each on its own material index of this renderer.
 * Every Update adds speed times frame time to each property's stored offset.
 */
using System;
using UnityEngine;

[Serializable]
public class ScrollTextureGroup
{
    public string propertyName;
    public int materialID;
    public Vector2 speed;
    public Vector2 currentOffset;
}

[Serializable]
public class ScrollTexture : MonoBehaviour
{
    public ScrollTextureGroup[] scrollGroups;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        for (var i = 0; i < scrollGroups.Length; i++)
        {
            scrollGroups[i].currentOffset += Time.deltaTime * scrollGroups[i].speed;
            GetComponent<Renderer>()
                .materials[scrollGroups[i].materialID].SetTextureOffset(scrollGroups[i].propertyName,
                    scrollGroups[i].currentOffset);
            // Wrapping happens after the offset is applied, so a written value can exceed 1 by one
            // frame's step: 0.98 plus 0.05 is sent as 1.03, then stored as 0.03.
            scrollGroups[i].currentOffset.x = scrollGroups[i].currentOffset.x % 1;
            scrollGroups[i].currentOffset.y = scrollGroups[i].currentOffset.y % 1;
        }
    }
}
