/*
 * Blends airborne idle, fall and optional forward clips on one animation layer from the
 * rigidbody's velocity. When isGrounded.isGrounded is true and a grounded clip is set, it fades to
 * the grounded idle clip instead. Start finds missing components under the parent and sets up the
 * clip states. Update turns velocity into target weights through the curves, smooths them with
 * FloatLerp, then writes the weights. The fall clip takes whatever weight is left over.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
[Serializable]
public class AirIdleAnimation:MonoBehaviour {
 [Header("--------------Input------------")]
 public float speed;
 public int layer;
 [Space(30)]
 public AnimationClip groundedIdleAnimation;
 public AnimationClip idleAnimation;
 public AnimationClip fallAnimation;
 public AnimationClip forwardAnimation;
 public AnimationCurve blendCurve;
 public AnimationCurve fwdBlendCurve;
 [Header("------------Values----------------")]
 public FloatLerp idleAnimationWeight;
 public FloatLerp fwdAnimationWeight;
 public float blendSpeed;
 public float blendFast;
 public int side;
 [Header("---------Autoget Components----------")]
 public Animation animationComp;
 public Rigidbody rb;
 public p isGrounded;
 public WingedFlight wingedFlight;
 public AirIdleAnimation() {
  blendSpeed =8f;
  blendFast=20f;
 }
 public virtual void Start() {
  // Components are searched among the parent's children, so this object must have a parent. Only
  // fields left empty in the inspector are filled.
  if(animationComp==null)animationComp=transform.parent.GetComponentInChildren<Animation>();
  if(rb==null)rb=transform.parent.GetComponentInChildren<Rigidbody>();
  if(isGrounded==null)isGrounded=transform.parent.GetComponentInChildren<p>();
  if(wingedFlight==null)wingedFlight=transform.parent.GetComponentInChildren<WingedFlight>();
  // idleAnimation and fallAnimation are required; each clip must exist in animationComp under its
  // name.
  animationComp[idleAnimation.name].layer=layer;
  animationComp[fallAnimation.name].layer=layer;
  animationComp[idleAnimation.name].enabled=true;
  animationComp[fallAnimation.name].enabled=true;
  animationComp[idleAnimation.name].speed=speed;
  animationComp[fallAnimation.name].speed=speed;
  if(forwardAnimation!=null){
   animationComp[forwardAnimation.name].layer=layer;
   animationComp[forwardAnimation.name].enabled=true;
   animationComp[forwardAnimation.name].speed=speed;
  }
  if(groundedIdleAnimation!=null){
   animationComp[groundedIdleAnimation.name].layer=layer;
   animationComp[groundedIdleAnimation.name].enabled=true;
   animationComp[groundedIdleAnimation.name].speed=speed;
  }
  // Mathf.Sign returns 1 for a zero scale. When wingedFlight is present, this starting side is
  // overwritten every Update.
  side=(int)Mathf.Sign(transform.parent.localScale.x);
 }
 public virtual void Update() {
  if(wingedFlight!=null)side=wingedFlight.side;
  if(forwardAnimation!=null){
   // The curve gets the speed along the facing. For example, side 1 with velocity.x of -3
   // evaluates the curve at 3.
   fwdAnimationWeight.target=fwdBlendCurve.Evaluate(-rb.velocity.x*side);
   fwdAnimationWeight.target=Mathf.Clamp01(fwdAnimationWeight.target);
  }
  // The states are re-enabled every frame, so they stay enabled even if other code disables them.
  animationComp[idleAnimation.name].enabled=true;
  animationComp[fallAnimation.name].enabled=true;
  if(forwardAnimation!=null)animationComp[forwardAnimation.name].enabled=true;
  idleAnimationWeight.target=blendCurve.Evaluate(rb.velocity.y);
  // Forward motion takes weight from idle. An idle target of 0.8 with a forward target of 0.5
  // becomes 0.3.
  if(forwardAnimation!=null)idleAnimationWeight.target=idleAnimationWeight.target-fwdAnimationWeight.target;
  idleAnimationWeight.target=Mathf.Clamp01(idleAnimationWeight.target);
  fwdAnimationWeight.Lerp();
  idleAnimationWeight.Lerp();
  // The grounded blend uses blendFast directly on the state weights. The FloatLerp values still
  // advance above, so the air blend resumes from them after leaving the ground.
  if(isGrounded!=null&&isGrounded.isGrounded&&groundedIdleAnimation!=null){
   animationComp[idleAnimation.name].weight=Mathf.Lerp(animationComp[idleAnimation.name].weight,0,blendFast*Time.deltaTime);
   animationComp[fallAnimation.name].weight=Mathf.Lerp(animationComp[fallAnimation.name].weight,0,blendFast*Time.deltaTime);
   animationComp[groundedIdleAnimation.name].weight=Mathf.Lerp(animationComp[groundedIdleAnimation.name].weight,1f,blendFast*Time.deltaTime);
   if(forwardAnimation!=null)animationComp[forwardAnimation.name].weight=Mathf.Lerp(animationComp[forwardAnimation.name].weight,0,blendFast*Time.deltaTime);
  }
  else {
   if(groundedIdleAnimation!=null)animationComp[groundedIdleAnimation.name].weight=Mathf.Lerp(animationComp[groundedIdleAnimation.name].weight,0,blendSpeed*Time.deltaTime);
   animationComp[idleAnimation.name].weight=idleAnimationWeight.current;
   // Fall gets the remainder of idle, minus forward. Idle 0.3 and forward 0.5 leave fall at 0.2,
   // and forward 0.9 would clamp fall to 0.
   animationComp[fallAnimation.name].weight=1-animationComp[idleAnimation.name].weight;
   if(forwardAnimation!=null){
    animationComp[forwardAnimation.name].weight=fwdAnimationWeight.current;
    animationComp[fallAnimation.name].weight=animationComp[fallAnimation.name].weight-animationComp[forwardAnimation.name].weight;
    animationComp[fallAnimation.name].weight=Mathf.Clamp01(animationComp[fallAnimation.name].weight);
   }
  }
 }
}
