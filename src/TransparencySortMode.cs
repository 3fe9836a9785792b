/*
 * Applies sortMode to the Camera on this object when it starts; that Camera must be present.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class TransparencySortMode : MonoBehaviour
{
    /// <summary>
    /// The type is fully qualified because this class's own name hides Unity's enum.
    /// </summary>
    public UnityEngine.TransparencySortMode sortMode;

    public virtual void Start()
    {
        ((Camera)GetComponent(typeof(Camera))).transparencySortMode = sortMode;
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }

    public TransparencySortMode()
    {
    }
}
