/*
 * Runs the cave dragon through sleeping, waking, following the player and breathing fire.
 * GetDragon receives the dragon object and caches its child components; it also sets gotDragon, so
 * the next Update puts the dragon into its sleep animation. Any collision on a non-leg
 * CollisionControl sets wakeUp. After followDelay seconds the dragon follows, with its target kept
 * near the player at a height interpolated from marker transforms, and it breathes fire when the
 * player is close and at lower x. Each ToggleBoolean gets its current value and then Update each
 * frame, so its toggled flags fire once per change.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class LVL13_DragonControl_Cave2 : MonoBehaviour
{
    public ParticleSystem ZsParticles;
    public Vector3 zsPart_LocalPos;
    [Space(20)]
    public ToggleBoolean gotDragon;
    public GameObject dragon;
    public UVFrameGroups dragonFrames;
    public PoseLerp dragonPL;
    public FaceAnim dragonFaceAnim;
    public Transform dragonHead;
    public CollisionControl[] dragonCols;
    public Collider[] allDragonColliders;
    public ThrowFlame throwFlame;
    public Renderer dragonRend;
    [Space(20)]
    public TriggerMusic triggerMusic;
    [Space(20)]
    public GameObject player;
    public string playerTag = "Player";
    public Timer getTimer;
    [Space(20)]
    public Transform dragonLookAt;
    public Transform dragonTarget;
    [Header("--------------Sleeping-----------------")]
    public TriggerAnimation[] tgAnims;
    public AnimationClip sleepClip;
    public AnimationClip idleClip;
    [Header("--------------Wake Up-----------------")]
    public ToggleBoolean wakeUp;
    public Transform dragonWakeUpLookPos;
    [Header("--------------Follow-----------------")]
    public ToggleBoolean following;
    public Bounds unFollowBounds;
    public float followDelay = 2;
    public Vector3 followOffset = new Vector3(2, 0.5f, 0);
    public Vector3 lookAtOffset = new Vector3(-0.2f, 0.5f, 0);
    public StayInRoomArea camFollow;    
    public bool showFlyHeight = true;
    public Transform dragonFlyHeightParent;
    public Transform[] dragonFlyHeight;
    public bool escaped;
    [Header("--------------Spit Fire-----------------")]
    public Timer fireTimer;
    public float fireDist = 12;
    [Header("-------------Misc-----------------")]
    public Bounds dragonDisableBounds;
    [Space(30)]
    public ToggleBoolean dragonVisible;
    
	public virtual void Start()
	{
		// An every of zero becomes 1 before the player search timer is used.
		if(getTimer.every == 0) getTimer.every = 1;
		// Markers for GetFlyHeight, which expects them ordered from highest x to lowest x.
		if(dragonFlyHeightParent != null) dragonFlyHeight = dragonFlyHeightParent.GetComponentsInChildren<Transform>();
        triggerMusic = FindObjectOfType<TriggerMusic>();
	}
	
	public virtual void Update()
	{
		// Nothing runs until GetDragon has supplied the dragon.
		if(dragon == null) return;
		    	    
		// Colliders follow renderer visibility and are switched only on the frame that visibility
		// changes.
		dragonVisible.current = dragonRend.isVisible;
		dragonVisible.Update();
		
		if(dragonVisible.toggledTrue)
		{
			for(var i = 0; i < allDragonColliders.Length; i++) allDragonColliders[i].enabled = true;
		}
		if(dragonVisible.toggledFalse)
		{
			for(var i = 0; i < allDragonColliders.Length; i++) allDragonColliders[i].enabled = false;
		}
		
		if(player != null && dragon != null && dragonDisableBounds.Contains(player.transform.position)) dragon.SetActive(false);
		
		fireTimer.Update();
		if(following.current && dragonHead != null && player != null)
		{
			var distAway = Vector3.Distance(dragonHead.position, player.transform.position);
			// Fire needs the player at lower x than the head and closer than fireDist; fireTimer
			// limits how often a flame is asked for.
			if(player.transform.position.x < dragonHead.position.x && distAway < fireDist)
			{
				if(fireTimer.current)
				{
					throwFlame.throwFlame.current = true;
				}
			}
		}
		
		// following is worked out again each frame: it holds while wakeUp stays set, followDelay
		// has passed since waking, a player exists and escaped is false. If the dragon woke at
		// t=10 with a delay of 2, following starts after t=12.
		if(wakeUp.current && Time.time > wakeUp.toggledTrueTime + followDelay && player != null && escaped == false) following.current = true;
		else following.current = false;
		following.Update();
		
		// On the first following frame the camera area is forced onto the transform two levels
		// above the head.
		if(following.toggledTrue)
		{
			camFollow.room.forceRoom = true;
			camFollow.room.useMovingTarget = dragonHead.parent.parent;
		}
		
		if(following.current && player != null)
		{
			// The target starts at the player plus followOffset, then its y is swapped for the fly
			// height at the head's current x.
			dragonTarget.position = player.transform.position + followOffset;
			var flyHeight = GetFlyHeight();
			dragonTarget.position = new Vector3(dragonTarget.position.x, flyHeight, dragonTarget.position.z);
			DebugUtility.DrawPoint(dragonTarget.position, 0.5f);
			dragonLookAt.position = player.transform.position + lookAtOffset;
		}
		
		if(player == null)
		{
			getTimer.Update();
			// The tag search runs only on getTimer ticks, not every frame.
			if(getTimer.current) player = GameObject.FindGameObjectWithTag(playerTag);
		}
		
		if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(dragonCols, null) == false)
		{
			for(var i = 0; i < dragonCols.Length; i++)
			{
				if(dragonCols[i].collision.current == true)
				{
					wakeUp.current = true;
				}
			}
		}
		
		// wakeUp updates after the collision check, so a hit this frame runs the wake-up block in
		// the same frame.
		wakeUp.Update();
		if(wakeUp.toggledTrue)
		{
			dragonFaceAnim.autoBlink = true;
			dragonPL.playNow = true;
			dragonLookAt.position = dragonWakeUpLookPos.position;
            // Stops ZsParticles from emitting new particles.
            var em = ZsParticles.emission;
            em.enabled = false;
			// played is cleared so each TriggerAnimation plays again, now with the idle clip.
			for(var i = 0; i < tgAnims.Length; i++)
			{
				tgAnims[i].animationClip = idleClip;
				tgAnims[i].played = false;
				tgAnims[i].play = true;
			}
		}
		
		gotDragon.Update();
		if(gotDragon.toggledTrue)
		{
			dragonFaceAnim.autoBlink = false;
			dragonFrames.SetFrame("Eyes", "Closed");
			// Parented to the head at zsPart_LocalPos, so the particles move with the head.
			ZsParticles.transform.parent = dragonHead;
			ZsParticles.transform.localPosition = zsPart_LocalPos;
			for(var i = 0; i < tgAnims.Length; i++)
			{
				tgAnims[i].animationClip = sleepClip;
				tgAnims[i].played = false;
				tgAnims[i].play = true;
			}
			// The pose lerp is pointed at the PlayStillAnimation on the child named Scream.
			dragonPL.anim = FindUtility.FindWithNameInObjChildren(dragon, "Scream").GetComponent<PlayStillAnimation>();
		}
	}
	
	/// <summary>
	/// Must be called before Update does anything; it caches the dragon's parts and sets gotDragon
	/// so the sleep setup runs on the next Update.
	/// </summary>
	public  virtual void GetDragon(GameObject newDragon)
	{
		dragon = newDragon;
		dragonFrames = dragon.GetComponentInChildren<UVFrameGroups>();
		tgAnims = dragon.GetComponentsInChildren<TriggerAnimation>();
		dragonPL = dragon.GetComponentInChildren<PoseLerp>();
		gotDragon.current = true;
		var trans = dragon.GetComponentsInChildren<Transform>();
		for(var i = 0; i < trans.Length; i++)
		{
			// The first child named Head in hierarchy order becomes dragonHead.
			if(trans[i].name == "Head")
			{
				dragonHead = trans[i];
				break;
			}
		}
		dragonFaceAnim = dragon.GetComponentInChildren<FaceAnim>();
		var cols = dragon.GetComponentsInChildren<CollisionControl>();
		var newArray = new UnityScript.Lang.Array();
		for(var i = 0; i < cols.Length; i++)
		{
			// Colliders whose object name contains Leg are left out, so contact with a leg never
			// wakes the dragon.
			if(cols[i].name.Contains("Leg")) continue;
			newArray.Add(cols[i]);
		}
		dragonCols = ((CollisionControl[])(newArray.ToBuiltin(typeof(CollisionControl))));
		allDragonColliders = dragon.GetComponentsInChildren<Collider>();
		throwFlame = dragon.GetComponentInChildren<ThrowFlame>();
		dragonRend = dragon.GetComponentInChildren<Renderer>();
	}
	
	/// <summary>
	/// Linear interpolation over fly-height markers sorted by falling x. Beyond the first marker it
	/// returns that marker's y, and below the last it returns the last y. With markers at (x=10,
	/// y=4) and (x=0, y=2) and the head at x=5, lR is 0.5 and the height is 3.
	/// </summary>
	public  virtual float GetFlyHeight()
	{
		float rtnHeight;
		if(dragonHead.position.x > dragonFlyHeight[0].position.x) rtnHeight = dragonFlyHeight[0].position.y;
		else if(dragonHead.position.x < dragonFlyHeight[dragonFlyHeight.Length - 1].position.x) rtnHeight = dragonFlyHeight[dragonFlyHeight.Length - 1].position.y;
		else
		{
			for(var i = 0; i < (dragonFlyHeight.Length - 1); i++)
			{
				if(dragonHead.position.x < dragonFlyHeight[i].position.x && dragonHead.position.x > dragonFlyHeight[i + 1].position.x)
				{
					var lR = (dragonHead.position.x - dragonFlyHeight[i + 1].position.x) / (dragonFlyHeight[i].position.x - dragonFlyHeight[i + 1].position.x);
					rtnHeight = Mathf.Lerp(dragonFlyHeight[i + 1].position.y, dragonFlyHeight[i].position.y, lR);
					return rtnHeight;
				}
			}
			
			// Reached when the head's x equals a marker's x exactly, because the range tests are
			// strict.
			rtnHeight = 0;
		}
		
		return rtnHeight;
	}
    public virtual void OnDrawGizmos(){}
    public virtual void Main(){}
}
