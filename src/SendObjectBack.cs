/*
 * Teleports an object to sendBackPosition once it has come within detectDistance of this object
 * and delayTime seconds have passed since that detection. With useProspero, Start uses the parent
 * of the scene object named Prospero as that object.
 */
using System;
using UnityEngine;

[Serializable]
public class SendObjectBack : MonoBehaviour
{
    public Transform sendBackObject;
    public bool useProspero;
    public float detectDistance;
    public Transform sendBackPosition;
    public float delayTime;
    private bool detected;
    private float detectTime;

    public virtual void Start()
    {
        if (useProspero) sendBackObject = GameObject.Find("Prospero").transform.parent;
    }

    public virtual void Update()
    {
        // Detection latches: once the distance is at or below detectDistance, distance checks stop
        // until the teleport clears the flag.
        if (!detected)
            if (!(Vector3.Distance(sendBackObject.position, transform.position) >= detectDistance))
            {
                detected = true;
                detectTime = Time.time;
            }

        if (detected)
            if (!(Time.time <= detectTime + delayTime))
            {
                sendBackObject.position = sendBackPosition.position;
                detected = false;
            }
    }

    public virtual void OnDrawGizmosSelected()
    {
        // Shows the detection radius in the editor while this object is selected.
        Gizmos.DrawSphere(transform.position, detectDistance);
    }
}
