/*
 * Spawns every prefab in prefabs at this object's position plus offset, on each frame where the p
 * component found in Start has touchedGround set.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class BouncePrefab : MonoBehaviour
{
    [Header("-------Autoget Components-------")]
    public p isGrounded;

    [Header("-------Input-------")]
    public GameObject[] prefabs;
    public Vector3 offset;

    public virtual void Start()
    {
        // Expects a parent; p is searched among the parent's children, siblings included.
        isGrounded = transform.parent.GetComponentInChildren<p>();
    }

    public virtual void Update()
    {
        if (isGrounded.touchedGround)
            for (var i = 0; i < prefabs.Length; i++)
            {
                // The local gameObject hides the component's own gameObject property. The offset
                // is in world axes, and prefabs are spawned again on every frame that
                // touchedGround stays true.
                var gameObject = Object.Instantiate(prefabs[i]);
                gameObject.transform.position = transform.position + offset;
            }
    }

    public virtual void Main()
    {
    }
}
