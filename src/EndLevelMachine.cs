/*
 * Runs the end-of-level sequence. It waits for the player's head to rise into the button, or for
 * the head to enter the end bounds. It then stops the camera following, eases the camera to a
 * locked spot, starts the cat parties, confetti and jingle, and records the level result in the
 * global values. Start gathers scene references. Update runs each timed stage from pressTime,
 * which is set once at the first press. After the enable delay, FixedUpdate lets a controller
 * press set backToIslandPressButton, and Update loads the island scene once backToIslandDelay has
 * passed.
 */
using System;
using UnityEngine;

[Serializable]
public class EndLevelMachine : MonoBehaviour
{
	public Animation animComp;

	public AnimationClip pressButtonAnimation;

	public Transform button;

	public Transform prosperoHead;

	public Rigidbody prosperoRB;

	public ClampXPosition prosperoClampXPosition;

	public float pressDistance;

	public bool pressed;

	public float pressTime;

	public TriggerAnimation flagTrigger;

	public bool flagTriggered;

	public float flagHoldDuration;

	public FollowCharacter cameraFollow;

	public StayInRoom cameraStayInRoom;

	public Transform cameraLockPositionTransform;

	public Vector3 cameraLockPosition;

	public float lockSpeed;

	public Vector2 clampXPos;

	public ZerkyRays zerkyRays;

	public ScreenSpiral screenSpiral;

	public float spiralHoldDuration;

	public bool autoGetParty;

	public string catTag;

	public CharacterParty[] endLevelParties;

	public Rocket[] rockets;

	public Confetti confetti;

	public HoldGlobalValues globalValues;

	public string globalValuesName;

	public int thisLevel;

	public float afterPressEnableBackToIslandDelay;

	public bool canGoBackToIsland;

	public ToggleBoolean backToIslandPressButton;

	public string islandLevelName;

	public float backToIslandDelay;

	public ColorAnimation pressButtonGUIAnim;

	public string pressButtonToContName;

	public bool getInputFromPlayer;

	public ControllerInput input;

	public AudioSource victoryJingle;

	public AudioSource gameMusic;

	public string gameMusicTag;

	public float gameMusicFadeSpeed;

	public AudioSource buttonSound;

	public string playerTag;

	public BoundsArray useEndBounds;

	public bool playerOnEndBounds;

	public bool NoNeedToPressButton;

	public bool reset;

	public bool debug;

	public EndLevelMachine()
	{
		// Unity replaces these constructor defaults with any values serialized in the Inspector
		// when the scene loads.
		autoGetParty = true;
		catTag = "Cat";
		globalValuesName = "Hold Global Values";
		afterPressEnableBackToIslandDelay = 2f;
		islandLevelName = "Island";
		backToIslandDelay = 3.5f;
		pressButtonToContName = "Press Button To Continue";
		getInputFromPlayer = true;
		gameMusicTag = "Game Music";
		gameMusicFadeSpeed = 5f;
		playerTag = "Player";
	}

	public virtual void Start()
	{
		animComp = (Animation)GetComponent(typeof(Animation));
		screenSpiral = (ScreenSpiral)Camera.main.transform.GetComponentInChildren(typeof(ScreenSpiral));
		GameObject gameMusicObj = GameObject.FindGameObjectWithTag(gameMusicTag);
		// The scene needs an object tagged gameMusicTag, because this line reads its AudioSource
		// directly.
		gameMusic = (AudioSource)gameMusicObj.GetComponent(typeof(AudioSource));
		cameraFollow = (FollowCharacter)Camera.main.transform.root.GetComponent(typeof(FollowCharacter));
		// StayInRoom is read from the first child of the main camera's root, while FollowCharacter
		// sits on the root itself.
		cameraStayInRoom = (StayInRoom)Camera.main.transform.root.GetChild(0).GetComponent(typeof(StayInRoom));
		if (autoGetParty) GetEndLevelParties();
		confetti = (Confetti)GetComponentInChildren(typeof(Confetti));
		GameObject globalValuesObj = GameObject.Find(globalValuesName);
		if (globalValuesObj != null) globalValues = (HoldGlobalValues)globalValuesObj.GetComponent(typeof(HoldGlobalValues));
		// thisLevel is the index used for completedLevels and the catSaved arrays when the level
		// is recorded.
		if (globalValues != null) thisLevel = globalValues.currentLevel;
		GameObject pressButtonGUIObj = GameObject.Find(pressButtonToContName);
		if (pressButtonGUIObj != null) pressButtonGUIAnim = (ColorAnimation)pressButtonGUIObj.GetComponent(typeof(ColorAnimation));
		// The continue prompt stays disabled until the first press enables it and sets its
		// startTime.
		if (pressButtonGUIAnim != null) pressButtonGUIAnim.enabled = false;
		if (getInputFromPlayer) GetPlayer();
	}

