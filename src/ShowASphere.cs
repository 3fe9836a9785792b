/*
 * While show is set, draws an editor gizmo sphere of the given radius and colour at this object's
 * position.
 */
using System;
using UnityEngine;

[Serializable]
public class ShowASphere : MonoBehaviour
{
    public float radius = 0.05f;
    public Color color = Color.white;
    public bool show;

    public virtual void OnDrawGizmos()
    {
        if (show)
        {
            Gizmos.color = color;
            Gizmos.DrawSphere(transform.position, radius);
        }
    }
}
