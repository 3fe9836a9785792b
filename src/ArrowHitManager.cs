/*
 * Finds the bone transform nearest to a hit point, skipping bones whose names contain any entry of
 * excludeString.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ArrowHitManager : MonoBehaviour
{
    public Transform bonesRoot;
    public string[] excludeString;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Scans bonesRoot and all its descendant transforms, bonesRoot included, and returns null when
    /// every one is excluded. When two bones are equally close the first one found is kept, because
    /// the comparison is strict.
    /// </summary>
    public virtual Transform GetClosestBone(Vector3 hitPoint)
    {
        var allBones = bonesRoot.GetComponentsInChildren<Transform>();
        Transform closestBone = null;
        var shortestDistance = Mathf.Infinity;
        for (var i = 0; i < allBones.Length; i++)
        {
            var contains = false;
            for (var j = 0; j < excludeString.Length; j++)
            {
                if (!allBones[i].name.Contains(excludeString[j])) continue;
                contains = true;
                break;
            }

            if (contains) continue;
            var distance = Vector3.Distance(hitPoint, allBones[i].position);
            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                closestBone = allBones[i];
            }
        }

        return closestBone;
    }

    public virtual void Main()
    {
    }
}
