/*
 * Destroys this object, or its parent, destroyTriggerTime seconds after its timer starts, first
 * spawning an optional scaled prefab and destroying the listed extra objects. The timer starts in
 * the first Update because activate defaults to true, and Reset restarts it. Start can fill
 * destroyOther with this object and its children, and with disableParticleEmit it stores and
 * zeroes the particle emission rate.
 */
using System;
using UnityEngine;

[Serializable]
public class TimedDestroy : MonoBehaviour
{
    public bool activate = true;
    public float startTime;
    public float destroyTriggerTime;
    public bool currentlyActive = true;
    public GameObject createPrefab;
    public Vector3 multiplySize = Vector3.one;
    public bool destroyParent;
    public bool destroyChildren;
    public GameObject[] destroyOther;
    [Space(40)] public bool disableParticleEmit = true;
    public float defaultParticleRate;
    public ParticleSystem ps;

    public virtual void Start()
    {
        if (destroyChildren)
        {
            var comps = GetComponentsInChildren<Transform>();
            // This replaces any inspector entries and includes this object itself, since
            // GetComponentsInChildren returns the root's own Transform.
            destroyOther = new GameObject[comps.Length];
            for (var i = 0; i < comps.Length; i++) destroyOther[i] = comps[i].gameObject;
        }

        if (disableParticleEmit)
        {
            if (ps == null) ps = GetComponentInChildren<ParticleSystem>();
            if (ps != null)
            {
                // The original maximum rate is kept in defaultParticleRate; the emission and rate
                // values are copied, edited and assigned back.
                defaultParticleRate = ps.emission.rate.constantMax;
                var emission = ps.emission;
                var rate = emission.rate;
                rate.constantMax = 0;
                emission.rate = rate;
            }
        }
    }

    public virtual void Update()
    {
        if (activate)
        {
            activate = false;
            Reset();
        }

        // The check is strict: started at 10 with 2 seconds, the first Update after time 12
        // triggers.
        if (currentlyActive)
            if (!(Time.time <= startTime + destroyTriggerTime))
            {
                var i = 0;
                if (createPrefab != null)
                {
                    // The spawned instance keeps its prefab scale, multiplied per axis by
                    // multiplySize, and is not parented.
                    var inst = Instantiate(createPrefab);
                    inst.transform.position = transform.position;
                    var scale = inst.transform.localScale;
                    scale.x *= multiplySize.x;
                    scale.y *= multiplySize.y;
                    scale.z *= multiplySize.z;
                    inst.transform.localScale = scale;
                }

                if (destroyOther != null)
                    for (i = 0; i < destroyOther.Length; i++)
                        Destroy(destroyOther[i]);
                // Destroying the parent also removes this object, as its child.
                if (destroyParent)
                    Destroy(transform.parent.gameObject);
                else
                    Destroy(this.gameObject);
            }
    }

    /// <summary>
    /// Setting activate calls this too, so the countdown restarts from that frame.
    /// </summary>
    public virtual void Reset()
    {
        startTime = Time.time;
        currentlyActive = true;
    }
}
