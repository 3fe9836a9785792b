/*
 * Runs an enemy's underground-then-rise sequence through three ToggleBooleans. While underground,
 * it holds the still animation frozen at time 0, disables RatEnemy, freezes the rigidbody, and
 * arms triggerZombie when the player enters triggerZombieBounds. After a random delay,
 * comeFromGround starts the rise animation and gives deleteMask a TimedDestroy. When that
 * animation stops, gravity, collider and AI are restored.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
[Serializable]
public class Zombie:MonoBehaviour {
 public Animation animationComponent;
 public PlayStillAnimation playAnimation;
 public RatEnemy ratEnemyAI;
 public SideMovementAnimation sideMovementAnimation;
 public SpineBalance spineBalance;
 public Collider characterCollider;
 public Rigidbody characterRB;
 public Transform player;
 public string playerTag;
 public ToggleBoolean underGround;
 public ToggleBoolean comeFromGround;
 public bool debug;
 public Bounds triggerZombieBounds;
 public ToggleBoolean triggerZombie;
 public float triggerZombieDelay;
 public Vector2 triggerZombieDelayRange;
 public bool centerBounds;
 public Vector3 centerOffset;
 public GameObject deleteMask;
 public float deleteMask_Delay;
 public Zombie() {
  playerTag="Player";
  deleteMask_Delay =4f;
 }
 public virtual void GetPlayer() {
  var p=GameObject.FindGameObjectWithTag(playerTag);
  if(p!=null)player=p.transform;
 }
 public virtual void Start() {
  // All of these come from the parent, so this object must sit under the character.
  animationComponent=transform.parent.GetComponent<Animation>();
  ratEnemyAI=transform.parent.GetComponentInChildren<RatEnemy>();
  playAnimation=GetComponent<PlayStillAnimation>();
  sideMovementAnimation=transform.parent.GetComponentInChildren<SideMovementAnimation>();
  spineBalance=transform.parent.GetComponentInChildren<SpineBalance>();
  characterCollider=transform.parent.GetComponent<Collider>();
  characterRB=transform.parent.GetComponent<Rigidbody>();
  GetPlayer();
  spineBalance.enabled=false;
  // Each instance rolls its own delay inside triggerZombieDelayRange.
  triggerZombieDelay=UnityEngine.Random.Range(triggerZombieDelayRange.x,triggerZombieDelayRange.y);
  if(centerBounds)triggerZombieBounds.center=transform.position+centerOffset;
 }
 public virtual void Update() {
  if(player==null)GetPlayer();
  underGround.Update();
  comeFromGround.Update();
  // This one-time setup runs on the frame underground turns true. It also pins the still weight
  // control at 1, cancels side animations and disables the collider.
  if(underGround.toggledTrue){
   animationComponent[playAnimation.stillAnimation.name].enabled=true;
   animationComponent[playAnimation.stillAnimation.name].weight=1f;
   animationComponent[playAnimation.stillAnimation.name].speed=0;
   animationComponent[playAnimation.stillAnimation.name].time=0;
   animationComponent[playAnimation.stillAnimation.name].layer=playAnimation.layer;
   playAnimation.stillAnimationWeightControl.target=1f;
   playAnimation.stillAnimationWeightControl.current=1f;
   sideMovementAnimation.cancelAnimations=true;
   characterCollider.enabled=false;
   spineBalance.enabled=true;
  }
  if(underGround.current){
   animationComponent[playAnimation.stillAnimation.name].enabled=true;
   animationComponent[playAnimation.stillAnimation.name].weight=1f;
   animationComponent[playAnimation.stillAnimation.name].speed=0;
   animationComponent[playAnimation.stillAnimation.name].time=0;
   animationComponent[playAnimation.stillAnimation.name].layer=playAnimation.layer;
   ratEnemyAI.enabled=false;
   characterRB.useGravity=false;
   characterRB.isKinematic=true;
   characterRB.velocity=Vector3.zero;
   // The trigger can only arm while underground and once a player has been found.
   if(player!=null&&triggerZombieBounds.Contains(player.position))triggerZombie.current=true;
  }
  // The rise starts only after the delay has passed since the trigger turned true; the trigger is
  // updated here, after the bounds check sets it, so its toggle time is this frame's.
  triggerZombie.Update();
  // For example, a trigger that turned true at 10 s with a 2 s delay rises on the first frame
  // where Time.time is above 12. Clearing triggerZombie prevents a second start.
  if( !comeFromGround.current&&triggerZombie.current&&!(Time.time <=triggerZombie.toggledTrueTime+triggerZombieDelay)){
   comeFromGround.current=true;
   triggerZombie.current=false;
  }
  // toggledTrue is refreshed by comeFromGround.Update at the top of the frame, so this setup runs
  // one frame after the rise is requested.
  if(comeFromGround.toggledTrue){
   playAnimation.animationPlay.current=true;
   sideMovementAnimation.cancelAnimations=false;
   underGround.current=false;
   triggerZombie.current=false;
   if(deleteMask!=null){
    TimedDestroy timer;
    timer=deleteMask.AddComponent<TimedDestroy>();
    timer.destroyTriggerTime=deleteMask_Delay;
   }
  }
  // The rise ends when the rise animation's play flag toggles false.
  if(comeFromGround.current&&playAnimation.animationPlay.toggledFalse){
   comeFromGround.current=false;
   ratEnemyAI.enabled=true;
   characterRB.useGravity=true;
   characterRB.isKinematic=false;
   characterCollider.enabled=true;
  }
 }
 public virtual void OnDrawGizmosSelected() {
 }
}
