/*
 * Appends its PrefabBounds entry to the LoadPrefabByBounds on its direct parent during the first
 * LateUpdate, optionally using its own transform as the entry's anchor, then removes itself.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable]
public class LoadPrefabByBoundsRegister : MonoBehaviour
{
    public PrefabBounds pBounds;

    public void Start()
    {
    }

    public void LateUpdate()
    {
        var parentObj = transform.parent.GetComponent<LoadPrefabByBounds>();
        if (parentObj != null)
        {
            var newArray = new Array();
            for (var a = 0; a < parentObj.prefabBoundsList.Length; a++)
                newArray.Push(parentObj.prefabBoundsList[a]);
            if (pBounds.useThisAsTransformPos)
                pBounds.useTransformPosition = transform;
            newArray.Push(pBounds);
            // Builds a new array one entry longer, so the parent's reference is replaced rather
            // than grown.
            parentObj.prefabBoundsList = newArray.ToBuiltin(typeof(PrefabBounds)) as PrefabBounds[];
        }
        // Removed whether or not a loader was found, so each registration is attempted once.
        Destroy(this);
    }

    public void OnDrawGizmosSelected()
    {
    }

    public void Main()
    {
    }
}
