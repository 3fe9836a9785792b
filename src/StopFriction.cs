/*
 * Holds a resting character in place by raising its collider's static friction. In LateUpdate,
 * while grounded, slower than minSpeed, with no horizontal input and button B released, friction
 * ramps up over applyTime. It is scaled by a slope curve that runs from 1 at
 * reduceFrictionAngleStart to 0 at reduceFrictionAngleEnd. Otherwise defaultMaterial is restored
 * and the ramp resets.
 */
using System;
using UnityEngine;

[Serializable]
public class StopFriction : MonoBehaviour {
    PhysicMaterial physicMaterial;
    public PhysicMaterial defaultMaterial;

    p isGroundedScript;
    bool isGrounded;
    float slopeAngle;

    public float minSpeed;
    public float stopFriction;

    public float applyTime=1.0f;
    float stopTime;

    public ControllerInput controllerInputScript;
    public bool useSideMovementController=true;

    float currentFriction;

    AnimationCurve slopeAngleCurve;
    public float reduceFrictionAngleStart;
    public float reduceFrictionAngleEnd;

    public virtual void  Start (){
        isGroundedScript=GetComponent<p>() as p;

        // With useSideMovementController set, a SideMovement must sit on this object. Otherwise
        // controllerInputScript must be assigned.
        if(useSideMovementController)controllerInputScript=(GetComponent(typeof(SideMovement)) as SideMovement).input;

        slopeAngleCurve=new AnimationCurve();
        slopeAngleCurve.AddKey(0, 1);
        slopeAngleCurve.AddKey(reduceFrictionAngleStart, 1);
        slopeAngleCurve.AddKey(reduceFrictionAngleEnd, 0);
    }

    public virtual void  LateUpdate (){
        isGrounded=isGroundedScript.IsGrounded();
        slopeAngle=isGroundedScript.slopeAngle;

        if(isGrounded && GetComponent<Rigidbody>().velocity.magnitude<minSpeed && Mathf.Abs(controllerInputScript.inputAxis.current.x) < 0.1f && !controllerInputScript.inputButtonB.pressed) {
                stopTime+=Time.deltaTime;

                // For example, with stopFriction 1 and applyTime 1 on flat ground, 0.5 s gives
                // 0.5. Min stops the ramp at stopFriction, and Max keeps a zero applyTime from
                // dividing by zero.
                currentFriction=Mathf.Min(stopFriction, stopTime/Mathf.Max(applyTime, 0.01f)*stopFriction*slopeAngleCurve.Evaluate(Mathf.Abs(slopeAngle)));

                GetComponent<Collider>().material.staticFriction=currentFriction;
                GetComponent<Collider>().material.dynamicFriction=1.0f;
        }
        else{
                // Reassigning defaultMaterial discards the friction values set above.
                GetComponent<Collider>().material=defaultMaterial;
                stopTime=0;
        }
    }

    public virtual void  OnDisable (){
        // Restores the default material so the raised friction does not stay while the component
        // is off.
        GetComponent<Collider>().material=defaultMaterial;
    }

}
