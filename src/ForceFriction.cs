/*
 * Computes a ground friction force for a rigidbody in Update and applies it in FixedUpdate. The
 * force opposes velocity and is flattened onto the floor plane. It is scaled by slope and speed
 * curves built in Start, stripped of any part opposing sideMovement's push direction, and clamped
 * to mass times maxWeightForce. FixedUpdate also damps X velocity above overSpeed and lowSpeed and
 * near standstill without input. noFricUntil suspends all of FixedUpdate, while disableUntil
 * suspends only the added force.
 */
using System;
using UnityEngine;

[Serializable]
public class ForceFriction : MonoBehaviour {

    public p isGrounded;
    public ControllerInput input;

    public Rigidbody rb;
    public SideMovement sideMovement;

    public float friction=1.0f;
    public float frictionMultiplier=1.0f;

    [Space(30)]
    public AnimationCurve slopeFrictionCurve;

    public float horizontalFriction=0.5f;
    public float lowSlopeFriction=0.75f;
    public float highSlopeFriction;
    public float lowSlopeAngle=50;
    public float highSlopeAngle=55;

    [Space(30)]
    public AnimationCurve speedFrictionCurve;

    public float staticFriction=1.0f;
    public float movingFriction=0.5f;
    public float overSpeedFriction=5.0f;

    public float lowSpeed=4.0f;
    public float lowSpeedDrag=0.5f;
    public float overSpeed=8;
    public float overspeedDrag=5.0f;

    public Vector3 frictionForce;

    public float stopVelocity=0.2f;
    public float stopDrag=5.0f;
    public float noFricUntil;

    [Space(30)]
    public AudioSource loopingDragSound;
    public float reduceNoise;
    public float dragSoundMultiplier=1.0f;
    public float dragVolumeSpeed=5.0f;
    public bool useDragSoundPitch;
    public AnimationCurve dragSoundPitchCurve;

    [Space(30)]
    public float maxWeightForce=30.0f;

    [Space(30)]
    public float disableUntil;

    [Space(30)]
    public bool debug;
    public float debugArrowSize=0.2f;

    /// <summary>
    /// Scales mass and friction together. MultiplyWeightOnly scales only the mass, which also
    /// raises the maxWeightForce cap.
    /// </summary>
    public virtual void MultiplyWeight (float mulValue){
        if(rb==null && transform.parent!=null)rb=transform.parent.GetComponent<Rigidbody>();

        rb.mass*=mulValue;
        friction*=mulValue;
    }

    public virtual void MultiplyWeightOnly (float mulValue){
        if(rb==null && transform.parent!=null)rb=transform.parent.GetComponent<Rigidbody>();

        rb.mass*=mulValue;
    }

    public virtual void  Start (){
        if(transform.parent!=null){
            if(isGrounded==null)isGrounded=transform.parent.GetComponentInChildren<p>() as p;
            if(input==null)input=(ControllerInput)transform.parent.GetComponentInChildren(typeof(ControllerInput));
            if(rb==null)rb=transform.parent.GetComponent<Rigidbody>();
            if(sideMovement==null)sideMovement=(SideMovement)transform.parent.GetComponentInChildren(typeof(SideMovement));
        }else{
            if(isGrounded==null)isGrounded=GetComponentInChildren<p>() as p;
            if(input==null)input=(ControllerInput)GetComponentInChildren(typeof(ControllerInput));
            if(rb==null)rb=GetComponent<Rigidbody>();
            if(sideMovement==null)sideMovement=(SideMovement)GetComponentInChildren(typeof(SideMovement));
        }

        // Both curves are rebuilt from the scalar fields in Start, so curve edits made in the
        // inspector are replaced. Later changes to those fields take effect only if the curves are
        // rebuilt. At default values, slopes of 0° and 50° give 0.5 and 0.75.
        slopeFrictionCurve=new AnimationCurve(new Keyframe(0, horizontalFriction), new Keyframe(lowSlopeAngle, lowSlopeFriction), new Keyframe(highSlopeAngle, highSlopeFriction));
        slopeFrictionCurve=AnimationCurveUtility.SetLinear(slopeFrictionCurve);

        // At its keys this curve gives 1 at rest, 0.5 at 4 and 5 at 8.
        speedFrictionCurve=new AnimationCurve(new Keyframe(0, staticFriction), new Keyframe(lowSpeed, movingFriction), new Keyframe(overSpeed, overSpeedFriction));
        speedFrictionCurve=AnimationCurveUtility.SetLinear(speedFrictionCurve);
    }

