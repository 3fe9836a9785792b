/*
 * Enables or disables a set of scripts depending on whether a checked transform lies inside one or
 * more bounding boxes; by default that transform is the object tagged playerTag. Each Update can
 * recenter the boxes on boundsFollowTransform, tests the checked position against them and feeds
 * the result to containsTransform. Its toggledTrue and toggledFalse flags then enable or disable
 * affectedScripts, skipping this component. On the first checking frame the scripts are also
 * disabled if the position starts outside every box.
 */
using System;
using UnityEngine;

[Serializable]
public class ScriptBound : MonoBehaviour
{
    public Bounds bounds;
    public Bounds[] boundsMultiple;
    public bool followThis;
    public Transform boundsFollowTransform;
    public Transform addTransformCenter;
    public bool usePlayer = true;
    public string playerTag = "Player";
    public Transform checkTransform;
    public bool useTheseScripts;
    public MonoBehaviour[] affectedScripts;
    public ToggleBoolean containsTransform;
    public bool checkedFirstFrame;
    public bool activateAndDestroy;
    public bool debug;

    public virtual void Start()
    {
        if (usePlayer) GetPlayer();
        if (followThis) boundsFollowTransform = this.transform;
        // useTheseScripts replaces any inspector list with every MonoBehaviour on this object and
        // its children, including this component, which the loops below skip.
        if (useTheseScripts) affectedScripts = this.gameObject.GetComponentsInChildren<MonoBehaviour>();
    }


    public virtual void GetPlayer()
    {
        var go = GameObject.FindGameObjectWithTag(playerTag);
        if (go != null) checkTransform = go.transform;
    }

    public virtual void Update()
    {
        // While the tagged object is not found, the frame only retries the search, and no bounds
        // test runs.
        if (usePlayer && checkTransform == null) GetPlayer();
        else
        {
            // The checked point is shifted by sub, so the boxes are in effect measured relative to
            // addTransformCenter's position; without it they are in world space.
            var sub = new Vector3();
            if (addTransformCenter != null) sub = addTransformCenter.position;
            if (boundsFollowTransform != null)
            {
                // Recentering moves each box's center onto the follow transform and keeps its
                // size.
                if (bounds != null) bounds.center = boundsFollowTransform.position;

                for (var i = 0; i < boundsMultiple.Length; i++)
                    boundsMultiple[i].center = boundsFollowTransform.position;
            }

            // The flag is cleared first and then set if bounds or any element of boundsMultiple
            // contains the point.
            containsTransform.current = false;
            if (bounds != null)
                if (bounds.Contains(checkTransform.position - sub))
                    containsTransform.current = true;
            if (boundsMultiple != null)
                for (var i = 0; i < boundsMultiple.Length; i++)
                    if (boundsMultiple[i].Contains(checkTransform.position - sub))
                    {
                        containsTransform.current = true;
                        // One hit is enough, so the remaining boxes are not tested.
                        break;
                    }

            containsTransform.Update();
            // Scripts are enabled when containsTransform reports toggledTrue after its Update.
            // With activateAndDestroy this component then removes itself, so later frames no
            // longer check.
            if (containsTransform.toggledTrue)
            {
                for (var i = 0; i < affectedScripts.Length; i++)
                {
                    if (affectedScripts[i] == this) continue;
                    if (affectedScripts[i] != null) affectedScripts[i].enabled = true;
                }

                if (activateAndDestroy)
                    Destroy(this);
            }

            if (containsTransform.toggledFalse)
            {
                for (var i = 0; i < affectedScripts.Length; i++)
                {
                    if (affectedScripts[i] == this) continue;
                    if (affectedScripts[i] != null) affectedScripts[i].enabled = false;
                }
            }

            // The first checking frame repeats the containment test without going through
            // containsTransform. Scripts that start enabled while the point is outside are turned
            // off even if no toggle is reported.
            if (!checkedFirstFrame)
            {
                checkedFirstFrame = true;
                var inview = false;
                if (bounds != null)
                    if (bounds.Contains(checkTransform.position - sub))
                        inview = true;
                for (var i = 0; i < boundsMultiple.Length; i++)
                    if (boundsMultiple[i].Contains(checkTransform.position - sub))
                    {
                        inview = true;
                        break;
                    }

                if (!inview)
                {
                    for (var i = 0; i < affectedScripts.Length; i++)
                    {
                        if (affectedScripts[i] == this) continue;
                        if (affectedScripts[i] != null) affectedScripts[i].enabled = false;
                    }
                }
            }
        }
    }

    public virtual void OnDrawGizmosSelected()
    {
    }
}