	public virtual void GetEndLevelParties()
	{
		// There is one slot per object tagged catTag. A slot stays null when that cat has no
		// CharacterParty, and Update rebuilds the whole array whenever it finds a null slot.
		GameObject[] catObjs = GameObject.FindGameObjectsWithTag(catTag);
		endLevelParties = new CharacterParty[catObjs.Length];
		int i = 0;
		while (i < endLevelParties.Length)
		{
			endLevelParties[i] = (CharacterParty)catObjs[i].GetComponentInChildren(typeof(CharacterParty));
			i++;
		}
	}

	public virtual void GetPlayer()
	{
		GameObject player = GameObject.FindGameObjectWithTag(playerTag);
		if (player != null)
		{
			input = player.GetComponentInChildren<ControllerInput>();
			Transform[] playerTransforms = player.GetComponentsInChildren<Transform>();
			int i = 0;
			while (i < playerTransforms.Length)
			{
				// The first transform whose lowercased name contains "head" becomes prosperoHead,
				// in the order GetComponentsInChildren returns them, root first.
				if (playerTransforms[i].name.ToLower().Contains("head"))
				{
					prosperoHead = playerTransforms[i];
					break;
				}
				i++;
			}
			prosperoRB = player.GetComponentInChildren<Rigidbody>();
			prosperoClampXPosition = player.GetComponentInChildren<ClampXPosition>();
		}
	}

	public virtual void FixedUpdate()
	{
		// canGoBackToIsland only becomes true after the press plus
		// afterPressEnableBackToIslandDelay. At that point A, B or NoNeedToPressButton starts the
		// return.
		if (canGoBackToIsland && (input.inputButtonA.down || input.inputButtonB.down || NoNeedToPressButton))
		{
			backToIslandPressButton.current = true;
			screenSpiral.open = false;
		}
	}

