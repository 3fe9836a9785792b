/*
 * Runs the final dragon fight and the victory sequence. GetDragon caches the dragon's parts; once
 * gotDragon turns on, the camera locks onto the dragon. Each frame the dragon's target comes from
 * the first player-bounds entry that holds the player and sways along x. When the EvilJar_Magic
 * starts its magic, the dragon shrinks along shrinkCurve and is destroyed once its head is close
 * to the jar. That marks the dragon dead, and the player then goes to AI control. After the jar
 * flies away, a victory sound plays, the screen spiral closes and the victory scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

[Serializable]
public class LVL13_DragonControl_End : MonoBehaviour
{
    public ToggleBoolean gotDragon;
    public GameObject dragon;
    public UVFrameGroups dragonFrames;
    public PoseLerp dragonPL;
    public FaceAnim dragonFaceAnim;
    public Transform dragonHead;
    public CollisionControl[] dragonCols;
    public ThrowFlame throwFlame;
    public ScaleJointChar dragonScale;
    [Space(20)]
    public Transform dragonLookAt;
    public Transform dragonTarget;
    [Space(20)]
    public GameObject player;
    public Ride playerRide;
    public string playerTag = "Player";
    public Timer getTimer;
    public ControllerInput playerController;
    public LookUp playerLookUp;
    [Header("--------------Sleeping-----------------")]
    public TriggerAnimation[] tgAnims;
    public AnimationClip sleepClip;
    public AnimationClip idleClip;
    [Header("--------------Follow-----------------")]
    public Vector3 followOffset = new Vector3(2, 0.5f, 0);
    public Vector3 lookAtOffset = new Vector3(-0.2f, 0.5f, 0);
    public StayInRoomArea camFollow;
    public int dragonCamPriority = 6;
    public LVL13_DragonControl_BoundPos[] boundsPos;
    [Header("--------------Spit Fire-----------------")]
    public bool spitFire = true;
    public Timer fireTimer;
    public float fireDist = 12;
    public float dragonAbsorbDist = 0.2f;
    public float dragonAbsorbDist_Bigger = 0.5f;
    public float dragonAbsorbDist_Bigger_Delay = 27;
    public GameObject dragonDestroyPrefab;
    [Header("-------------Evil Jar---------------")]
    public EvilJar_Magic evilJar;
    public int noColLayer = 21;
    public AnimationCurve shrinkCurve;
    public float dragonDeadShake = 1.3f;
    public float screamEveryEnd = 4;
    [Header("-------------Player Pos--------------")]
    public MovementAI playerAI;
    [Header("------------Victory---------------")]
    public AudioSource victoryAudio;
    public float victoryDelay;
    public bool playedVictoryAudio;
    public float victoryTime;
    public float spiralDelay = 6;
    public ScreenSpiral screenSpiral;
    public float spiralHoldDuration;
    public bool closedSpiral;
    public float closeSpiralTime;
    public string victorySceneName = "Island";
    public GameObject lockPos;
    public GameObject islandCleared_Prefab;
    public CinematicBands cinematicBands;
    public string cinematicBandsName = "Cinematic Bands";

    public virtual void Start()
	{
		if(getTimer.every == 0) getTimer.every = 1;
        // The spiral is found once under the main camera; the victory steps use it later.
        screenSpiral = Camera.main.transform.GetComponentInChildren<ScreenSpiral>();
	}
	
	public virtual void Update()
    {
        // control Nibz after he becomes free
        if(evilJar.dragonDead.toggledTrue)
        {
            // Runs on the frame the jar reports the dragon dead: input switches to AI, which is
            // set up on the player and told to hold its current spot.
            playerController.controllerType = ControllerType.Ai;
            playerAI.enabled = true;
            playerAI.Setup(player.transform);
            playerAI.targetPosition = playerAI.transform.position;
        }
        if(playerLookUp != null)
        {
            // The player looks up for as long as the jar reports its fly-away audio played.
            playerLookUp.forceLookUp = evilJar.playedFlyAwayAudio;
        }
        // Once the AI reaches its target, currentSide -1 is applied again every frame.
        if(evilJar.dragonDead.current && playerAI.onTarget.current) playerAI.sideMovement.currentSide = -1;


        // victory
        if(!playedVictoryAudio && evilJar.flyAway.current && Time.time > evilJar.flyAway.toggledTrueTime + victoryDelay)
        {
            playedVictoryAudio = true;
            victoryTime = Time.time;
            victoryAudio.Play();
            Instantiate(islandCleared_Prefab);
        }
        if(!closedSpiral && playedVictoryAudio && Time.time > victoryTime + spiralDelay)
        {
            screenSpiral.open = false;
            closedSpiral = true;
            closeSpiralTime = Time.time;
        }
        if(closedSpiral && Time.time > closeSpiralTime + spiralHoldDuration)
        {
            SceneManager.LoadScene(victorySceneName);
        }

        // end sequence
        if(evilJar.enableMagic.toggledTrue)
        {
            // Runs once when the magic begins: riding is blocked, screamChance goes to 1, the fire
            // interval becomes screamEveryEnd, and scaling pivots on the jar.
            lockPos.SetActive(true);
            playerRide.dontRide = true;
            throwFlame.screamChance = 1;
            fireTimer.every = screamEveryEnd;
            dragonScale.SetScalePivot(evilJar.transform.position);
            // set layers
            var cols = dragon.GetComponentsInChildren<Collider>();
            // Every dragon collider moves to layer noColLayer.
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i].gameObject.layer = noColLayer;
            }
            if (cinematicBands == null)
                cinematicBands = Camera.main.transform.Find(cinematicBandsName).GetComponent<CinematicBands>();
            cinematicBands.show = true;
        }
		if(evilJar.enableMagic.current)
		{
			if(dragon != null)
			{
				// Scale follows shrinkCurve, evaluated at the seconds since the magic began.
				dragonScale.scaleRange = shrinkCurve.Evaluate(Time.time - evilJar.enableMagic.toggledTrueTime);
				
				var evilJarDist = Vector3.Distance(dragonHead.position, evilJar.transform.position);
				// After dragonAbsorbDist_Bigger_Delay seconds the absorb radius is overwritten
				// with the larger value, so it stays larger for the rest of the scene.
				if(Time.time > evilJar.enableMagic.toggledTrueTime + dragonAbsorbDist_Bigger_Delay) dragonAbsorbDist = dragonAbsorbDist_Bigger;
				if(evilJarDist < dragonAbsorbDist)
				{
					// Destroy takes effect at the end of the frame, so the else branch below runs
					// on a later frame.
					Destroy(dragon);
					evilJar.cameraShakiness.multiplier = dragonDeadShake;
					var dest = Instantiate(dragonDestroyPrefab) as GameObject;
                    if (dest) dest.transform.position = evilJar.transform.position;
				}
			}
			else
			{
				// With the dragon gone, it is marked dead and the magic is ended, so this block
				// stops running.
				evilJar.dragonDead.current = true;
				evilJar.enableMagic.current = false;
				evilJar.scare.enabled = false;
			}
		}
		
		if(spitFire)
		{
			fireTimer.Update();
			if(dragonHead != null && player != null)
			{
				var distAway = Vector3.Distance(dragonHead.position, player.transform.position);
				// Same rule as the cave fight: the player must be at lower x than the head and
				// within fireDist, and the timer sets the pace.
				if(player.transform.position.x < dragonHead.position.x && distAway < fireDist)
				{
					if(fireTimer.current)
					{
						throwFlame.throwFlame.current = true;
					}
				}
			}
		}
		
		if(dragon != null && player != null)
		{
			// The first matching bounds wins, so overlapping entries are settled by array order.
			for(var i = 0; i < boundsPos.Length; i++)
			{
				if(boundsPos[i].playerBounds.Contains(player.transform.position))
				{
					dragonTarget.position = boundsPos[i].dragonTargetPos;
					// The x offset is sin(time × xWaveSpeed) × xWaveLength, so a length of 1
					// swings the target between −1 and +1 around dragonTargetPos.
					dragonTarget.position = dragonTarget.position + new Vector3(Mathf.Sin(Time.time * boundsPos[i].xWaveSpeed) * boundsPos[i].xWaveLength, 0, 0);
					DebugUtility.DrawPoint(dragonTarget.position, 3.0f);
					break;
				}
			}
			dragonLookAt.position = player.transform.position + lookAtOffset;
		}
		
		if(player == null)
		{
			getTimer.Update();
			if(getTimer.current) 
			{
				player = GameObject.FindGameObjectWithTag(playerTag);
				// Caches the player's Ride, ControllerInput and LookUp together with the player
				// object.
				if(player != null)
				{
					playerRide = player.GetComponentInChildren<Ride>();
					playerController = player.GetComponentInChildren<ControllerInput>();
					playerLookUp = player.GetComponentInChildren<LookUp>();
				}
			}
		}
		
		gotDragon.Update();
		// On the frame GetDragon is noticed, the camera area is forced onto the transform two
		// levels above the head, at dragonCamPriority.
		if(gotDragon.toggledTrue)
		{
            // camFollow shot
			camFollow.room.forceRoom = true;
			camFollow.room.useMovingTarget = dragonHead.parent.parent;
            camFollow.room.priority = dragonCamPriority;
		}
	}

    /// <summary>
    /// Same caching as the cave controller, plus the ScaleJointChar used for shrinking.
    /// </summary>
    public virtual void GetDragon(GameObject newDragon)
	{
		dragon = newDragon;
		dragonFrames = dragon.GetComponentInChildren<UVFrameGroups>();
		tgAnims = dragon.GetComponentsInChildren<TriggerAnimation>();
		dragonPL = dragon.GetComponentInChildren<PoseLerp>();
		gotDragon.current = true;
		var trans = dragon.GetComponentsInChildren<Transform>();
		for(var i = 0; i < trans.Length; i++)
		{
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
			if(cols[i].name.Contains("Leg")) continue;
			newArray.Add(cols[i]);
		}
		dragonCols = (CollisionControl[])(newArray.ToBuiltin(typeof(CollisionControl)));
		throwFlame = dragon.GetComponentInChildren<ThrowFlame>();
		dragonScale = dragon.GetComponentInChildren<ScaleJointChar>();
	}

    public virtual void OnDrawGizmos(){}
    public virtual void Main(){}
}

/// <summary>
/// One fight position: while the player is inside playerBounds, the dragon aims at dragonTargetPos
/// and sways along x.
/// </summary>
[Serializable]
public class LVL13_DragonControl_BoundPos
{
    public Vector3 dragonTargetPos;
    public float xWaveLength = 1;
    public float xWaveSpeed = 1;
    public Bounds playerBounds;
    public Color debugColor;
}
