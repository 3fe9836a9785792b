/*
 * Gives nearby StopFrictionDrag components a temporary angular drag value. On each getTimer tick,
 * GetRbs collects StopFrictionDrag components from objects tagged searchTag. Every frame, each
 * target whose offset from this object lies inside dragBounds gets angleDrag set to drag and
 * setAngleDragUntil moved 0.1 s ahead.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class AngleDragBounds : MonoBehaviour {

    public Bounds dragBounds;
    public float drag;

    public Timer getTimer;
    public string searchTag;

    public StopFrictionDrag[] fricTargets;

    public virtual void  Start (){
        // A zero interval counts as unset and falls back to 4.
        if(getTimer.every==0)getTimer.every=4;
    }

    public virtual void  Update (){
        getTimer.Update();
        if(getTimer.current)GetRbs();

        if(fricTargets!=null){
            for(int i=0;i<fricTargets.Length;++i){
                if(fricTargets[i]==null)continue;

                // dragBounds is tested against the offset from this object's position, so the box
                // moves with the object but ignores its rotation and scale.
                if(dragBounds.Contains(fricTargets[i].transform.position-transform.position)){
                    // This deadline is renewed every frame while the target stays inside, so it
                    // runs out about 0.1 s after the target leaves.
                    fricTargets[i].setAngleDragUntil=Time.time+0.1f;
                    fricTargets[i].angleDrag=drag;
                }
            }
        }
    }

    public virtual void  OnDrawGizmosSelected (){

    }

    public virtual void  GetRbs (){

        GameObject[] targets=GameObject.FindGameObjectsWithTag(searchTag);
        if(targets!=null){
            ArrayList tempList=new ArrayList();
            for(int i=0;i<targets.Length;++i){

                StopFrictionDrag sf=targets[i].GetComponentInChildren(typeof(StopFrictionDrag)) as StopFrictionDrag;
                if(sf!=null)tempList.Add(sf);
            }

            // If no tagged object has a StopFrictionDrag, fricTargets keeps its previous contents
            // instead of being emptied.
            if(tempList.Count>0){
                fricTargets=(StopFrictionDrag[])tempList.ToArray(typeof(StopFrictionDrag));
            }
        }
    }

}