	public virtual void Update()
	{
		// The player lookup is retried every frame until a ControllerInput is found.
		if (input == null) GetPlayer();
		// The music volume is lerped toward zero each frame. With a fade speed of 5 at 60 fps,
		// each frame keeps about 92% of the volume.
		if (pressed) gameMusic.volume = Mathf.Lerp(gameMusic.volume, 0f, Time.deltaTime * gameMusicFadeSpeed);
		if (!flagTriggered && pressed && Time.time > pressTime + flagHoldDuration)
		{
			flagTriggered = true;
			if (flagTrigger != null) flagTrigger.play = true;
			if (zerkyRays != null)
			{
				zerkyRays.oppositeFade = true;
				// This arms rockets 0 through zerkiesInRange, so two zerkies in range arm three
				// rockets. Each stored shootTriggerTime is a delay, and adding Time.time turns it
				// into an absolute time.
				for (int i = 0; i < zerkyRays.zerkiesInRange + 1; i++)
				{
					rockets[i].shootTriggerTime += Time.time;
					rockets[i].readyToShoot = true;
				}
			}
		}
		if (pressed && Time.time > pressTime + afterPressEnableBackToIslandDelay) canGoBackToIsland = true;
		// The toggle is ticked every frame. Its toggledTrueTime starts the backToIslandDelay
		// countdown, so with the defaults the island loads at least 2 + 3.5 seconds after the
		// press.
		backToIslandPressButton.Update();
		if (backToIslandPressButton.current && Time.time > backToIslandPressButton.toggledTrueTime + backToIslandDelay)
		{
			// With reset on, currentLevel is set to -1 before the island scene loads.
			if (reset && globalValues != null) globalValues.currentLevel = -1;
			UnityEngine.SceneManagement.SceneManager.LoadScene(islandLevelName);
		}
		// When a lock transform is set, its position is re-read every frame. Otherwise the fixed
		// cameraLockPosition is used.
		if (pressed && cameraLockPositionTransform != null) cameraLockPosition = cameraLockPositionTransform.position;
		if (pressed) Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, cameraLockPosition, Time.deltaTime * lockSpeed);
		// A single missing party triggers a full rebuild of the array.
		for (int j = 0; j < endLevelParties.Length; j++)
		{
			if (endLevelParties[j] == null)
			{
				GetEndLevelParties();
				break;
			}
		}
		// A press needs three things: the button clip must not be playing, the player must be
		// moving upward, and the head must be within pressDistance of the button. The end bounds
		// latch bypasses all three.
		if ((animComp != null && !animComp[pressButtonAnimation.name].enabled && prosperoRB != null && prosperoRB.velocity.y > 0f && Vector3.Distance(prosperoHead.position, button.position) < pressDistance) || playerOnEndBounds)
		{
			// pressed is never cleared here, so this block runs only once per scene.
			if (!pressed)
			{
				pressed = true;
				pressTime = Time.time;
				if (victoryJingle != null) victoryJingle.Play();
				// The button sound is skipped when the end bounds caused the press.
				if (!playerOnEndBounds) buttonSound.Play();
				cameraFollow.enabled = false;
				cameraStayInRoom.enabled = false;
				((DefaultTransformFixedUpdate)Camera.main.transform.GetComponent(typeof(DefaultTransformFixedUpdate))).enabled = false;
				if (prosperoClampXPosition != null)
				{
					// The player's x is clamped relative to the machine. For example, a machine at
					// x 10 with clampXPos (-2, 3) gives the range 8 to 13.
					prosperoClampXPosition.minX = transform.position.x + clampXPos.x;
					prosperoClampXPosition.maxX = transform.position.x + clampXPos.y;
				}
				for (int k = 0; k < endLevelParties.Length; k++)
				{
					if (!(endLevelParties[k] == null))
					{
						endLevelParties[k].partying.current = true;
					}
				}
				if (confetti != null) confetti.emitting.current = true;
				if (pressButtonGUIAnim != null)
				{
					pressButtonGUIAnim.enabled = true;
					pressButtonGUIAnim.startTime = Time.time;
				}
				Cats cats = (Cats)UnityEngine.Object.FindObjectOfType(typeof(Cats));
				bool catOneInRays = default(bool);
				bool catTwoInRays = default(bool);
				bool catThreeInRays = default(bool);
				if (zerkyRays != null)
				{
					for (int l = 0; l < zerkyRays.zerkies.Length; l++)
					{
						// A cat counts as saved only if its zerky is inside the rays at the moment
						// of the press. Only cat numbers 1 to 3 are recorded.
						if (zerkyRays.zerkies[l].inside.current && cats != null)
						{
							int catNumber = cats.GetCatNumber(zerkyRays.zerkies[l].zerky);
							if (catNumber == 1) catOneInRays = true;
							if (catNumber == 2) catTwoInRays = true;
							if (catNumber == 3) catThreeInRays = true;
						}
					}
				}
				if (globalValues != null)
				{
					globalValues.completedLevels[thisLevel] = true;
					// A saved flag only goes from false to true, so a cat saved on an earlier run
					// stays saved.
					if (!globalValues.catOneSaved[thisLevel])
					{
						globalValues.catOneSaved[thisLevel] = catOneInRays;
					}
					if (!globalValues.catTwoSaved[thisLevel])
					{
						globalValues.catTwoSaved[thisLevel] = catTwoInRays;
					}
					if (!globalValues.catThreeSaved[thisLevel])
					{
						globalValues.catThreeSaved[thisLevel] = catThreeInRays;
					}
					globalValues.lastDefeatedLevel = thisLevel;
					globalValues.GetInventoryVals();
					globalValues.saveChanges = true;
				}
			}
			else if (animComp != null && Time.time > pressTime + 0.5f) animComp[pressButtonAnimation.name].AddMixingTransform(button.parent);
			// While the trigger holds, the clip restarts at time 0 with full weight every frame.
			if (animComp != null)
			{
				animComp[pressButtonAnimation.name].enabled = true;
				animComp[pressButtonAnimation.name].weight = 1f;
				animComp[pressButtonAnimation.name].time = 0f;
			}
		}
		// Once the head is inside the end bounds around this object, playerOnEndBounds latches
		// true and triggers the press block on the next frame.
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(useEndBounds, null) && prosperoHead != null && useEndBounds.ContainsWithCenter(prosperoHead.position, transform.position)) playerOnEndBounds = true;
	}

	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}
}
