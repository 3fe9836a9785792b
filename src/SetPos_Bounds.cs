/*
 * Moves a slave object to a chosen position whenever the master object lies within bounds,
 * measured relative to this object's position. Missing master, slave and target objects are looked
 * up by tag or name whenever getTimer reports current. The slave goes to this object's position
 * plus tgtPosOffset, or to the target object's position plus tgtPosOffset when there is a target.
 */
using System;
using UnityEngine;

[Serializable]
public class SetPos_Bounds : MonoBehaviour
{
    public GameObject masterObj;
    public GameObject slaveObj;
    public string masterSearchTag = "Player";
    public string slaveSearchTag;
    public bool useTgtPos;
    public GameObject targetPosObj;
    public string tgtPosSearchTag;
    public bool tgtPos_OnlyGrounded;
    public p tgtPosIsGrounded;
    public Vector3 tgtPosOffset;
    public bool slaveSearchByName = true;
    public Timer getTimer;
    public Bounds bounds;
    public Color debugColor = Color.white;

    public virtual void GetMasterObj()
    {
        masterObj = GameObject.FindGameObjectWithTag(masterSearchTag);
    }

    public virtual void GetSlaveObj()
    {
        // slaveSearchTag is used as an object name when slaveSearchByName is set, and as a tag
        // otherwise.
        if (slaveSearchByName)
            slaveObj = GameObject.Find(slaveSearchTag);
        else
            slaveObj = GameObject.FindGameObjectWithTag(slaveSearchTag);
    }

    public virtual void GetTgtPos()
    {
        targetPosObj = GameObject.FindGameObjectWithTag(tgtPosSearchTag);
        // tgtPosIsGrounded is taken from the target or its children and is read only when
        // tgtPos_OnlyGrounded is set.
        if (targetPosObj != null) tgtPosIsGrounded = targetPosObj.GetComponentInChildren<p>();
    }

    public virtual void Start()
    {
        // An every of 0 is replaced with 5 before the timer first updates.
        if (getTimer.every == 0) getTimer.every = 5f;
    }

    public virtual void Update()
    {
        getTimer.Update();
        if (getTimer.current)
        {
            if (masterObj == null) GetMasterObj();
            if (slaveObj == null) GetSlaveObj();
            // Only useTgtPos triggers the target lookup, but a targetPosObj assigned in the
            // inspector is used either way.
            if (useTgtPos)
                if (targetPosObj == null) GetTgtPos();
        }

        if (slaveObj != null)
            if (masterObj != null)
                if (bounds.Contains(masterObj.transform.position - this.transform.position))
                {
                    if (targetPosObj == null)
                    {
                        slaveObj.transform.position = this.transform.position + tgtPosOffset;
                    }
                    else
                    {
                        // isGrounded stays false when the component is missing, so with
                        // tgtPos_OnlyGrounded set the slave is then not moved.
                        var isGrounded = new bool();
                        if (tgtPos_OnlyGrounded)
                            if (tgtPosIsGrounded != null)
                                isGrounded = tgtPosIsGrounded.isGrounded;
                        if (!(tgtPos_OnlyGrounded))
                            slaveObj.transform.position = targetPosObj.transform.position + tgtPosOffset;
                        else if ((tgtPos_OnlyGrounded && isGrounded != false))
                            slaveObj.transform.position = targetPosObj.transform.position + tgtPosOffset;
                    }
                }
    }

    public virtual void OnDrawGizmosSelected()
    {
    }
}
