/*
 * Holds a WingedFlightAI reference, but its Unity callbacks are empty, so it does nothing per
 * frame.
 */
using System;

using UnityEngine;

[Serializable]
public class FlyingPatrolAI : MonoBehaviour
{
    public WingedFlightAI wingedFlightAI;


    public virtual void Start()
    {
    }


    public virtual void Update()
    {
    }


    public virtual void Main()
    {
    }
}
