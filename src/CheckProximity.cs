/*
 * Each frame, sets inRange.current when any assigned transform lies strictly within range of this
 * object, then lets inRange update once with that frame's result.
 */
using System;
using UnityEngine;

[Serializable]
public class CheckProximity : MonoBehaviour
{
    public bool resetLocalPosition = true;

    public Transform[] checkObjects;

    public float range;

    public ToggleBoolean inRange;

    public virtual void Start()
    {
        if (resetLocalPosition) transform.localPosition = Vector3.zero;
    }

    public virtual void Update()
    {
        // Cleared first so the flag is true only if some target qualifies this frame.
        inRange.current = false;
        for (int i = 0; i < checkObjects.Length; i++)
        {
            //no target
            if (checkObjects[i] == null)
            {
                continue;
            }

            if (Vector3.Distance(checkObjects[i].position, transform.position) < range) inRange.current = true;
        }
        inRange.Update();
    }
}
