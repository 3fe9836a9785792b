/*
 * Runs the intro cutscene as a chain of timed stages. The cat bumps into this object, shows an
 * exclamation, walks to the lid and picks it up, then steps back. The jar glows and shakes, emits
 * a fixed number of enemy particles and then a dragon particle. The camera follows the dragon up
 * to the clouds, and a rat walks to the lid before the screen spiral closes and goToLevel loads.
 * Each stage is a ToggleBoolean or flag raised from an earlier stage's time or position, and
 * Update checks the stages roughly from last to first. Any tap after enableSTapDelay pauses the
 * game and asks whether to skip.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class INTRO_Control : MonoBehaviour
{
	public IntroCameraPlayer camPlayer;

	public CatchButterfly catchB;

	public SweatDropsParticles sweat;

	public FaceAnim fAnim;

	[Space(30f)]
	public ToggleBoolean collide;

	public ExplosionForce collideForce;

	[Space(30f)]
	public GameObject impactPrefab;

	public AudioSource impactSound;

	[Space(30f)]
	public PlayStillAnimation catBump;

	[Space(30f)]
	public Shakiness cameraShakiness;

	[Space(30f)]
	public SpeakBaloonAnimate catExclamation;

	public float exclamationDelay = 0.7f;

	public float exclamationDuration = 0.5f;

	public ToggleBoolean exclamationTrigger;

	[Space(30f)]
	public bool gotCloseToLid;

	public float moveTowardsLidDelay = 1.5f;

	public ToggleBoolean catMoveTowardsLid;

	public PickableRigidbody lidPickable;

	public float getCloseToLidDuration = 0.2f;

	[Space(30f)]
	public bool pickedLid;

	public PickUpRigidbody catPickRB;

	public PlayStillAnimation pickLidAnim;

	public float pickLidDelay = 0.15f;

	public ShakeRB jarShake;

	[Space(30f)]
	public ToggleBoolean stepBackFromLid;

	public float stepBackDuration = 0.5f;
	
	[Space(30f)]
	public FloatLerp jarGlowControl;

	public AlphaControl jarGlowAlpha;

	public float jarGlowMaxYScale = 0.3f;

	public float jarGlowMinYSclae = 0.15f;

	public float jarShakeAmount = 80;

	public ToggleBoolean zoomOutAfterGlow;

	public float ZoomeOutAfterGlowDelay = 1f;

	public float zoomOutAfterGlowValue = 20f;
	
	[Space(30f)]
	public ToggleBoolean emitEnemy;

	public float emitEnemyDelay = 0.5f;

	public Timer emitEnemyTimer;

	public GameObject enemyParticlePrefab;

	public Vector3[] pointSpeeds;

	public int currentPointSpeed;

	public Transform emitPos;

	/// <summary>
	/// Counts down once per emitted enemy particle; at zero, emission stops, the jar glow fades and
	/// the dragon-particle stage starts. With the default 11, eleven particles leave the jar.
	/// </summary>
	public int particlesLeft = 11;

	public int particleCount;

	public LoadPrefabByBounds enemySpawn;

	/// <summary>
	/// Emission indexes, matched against particleCount from 0, whose particle carries an enemy;
	/// each match takes the next spawnParticles entry in turn.
	/// </summary>
	public int[] spawnParticlesID;

	public INTRO_Control_EnemyParticles[] spawnParticles;

	public int currentSpawnValID;

	[Space(30f)]
	public ToggleBoolean scareCatNow;

	public float scareCatDelay = 2f;

	public float askHelpDuration = 4f;

	[Space(30f)]
	public ToggleBoolean emitDragonParticle;

	public SquashPhysics jarSquashP;

	public AnimationCurve jarSquashEffectCurve;

	public float jarSquashEffectCurve_Multiplier = 1f;

	public float dragonParticleDelay = 2.1f;

	public bool emittedDragon;

	public Vector3 dragonPointSpeed;

	public float dragonSpawnEffectSize = 2.5f;

	public Vector3 offsetDragonSpawnEffectPosition = new Vector3(0f, -1.5f, 0f);

	public float dragonParticleSize = 2.5f;

	public Texture dragonParticleTexture;

	[Space(10f)]
	public GameObject dragonParticle_ShootEffect;

	public GameObject dragonParticle_ShootEffectPrefab;

	public Vector3 dragonParticle_ShootEffect_Offset;

	[Space(20f)]
	public int dragonPrefab;

	public Vector3 dragonSpawnLocation;

	public ToggleBoolean dragonSpawned;

	public GameObject dragon;

	public WingedFlightAI dragonWF;

	public Vector3 dragonTargetPos_Jar;

	public Vector3 dragonTargetPos_Fly;

	public float dragonPickJarDelay = 2f;

	public LookAt2D[] dragonLookAt;

	public PoseLerp dragonPoseLerp;

	public Transform dragonLookAtTarget;

	public Vector3 dragonLookUpPos;

	public Vector3Lerp dragonLookAtTPos;

	public float dragonFlyDelay = 3f;

	[Space(20f)]
	public string dragonFocusBoneName = "Head";

	public float dragonFlyingCamYOffset;

	[Space(20f)]
	public Renderer cloudsRenderer;

	public float focusOnCloudsAtYPos;

	public ToggleBoolean focusCloudsTrigger;

	public Transform finalCameraTarget;

	public Vector3 finalCameraRatLocation;

	public Vector3Lerp finalCameraPos;

	public float focusOnRatAtDragonHeight = 5f;

	public Transform dragonPos;

	public ToggleBoolean focusOnRat;

	public Renderer blueButterFlyRend;

	[Space(20f)]
	public RenderQueue lidQueue;

	public int lidFrontQueue = 3002;

	[Space(20f)]
	public UVFrameGroups finalRatFrames;

	public Transform ratMTarget;

	public Vector3 ratLidPos;

	public float ratMoveToLidDelay = 8f;

	public ToggleBoolean ratMoveToLidTrigger;

	public RatEnemy finalRatAI;

	public GameObject lid;

	public PickableRigidbody lidPO;

	public SpeakBaloonAnimate ratExcl;

	public ToggleBoolean exclTrigger;

	public float exclDist = 0.5f;

	public float ratExclDuration = 0.7f;

	[Space(20f)]
	public ScreenSpiral spiral;

	public float spiralDelay = 4f;

	public TriggerMusic music;

	public float fadeOutBlendSpeed = 0.6f;

	public string goToLevel;

	public float loadLevelDelay = 6f;

	[Space(20f)]
	public bool skip;

	public bool screenTap;

	public float enableSTapDelay = 2f;

	public float screenTapTime;

	public float fadeOutBlendSpeedFast = 3f;

	[Space(20f)]
	public ControllerInput input;

	public Pause pause;

	public GameObject popupQuestionPrefab;

	public GameObject popupQuestion;

	public InputQuestion popupQuestion_InputQ;

	[Space(20f)]
	public CinematicBands cBands;

	public string cBandsName = "Cinematic Bands";

	[Space(20f)]
	public HoldGlobalValues gVals;


	public bool previousQuit;

	/// <summary>
	/// Loads the popup prefab from Resources only when none is assigned, instantiates it and caches
	/// its InputQuestion.
	/// </summary>
	public virtual void CreatePopupQuestion()
	{
		if (popupQuestionPrefab == null)
		{
			popupQuestionPrefab = (GameObject)Resources.Load("Prefabs/GUI/Popup Question", typeof(GameObject));
		}
		popupQuestion = (GameObject)Instantiate(popupQuestionPrefab);
		popupQuestion_InputQ = popupQuestion.GetComponent<InputQuestion>();
		if (input != null)
		{
			input.GetTouchPoints();
		}
	}

	public virtual bool PopupQuestionReady()
	{
		return popupQuestion_InputQ != null && popupQuestion_InputQ.ready;
	}

	/// <summary>
	/// Creates the popup lazily, then shows it with the given text; if creation left no
	/// InputQuestion, nothing is shown.
	/// </summary>
	public virtual void BringPopupQuestion(string question)
	{
		if (popupQuestion_InputQ == null)
		{
			CreatePopupQuestion();
		}
		if (popupQuestion_InputQ != null)
		{
			popupQuestion_InputQ.showingSign.current = true;
			popupQuestion_InputQ.SetTextLine(question);
		}
	}

	public virtual void HidePopupQuestion()
	{
		if (popupQuestion_InputQ != null)
		{
			popupQuestion_InputQ.showingSign.current = false;
		}
	}

	/// <summary>
	/// Destroys the popup once it has finished hiding, but not while a skip is pending. After the
	/// destroy takes effect, Unity's null check on the cached InputQuestion reports null, so the
	/// next BringPopupQuestion builds a new popup.
	/// </summary>
	public virtual void CleanPopupQuestion()
	{
		if (popupQuestion_InputQ != null && !skip && popupQuestion_InputQ.hidden)
		{
			UnityEngine.Object.Destroy(popupQuestion);
		}
	}

	/// <summary>
	/// Receives the spawned dragon and raises dragonSpawned. Every LookAt2D is pointed at
	/// dragonLookAtTarget, so Update steers the dragon's gaze by moving that transform.
	/// </summary>
	public virtual void GetDragon(GameObject newDragon)
	{
		dragon = newDragon;
		dragonSpawned.current = true;
		dragonWF = dragon.GetComponentInChildren<WingedFlightAI>();
		dragonLookAt = dragon.GetComponentsInChildren<LookAt2D>();
		dragonPoseLerp = dragon.GetComponent<PoseLerp>();
		int i = 0;
		while (i < dragonLookAt.Length)
		{
			dragonLookAt[i].target = dragonLookAtTarget;
			i++;
		}
		PickUpRigidbody dragonPicker = dragon.GetComponentInChildren<PickUpRigidbody>();
		dragonPicker.onlyPickID = new int[1];
		dragonPicker.onlyPickID[0] = 1;
		dragonPicker.ID = 1;
		// Only the first transform named dragonFocusBoneName is used: it becomes camera switch 2's
		// target and the height source for the rat-focus check. camPlayer.changeTgt needs at least
		// three entries.
		Transform[] dragonBones = dragon.GetComponentsInChildren<Transform>();
		for (int j = 0; j < dragonBones.Length; j++)
		{
			if (dragonBones[j].name == dragonFocusBoneName)
			{
				camPlayer.changeTgt[2].newTarget = dragonBones[j];
				dragonPos = dragonBones[j];
				break;
			}
		}
	}

	/// <summary>
	/// The camera shake is taken from the main camera's parent only when it has one; otherwise the
	/// assigned one stays.
	/// </summary>
	public virtual new void Start()
	{
		cBands = Camera.main.transform.Find(cBandsName).GetComponent<CinematicBands>();
		cBands.show = true;
		spiral = UnityEngine.Object.FindObjectOfType<ScreenSpiral>();
		lidPO = lid.GetComponentInChildren<PickableRigidbody>();
		if (Camera.main.transform.parent != null)
		{
			cameraShakiness = (Shakiness)Camera.main.transform.parent.GetComponent(typeof(Shakiness));
		}
		// Both lerps start with current equal to target, so nothing moves until a stage changes
		// the target.
		dragonLookAtTPos.target = dragonLookAtTarget.position;
		dragonLookAtTPos.current = dragonLookAtTPos.target;
		cloudsRenderer.enabled = false;
		finalCameraPos.current = finalCameraTarget.position;
		finalCameraPos.target = finalCameraPos.current;
		gVals = UnityEngine.Object.FindObjectOfType<HoldGlobalValues>();
	}

	public virtual new void Update()
	{
		CleanPopupQuestion();
		// The rat's exclamation is raised when the rat is within exclDist of the lid along x only.
		// exclTrigger is never lowered here, so the balloon plays once, for ratExclDuration, e.g.
		// 0.7 s.
		if (Mathf.Abs(finalRatAI.transform.position.x - lid.transform.position.x) < exclDist)
		{
			exclTrigger.current = true;
		}
		exclTrigger.Update();
		if (exclTrigger.toggledTrue)
		{
			ratExcl.playEnabled = true;
		}
		if (exclTrigger.current && Time.time > exclTrigger.toggledTrueTime + ratExclDuration)
		{
			ratExcl.playEnabled = false;
		}
		// quit is true when the global values report quit or their quit key went down this frame,
		// and false when no HoldGlobalValues exists.
		bool quit;
		if (gVals != null)
		{
			if (!(quit = gVals.quit))
			{
				quit = Input.GetKeyDown(gVals.quitKey);
			}
		}
		else
		{
			quit = false;
		}
		previousQuit = quit;
		// While the skip question is up, A or Start confirms: the spiral starts closing, the music
		// fades fast, and the return skips this frame's stages. skip stays true, so a later frame
		// loads goToLevel once the spiral is closed.
		if (skip && PopupQuestionReady())
		{
			if (input.inputButtonA.down || input.startButton.down)
			{
				HidePopupQuestion();
				spiral.open = false;
				music.desiredMusicVolume = 0;
				music.desiredGameMusicVolume = 0;
				music.blendSpeed = fadeOutBlendSpeedFast;
				return;
			}
			else if (input.inputButtonB.down || input.selectButton.down || quit)
			{
				// B, Select or quit declines, and the paused game and audio resume.
				HidePopupQuestion();
				skip = false;
				pause.UnStopGame();
				pause.UnstopAudio();
				return;
			}
		}
		else if (!quit && Time.timeSinceLevelLoad > enableSTapDelay && (Input.touchCount > 0 || Input.GetMouseButtonDown(0) || Input.anyKeyDown))
		{
			// Taps, clicks and keys are ignored for the first enableSTapDelay seconds after the
			// level loads, and while quit is held.
			skip = true;
			if (pause == null)
			{
				pause = UnityEngine.Object.FindObjectOfType<Pause>();
			}
			pause.StopAudio();
			pause.StopGame();
			BringPopupQuestion("skip intro?");
		}
		// The normal ending starts spiralDelay seconds after the lid begins to be picked during
		// the rat focus: with the pick at 30 s and spiralDelay 4, the spiral starts closing after
		// 34 s.
		bool endingSpiralDue;
		if (focusOnRat.current && lidPO.beingPicked.current)
		{
			endingSpiralDue = Time.time > lidPO.beingPicked.toggledTrueTime + spiralDelay;
		}
		else
		{
			endingSpiralDue = false;
		}
		if (endingSpiralDue)
		{
			spiral.open = false;
		}
		// Both endings load goToLevel only once the spiral reports closed.
		if (endingSpiralDue || skip)
		{
			if (spiral.IsClosed())
			{
				SceneManager.LoadScene(goToLevel);
			}
		}
		// ratMoveToLidDelay seconds after the rat focus begins, the rat AI is switched on, the lid
		// is tagged Key and its pick offsets are zeroed.
		if (focusOnRat.current && Time.time > focusOnRat.toggledTrueTime + ratMoveToLidDelay)
		{
			ratMoveToLidTrigger.current = true;
		}
		ratMoveToLidTrigger.Update();
		if (ratMoveToLidTrigger.toggledTrue)
		{
			finalRatAI.enabled = true;
			lid.tag = "Key";
			lidPO.offset = Vector3.zero;
			lidPO.offsetAngle = Vector3.zero;
		}
		// While the cloud focus is on and the dragon's focus bone is at or above
		// focusOnRatAtDragonHeight, the rat focus is raised, the lid draws at lidFrontQueue and
		// the music fades. This repeats every frame the condition holds.
		if (focusCloudsTrigger.current)
		{
			if (!(dragonPos.position.y < focusOnRatAtDragonHeight))
			{
				focusOnRat.current = true;
				lidQueue.queue = lidFrontQueue;
				finalRatFrames.SetFrame(0, 2);
				finalRatFrames.SetFrame(1, 1);
				music.desiredMusicVolume = 0;
				music.desiredGameMusicVolume = 0;
				music.blendSpeed = fadeOutBlendSpeed;
			}
		}
		focusOnRat.Update();
		if (focusOnRat.toggledTrue)
		{
			finalCameraPos.target = finalCameraRatLocation;
		}
		finalCameraPos.Lerp();
		finalCameraTarget.position = finalCameraPos.current;
		// After the dragon spawns, the camera reaching focusOnCloudsAtYPos raises the cloud focus,
		// which hands camPlayer over to finalCameraTarget with smoothing 2.
		if (dragonSpawned.current)
		{
			if (!(camPlayer.transform.position.y < focusOnCloudsAtYPos))
			{
				focusCloudsTrigger.current = true;
			}
		}
		focusCloudsTrigger.Update();
		if (focusCloudsTrigger.toggledTrue)
		{
			focusCloudsTrigger.current = true;
			camPlayer.targetTransform = finalCameraTarget;
			camPlayer.smooth = 2f;
		}
		dragonLookAtTPos.Lerp();
		dragonLookAtTarget.position = dragonLookAtTPos.current;
		dragonSpawned.Update();
		// Dragon timeline from its spawn: it flies to dragonTargetPos_Jar at once and plays its
		// pose and looks up after dragonPickJarDelay. After dragonFlyDelay it flies to
		// dragonTargetPos_Fly while the camera switches to the focus bone and the clouds appear.
		// The later blocks rewrite their values every frame.
		if (dragonSpawned.toggledTrue)
		{
			dragonWF.targetPosition = dragonTargetPos_Jar;
		}
		if (dragonSpawned.current && !(Time.time <= dragonSpawned.toggledTrueTime + dragonPickJarDelay))
		{
			dragonPoseLerp.playNow = true;
			dragonLookAtTPos.target = dragonLookUpPos;
		}
		if (dragonSpawned.current && !(Time.time <= dragonSpawned.toggledTrueTime + dragonFlyDelay))
		{
			dragonWF.targetPosition = dragonTargetPos_Fly;
			camPlayer.changeTgt[2].trigger = true;
			camPlayer.enableYOffsetCurve = false;
			camPlayer.yOffset = dragonFlyingCamYOffset;
			cloudsRenderer.enabled = true;
		}
		// Only one dragon particle is made, dragonParticleDelay seconds after emission ends. It
		// reuses the enemy prefab but is set to spawn dragonPrefab at dragonSpawnLocation rather
		// than at its own position. Setting fields after Instantiate works because JarParticle
		// reads them in Start, which Unity runs before the first Update and not during
		// Instantiate.
		if (!emittedDragon && emitDragonParticle.current)
		{
			if (!(Time.time <= emitDragonParticle.toggledTrueTime + dragonParticleDelay))
			{
				emittedDragon = true;
				GameObject dragonParticleObj = (GameObject)Instantiate(enemyParticlePrefab);
				dragonParticleObj.transform.position = emitPos.position;
				JarParticle dragonJarParticle = dragonParticleObj.GetComponent<JarParticle>();
				dragonJarParticle.enableSpawn = true;
				dragonJarParticle.pointSpeed = dragonPointSpeed;
				dragonJarParticle.spawnEnemyPrefab = dragonPrefab;
				dragonJarParticle.spawnLocation = dragonSpawnLocation;
				dragonJarParticle.spawnEffectSize = dragonSpawnEffectSize;
				dragonJarParticle.offsetSpawnEffectPosition = offsetDragonSpawnEffectPosition;
				dragonJarParticle.enemySpawnPrefabLoader = enemySpawn;
				dragonJarParticle.spawnAtGlobalSL = true;
				Squash dragonParticleSquash = dragonJarParticle.gameObject.GetComponentInChildren<Squash>();
				dragonParticleSquash.scale = Vector3.one * dragonParticleSize;
				dragonParticleSquash.useEditorScale = false;
				Renderer dragonParticleRenderer = dragonJarParticle.gameObject.GetComponentInChildren<Renderer>();
				dragonParticleRenderer.material.mainTexture = dragonParticleTexture;
				dragonParticle_ShootEffect = (GameObject)Instantiate(dragonParticle_ShootEffectPrefab);
				dragonParticle_ShootEffect.transform.position = emitPos.position + dragonParticle_ShootEffect_Offset;
			}
		}
		if (particlesLeft == 0)
		{
			emitDragonParticle.current = true;
		}
		emitDragonParticle.Update();
		// The jar squash follows jarSquashEffectCurve over the seconds since the dragon stage
		// began, scaled by the multiplier.
		if (emitDragonParticle.current)
		{
			jarSquashP.externalSquashInput = jarSquashEffectCurve.Evaluate(Time.time - emitDragonParticle.toggledTrueTime) * jarSquashEffectCurve_Multiplier;
		}
		if (zoomOutAfterGlow.current && Time.time > zoomOutAfterGlow.toggledTrueTime + scareCatDelay)
		{
			scareCatNow.current = true;
		}
		scareCatNow.Update();
		if (scareCatNow.toggledTrue)
		{
			catchB.transform.parent.BroadcastMessage("ForceHelpDuration", askHelpDuration);
		}
		emitEnemy.Update();
		// Each time emitEnemyTimer reports, one particle leaves the emit point. Its drift speed
		// cycles through pointSpeeds, e.g. with three entries the order is 0, 1, 2, 0, so
		// pointSpeeds must not be empty.
		if (emitEnemy.current)
		{
			emitEnemyTimer.Update();
			if (emitEnemyTimer.current)
			{
				cameraShakiness.lowQuake = true;
				GameObject enemyParticleObj = (GameObject)Instantiate(enemyParticlePrefab);
				JarParticle enemyJarParticle = enemyParticleObj.GetComponent<JarParticle>();
				enemyJarParticle.pointSpeed = pointSpeeds[currentPointSpeed];
				currentPointSpeed++;
				currentPointSpeed %= pointSpeeds.Length;
				enemyParticleObj.transform.position = emitPos.position;
				// With IDs {2, 5}, the third and sixth particles spawn the next two spawnParticles
				// entries; spawnParticles must be non-empty if any ID matches.
				for (int i = 0; i < spawnParticlesID.Length; i++)
				{
					if (spawnParticlesID[i] == particleCount)
					{
						enemyJarParticle.enableSpawn = true;
						enemyJarParticle.spawnEnemyPrefab = spawnParticles[currentSpawnValID].spawnID;
						enemyJarParticle.spawnLocation = spawnParticles[currentSpawnValID].spawnLocation;
						enemyJarParticle.enemySpawnPrefabLoader = enemySpawn;
						currentSpawnValID++;
						currentSpawnValID %= spawnParticles.Length;
						break;
					}
				}
				particlesLeft--;
				particleCount++;
				if (particlesLeft == 0)
				{
					emitEnemy.current = false;
					jarGlowControl.target = 0;
				}
			}
		}
		// A zero toggledFalseTime is treated as the step-back not having ended.
		// ZoomeOutAfterGlowDelay seconds after it ends, the camera zooms out and enemy emission
		// starts.
		if (stepBackFromLid.toggledFalseTime != 0 && Time.time > stepBackFromLid.toggledFalseTime + ZoomeOutAfterGlowDelay)
		{
			zoomOutAfterGlow.current = true;
		}
		zoomOutAfterGlow.Update();
		if (zoomOutAfterGlow.toggledTrue)
		{
			camPlayer.cameraZPos.target = zoomOutAfterGlowValue;
			emitEnemy.current = true;
		}
		jarGlowControl.Lerp();
		jarGlowAlpha.mainAlpha = jarGlowControl.current;
		// Shake ranges from half to all of jarShakeAmount times the glow, e.g. glow 0.5 with 80
		// gives 20 to 40, and there is no shake at glow 0.
		jarShake.multiplierMin = jarShakeAmount * 0.5f * jarGlowControl.current;
		jarShake.multiplierMax = jarShakeAmount * jarGlowControl.current;
		if (pickLidAnim.animationPlay.toggledFalseTime != 0 && pickLidAnim.animationPlay.toggledFalse)
		{
			stepBackFromLid.current = true;
		}
		stepBackFromLid.Update();
		// The cat is pushed right for stepBackDuration. Target and current input are then both
		// zeroed, so it stops at once rather than easing out.
		if (stepBackFromLid.current)
		{
			catchB.movAI.controller.inputAxis.target.x = 1f;
			if (Time.time > stepBackFromLid.toggledTrueTime + stepBackDuration)
			{
				stepBackFromLid.current = false;
				catchB.movAI.controller.inputAxis.target.x = 0;
				catchB.movAI.controller.inputAxis.current.x = 0;
			}
		}
		if (stepBackFromLid.toggledFalse)
		{
			catchB.movAI.sideMovement.currentSide = -1;
			jarGlowControl.target = 1f;
		}
		// pickLidDelay seconds into the pick animation, the cat grabs the lid and the blue
		// butterfly is hidden; pickedLid keeps this to one time.
		if (!pickedLid && pickLidAnim.animationPlay.toggledTrueTime != 0)
		{
			if (!(Time.time <= pickLidAnim.animationPlay.toggledTrueTime + pickLidDelay))
			{
				pickedLid = true;
				catPickRB.pickUp = true;
				blueButterFlyRend.enabled = false;
			}
		}
		// moveTowardsLidDelay seconds after the exclamation, the cat walks left for
		// getCloseToLidDuration, then stops and queues the pick animation.
		if (!gotCloseToLid && exclamationTrigger.current)
		{
			if (!(Time.time <= exclamationTrigger.toggledTrueTime + moveTowardsLidDelay))
			{
				catMoveTowardsLid.current = true;
				gotCloseToLid = true;
			}
		}
		catMoveTowardsLid.Update();
		if (catMoveTowardsLid.toggledTrue)
		{
			catchB.movAI.controller.inputAxis.target.x = -1f;
		}
		if (catMoveTowardsLid.current && !(Time.time <= catMoveTowardsLid.toggledTrueTime + getCloseToLidDuration))
		{
			catchB.movAI.controller.inputAxis.target.x = 0;
			catMoveTowardsLid.current = false;
			pickLidAnim.playDelayed.current = true;
		}
		if (!(catchB.transform.position.x <= transform.position.x))
		{
			collide.current = true;
		}
		collide.Update();
		// The collision is raised when the cat's x passes this object's x. It disables the cat's
		// AI, fires the force, effect, sound and quake, and starts the exclamation.
		if (collide.toggledTrue)
		{
			fAnim.PlayAnim(1);
			sweat.forceSweatDropUntil = Time.time + 1.5f;
			catchB.enabled = false;
			catchB.movAI.enabled = false;
			catchB.movAI.controller.inputAxis.target.x = 0;
			collideForce.explode = true;
			GameObject impact = (GameObject)Instantiate(impactPrefab);
			impact.transform.position = transform.position;
			impactSound.Play();
			catBump.animationPlay.current = true;
			cameraShakiness.lowQuake = true;
			exclamationTrigger.current = true;
		}
		exclamationTrigger.Update();
		// The exclamation shows from exclamationDelay to exclamationDelay plus exclamationDuration
		// after the collision, 0.7 to 1.2 s with the defaults.
		if (exclamationTrigger.current && !(Time.time <= exclamationTrigger.toggledTrueTime + exclamationDelay))
		{
			catExclamation.playEnabled = true;
		}
		if (exclamationTrigger.current && !(Time.time <= exclamationTrigger.toggledTrueTime + exclamationDuration + exclamationDelay))
		{
			catExclamation.playEnabled = false;
		}
	}

	public virtual new void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}
}
