/*
 * Stores a label string and a GUIStyle for this object as inspector fields.
 */
using System;
using UnityEngine;

[Serializable]
public class ShowLabel : MonoBehaviour
{
    public string label;
    public GUIStyle guiStyle;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnDrawGizmos()
    {
    }
}
