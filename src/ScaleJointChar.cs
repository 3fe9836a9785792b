/*
 * Blends the local scale and the connected anchors of the child ConfigurableJoint and HingeJoint
 * components between a stored small pose and a stored big pose, with scaleRange as the lerp
 * factor. Update applies the blend only when scaleRange changes. After scaleUpEffect turns on,
 * Update drives scaleRange from scaleEffectCurve. The saveOnBig and saveOnSmall flags act as
 * one-shot buttons that copy the current scale and anchors into the matching pose. The pose arrays
 * are indexed in step with confJoints and hJoints.
 */
using UnityEngine;

[System.Serializable]
public class ScaleJointChar : MonoBehaviour
{

public float scaleRange;
public float prevScaleRange;

[Space(40)]
 public Vector3 scaleBig ;
public Vector3 scaleSmall ;
[Space(40)]
public Vector3[] confJoints_ConnectedAnchor_Big ;
public Vector3[] confJoints_ConnectedAnchor_Small ;
[Space(40)]
public Vector3[] hJoints_ConnectedAnchor_Big ;
public Vector3[] hJoints_ConnectedAnchor_Small ;
[Space(40)]
public bool autoGetAllConfJoints = true;
public ConfigurableJoint[] confJoints ;
public HingeJoint[] hJoints ;
[Space(40)]
public bool saveOnBig ;
public bool saveOnSmall ;
[Space(40)]
public ToggleBoolean scaleUpEffect ;
public AnimationCurve scaleEffectCurve ;
public float scaleEffectCurve_Mul =1f;



    /// <summary>
    /// Moves this transform to pivotPos while every descendant stays where it was. It records all
    /// world positions first and restores them afterwards. GetComponentsInChildren includes this
    /// transform, so the restore step skips it.
    /// </summary>
    public virtual void  SetScalePivot ( Vector3 pivotPos  ){
			var tempTransform = GetComponentsInChildren<Transform>();
			var tempTranslation = new Vector3[tempTransform.Length];
			for (int i= 0; i < tempTranslation.Length; i++)
				tempTranslation[i] = tempTransform[i].position;
			
			transform.position = pivotPos;
			
			for (int i = 0; i < tempTransform.Length; i++)
				if (tempTransform[i] != transform)
					tempTransform[i].position = tempTranslation[i];
	}

    public virtual void  Start (){
        
        if (autoGetAllConfJoints){
            confJoints = GetComponentsInChildren<ConfigurableJoint>();
            hJoints = GetComponentsInChildren<HingeJoint>();
        }
        
        // A lerp factor of 0 yields scaleSmall, so an effect that is already active starts from
        // the small pose.
        if (scaleUpEffect.current)
            transform.localScale = Vector3.Lerp(scaleSmall, scaleBig, 0);
	}

    /// <summary>
    /// Snaps to the small scale and sets the effect flag, so Update starts driving scaleRange from
    /// the curve.
    /// </summary>
    public virtual void  ApplySpawnEffect (){
        transform.localScale = Vector3.Lerp(scaleSmall, scaleBig, 0);
        scaleUpEffect.current = true;
    }

    public virtual void  Update (){
        scaleUpEffect.Update();
        // On the frame the effect turns on, the scale restarts from the small pose.
        if (scaleUpEffect.toggledTrue)
            transform.localScale = Vector3.Lerp(scaleSmall, scaleBig, 0);
        
        // While the effect is on, scaleRange follows the curve, read at the time since the effect
        // turned on and scaled by scaleEffectCurve_Mul. This stops at the time of the curve's last
        // key, and scaleRange then keeps its last value. The curve must hold at least one key for
        // this lookup.
        if (scaleUpEffect.current)
            if (!(Time.time >= scaleUpEffect.toggledTrueTime + scaleEffectCurve.keys[scaleEffectCurve.keys.Length-1].time))
                scaleRange = scaleEffectCurve.Evaluate(Time.time - scaleUpEffect.toggledTrueTime) * scaleEffectCurve_Mul;
        
        // Scale and anchors are rewritten only when scaleRange changes. The Small and Big anchor
        // arrays must be at least as long as the joint arrays. Example: a scaleRange of 0.5 puts
        // the scale halfway between scaleSmall and scaleBig.
        if (scaleRange != prevScaleRange){
            prevScaleRange = scaleRange;
            transform.localScale = Vector3.Lerp(scaleSmall, scaleBig, scaleRange);
			for (int i = 0; i < confJoints.Length; i++){
                confJoints[i].connectedAnchor = Vector3.Lerp(confJoints_ConnectedAnchor_Small[i], confJoints_ConnectedAnchor_Big[i], scaleRange);
            }
            
            for (int i = 0; i < hJoints.Length; i++){
                hJoints[i].connectedAnchor = Vector3.Lerp(hJoints_ConnectedAnchor_Small[i], hJoints_ConnectedAnchor_Big[i], scaleRange);
            }
        }
        
        // Capturing the big pose rebuilds the Big arrays at the current joint counts.
        if (saveOnBig){
            saveOnBig = false;
            scaleBig = transform.localScale;
            confJoints_ConnectedAnchor_Big = new Vector3[confJoints.Length];
            for (int i = 0; i < confJoints.Length; i++)
                confJoints_ConnectedAnchor_Big[i] = confJoints[i].connectedAnchor;
            
            hJoints_ConnectedAnchor_Big = new Vector3[hJoints.Length];
            for (int i = 0; i < hJoints.Length; i++)
                hJoints_ConnectedAnchor_Big[i] = hJoints[i].connectedAnchor;
                
        }
        if (saveOnSmall){
            saveOnSmall = false;
            scaleSmall = transform.localScale;
            
            confJoints_ConnectedAnchor_Small = new Vector3[confJoints.Length];
            for (int i = 0; i < confJoints.Length; i++){
                // Turning off autoConfigureConnectedAnchor stops the physics engine from
                // recomputing the anchors, so the captured anchors and the lerped ones written
                // later stay in effect.
                confJoints[i].autoConfigureConnectedAnchor = false;
                confJoints_ConnectedAnchor_Small[i] = confJoints[i].connectedAnchor;
            }
            
            hJoints_ConnectedAnchor_Small = new Vector3[hJoints.Length];
            for (int i = 0; i < hJoints.Length; i++){
                hJoints[i].autoConfigureConnectedAnchor = false;
                hJoints_ConnectedAnchor_Small[i] = hJoints[i].connectedAnchor;
            }
        }
    }
}
