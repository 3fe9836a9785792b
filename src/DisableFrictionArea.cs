/*
 * Turns off friction effects near this object. Inside radius, each StopFrictionDrag gets BreakDrag
 * called every frame. Each ForceFriction has its disableUntil moved 0.1 s ahead, which stops its
 * friction force for as long as it stays in range. Both lists come from a scene-wide search on
 * each getTimer tick.
 */
using System;
using UnityEngine;

[Serializable]
public class DisableFrictionArea : MonoBehaviour {
    public float radius;
    public StopFrictionDrag[] stopF;
    public ForceFriction[] forceF;
    public Timer getTimer;

    public virtual void  Start (){
        if(getTimer.every==0)getTimer.every=4;
    }

    public virtual void  Update (){
        getTimer.Update();
        if(getTimer.current)GetForceItems();

        // stopF and forceF must be non-null before these loops run, either set in the inspector or
        // filled by an earlier GetForceItems.
        for(int i=0;i<stopF.Length;++i){
            if(stopF[i]==null)continue;

            float mag=Vector3.Distance(transform.position, stopF[i].transform.position);
            if(mag<radius)stopF[i].BreakDrag();
        }

        for(int i=0;i<forceF.Length;++i){
            if(forceF[i]==null)continue;

            float mag=Vector3.Distance(transform.position, forceF[i].transform.position);
            // ForceFriction.FixedUpdate applies its friction force only when Time.time is past
            // disableUntil, so this suppresses it until shortly after the object leaves the
            // radius.
            if(mag< radius)forceF[i].disableUntil=Time.time+0.1f;
        }
    }

    public virtual void  GetForceItems (){
        // FindObjectsOfType scans the whole scene, so it runs only on timer ticks and not every
        // frame.
        stopF=(StopFrictionDrag[])FindObjectsOfType(typeof(StopFrictionDrag));
        forceF=(ForceFriction[])FindObjectsOfType(typeof(ForceFriction));
    }

    public virtual void  OnDrawGizmosSelected (){

    }

}
