/*
 * Keeps an object fixed at worldPosition. On the first LateUpdate with unparent set, it remembers
 * and detaches from its parent. After that, every LateUpdate snaps it back to that position, and
 * when destroyWParent is on it destroys itself once the remembered parent is gone.
 */
using System;

using UnityEngine;

[Serializable]
public class IsWorldPosition : MonoBehaviour
{
    public Vector3 worldPosition;

    public bool debug = true;
    public float debugSphereRadius = 0.1f;
    public Color debugColor = Color.white;

    public bool setExternally;
    public bool unparent = true;

    public bool destroyWParent = true;
    public GameObject parent;


    public virtual void Start()
    {
        // If another script set worldPosition and flagged setExternally before Start, that value
        // is kept and the flag is cleared.
        if (!setExternally)
            worldPosition = transform.position;
        else setExternally = false;
    }


    public virtual void LateUpdate()
    {
        if (unparent)
        {
            parent = transform.parent.gameObject;
            unparent = false;

            transform.parent = null;
        }

        transform.position = worldPosition;


        // Unity's equality reports a destroyed GameObject as null, which is what triggers this.
        if (destroyWParent && parent == null)
            Destroy(gameObject);
    }


    public virtual void OnDrawGizmos()
    {
        if (debug)
        {
            Gizmos.color = debugColor;
            Gizmos.DrawSphere(transform.position, debugSphereRadius);
        }
    }


    public virtual void Main()
    {
    }
}