    public virtual void  Update (){
        if(isGrounded.isGrounded){
            // friction is used here and again in the scaling below, so the force grows with its
            // square.
            frictionForce=-rb.velocity*friction;

            Matrix4x4 slopeMatrix=new Matrix4x4();
            // In this matrix local Y follows the floor normal. Zeroing y in that space removes the
            // part of the force along the normal, leaving only its slope-plane part.
            slopeMatrix.SetTRS(transform.position, Quaternion.LookRotation(Vector3.forward, isGrounded.floorNormal), Vector3.one);

            Vector3 slopeProjection=slopeMatrix.inverse.MultiplyVector(frictionForce);
            slopeProjection.y=0;

            frictionForce=slopeMatrix.MultiplyVector(slopeProjection);
            // Example on flat ground at 4 m/s with friction and multiplier at 1 and default
            // curves: a force of 4 times 0.5 for slope and 0.5 for speed gives 1 against the
            // motion.
            frictionForce*=friction*frictionMultiplier*slopeFrictionCurve.Evaluate(Mathf.Abs(isGrounded.slopeAngle))*speedFrictionCurve.Evaluate(rb.velocity.magnitude);

            if(sideMovement!=null && sideMovement.forceVector.magnitude>0.1f){
                // In this frame Z points along the push. Clamping Z to at least zero removes the
                // friction part that would resist the driven direction.
                Matrix4x4 forwardMatrix=Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(sideMovement.forceVector, new Vector3(0, 0, -1)), Vector3.one);
                frictionForce=forwardMatrix.inverse.MultiplyPoint3x4(frictionForce);
                frictionForce.z=Mathf.Max(frictionForce.z, 0);
                frictionForce=forwardMatrix.MultiplyPoint3x4(frictionForce);
            }
            // The force is capped at mass times maxWeightForce, so a mass of 2 with the default 30
            // caps it at 60.
            if(frictionForce.magnitude>rb.mass*maxWeightForce)frictionForce=frictionForce.normalized*rb.mass*maxWeightForce;

            //DRAW DEBUG
            if(debug){
                Color frictionColor=Color.gray;
                // The arrow is red while the force is applied and gray while disableUntil holds it
                // off.
                if(Time.time>disableUntil)frictionColor=Color.red;

                DebugUtility.DrawArrow(transform.position, frictionForce*debugArrowSize, frictionColor);
            }
        }else{
            frictionForce=Vector3.zero;
        }

        if(loopingDragSound!=null){
            float dragSoundVolume=0.0f;
            if(isGrounded.isGrounded)dragSoundVolume=rb.velocity.magnitude*dragSoundMultiplier;

            // Volume eases toward speed times dragSoundMultiplier, and reduceNoise is taken off
            // the current volume each frame.
            loopingDragSound.volume=Mathf.Lerp(loopingDragSound.volume-reduceNoise, dragSoundVolume, Time.deltaTime*dragVolumeSpeed);

            if(useDragSoundPitch){
                float newPitch=dragSoundPitchCurve.Evaluate(rb.velocity.magnitude);
                loopingDragSound.pitch=Mathf.Lerp(loopingDragSound.pitch, newPitch, Time.deltaTime*dragVolumeSpeed);
            }
        }
    }

    public virtual void  FixedUpdate (){
        if(Time.time > noFricUntil){
            if(Time.time > disableUntil){
                if(isGrounded.isGrounded)rb.AddForce(frictionForce);
            }

            // Above overSpeed both damping blocks run in the same step. With a fixed step of 0.02,
            // X at 10 goes to 9 through overspeedDrag 5, then to 8.91 through lowSpeedDrag 0.5.
            if(Mathf.Abs(rb.velocity.x)>overSpeed){
                float xVel=Mathf.Lerp(rb.velocity.x, 0, overspeedDrag*Time.deltaTime);

                Vector3 colVel=rb.velocity;
                colVel.x=xVel;

                rb.velocity=colVel;
            }

            if(Mathf.Abs(rb.velocity.x)>lowSpeed){
                float xVel=Mathf.Lerp(rb.velocity.x, 0, lowSpeedDrag*Time.deltaTime);

                Vector3 colVel=rb.velocity;
                colVel.x=xVel;

                rb.velocity=colVel;
            }

            // Stop damping applies only with no horizontal input, while grounded and already below
            // stopVelocity.
            if(input!=null && Mathf.Abs(input.inputAxis.current.x) < 0.1f && isGrounded.isGrounded){
                if(Mathf.Abs(rb.velocity.x)<stopVelocity){
                     float xVel=Mathf.Lerp(rb.velocity.x, 0, stopDrag*Time.deltaTime);

                    Vector3 colVel=rb.velocity;
                    colVel.x=xVel;

                    rb.velocity=colVel;
                }
            }
        }
    }

}
