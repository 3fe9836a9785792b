/*
 * Runs a door that opens when the tagged player stands inside the world-space openArea box, faces
 * the door and presses button A. The door can also be opened by the unlock key or by OpenCheck
 * from another script. A door that requires a key opens only when the player is holding the
 * nearest Key with the matching keyNumber, and that key is then consumed. Start loads defaults,
 * spawns the key balloon, finds components and can restore an opened state from PlayerPrefs.
 * FixedUpdate moves through the flags: openDoor is a one-step request, opening starts the delay
 * and pulls the player to the door's x position, and alreadyOpened marks that the door's
 * TriggerAnimation has fired.
 */
using UnityEngine;

[System.Serializable]
public class OpenDoor : MonoBehaviour
{

	public bool autoFindComponent = true;
	public string playerTag = "Player";
	public ControllerInput playerController;
	public AnimationClip useCharOpenAnim;

	[Space(30)]
	public TriggerAnimation triggerAnimation;

	[Space(30)]
	public bool openDoor = false;
	public bool opening = false;
	public bool alreadyOpened = false;
	public float openTime = 0.0f;

	[Space(30)]
	public Collider doorCollider;

	[Space (30)]
	public float doorAnimationDelay;
	public float doorAnimationTime = 0.0f;

	[Space(30)]
	public bool playPlayerAnim = true;
	public PlayStillAnimation playerAnimation;

	[Space(30)]
	public Transform player;
	public PickUpRigidbody pickRB;

	public bool disableMeleeAttack = true;
	public MeleeAttack playerMeleeAttack;

	public bool xPositionRelative = true;
	public float xPositionPlayer = 0.0f;
	public float setPositionSpeed;
	
	public AnimationCurve moveBackCurve;
	public float moveBackCurve_Multiply = 1.0f;

	[Space (30)]
	public Bounds openArea;

	[Space (30)]
	public bool debug = false;

	[Space (30)]
	public bool requiresKey = false;
	public int keyNumber = 0;
	public GameObject key;
	public Timer getKeyTimer;
	public string keyTag = "Key";

	[Space (30)]
	public bool openCheckExternally = false;

	[Space (30)]
	public bool loadResources = false;
	public PlayRandomSound openTune;

	[Space (30)]
	public KeyCode unlockButton;

	public Transform useDoorPos;
	public bool facingDoor = false;

	[Space (30)]
	public GameObject baloonCreatePrefab;
	public GameObject baloonCreate;
	public Texture keyTexture;

	[Space (30)]
	public GameObject keyUsed_CreatePrefab;

	[Space (30)]
	public bool rememberDoorState = false;
	public string saveString;
	
	/// <summary>
	/// Builds the open jingle only when no openTune is assigned. It adds a PlayRandomSound with a
	/// single new AudioSource whose clip comes from Resources, so it will not play on start and is
	/// played later by FixedUpdate when a key is used.
	/// </summary>
	public virtual void LoadResources ()
	{
		if (openTune == null)
		{
			openTune = gameObject.AddComponent<PlayRandomSound>();
			AudioSource[] soundList = new AudioSource[1];
			
			AudioSource soundOne = gameObject.AddComponent<AudioSource>();
			soundOne.playOnAwake = false;
			soundList[0] = soundOne;
			
			openTune.soundList = soundList;
			openTune.playOnStart = false;
			openTune.delay = 1.0f;
			
			soundOne.clip = (AudioClip) Resources.Load("Audio/Jingles/Open Door Tune", typeof(AudioClip));
		}
	}

	// Use this for initialization
	public virtual void Start ()
	{
		// Fills in missing references from Resources and instantiates the key balloon if needed.
		// Start runs before FixedUpdate, so the door-state restore at the end takes effect on the
		// first physics step.
		if (keyUsed_CreatePrefab == null)
			keyUsed_CreatePrefab = (GameObject) Resources.Load("Prefabs/GUI/Baloons/For Cat/Baloon Thumbs Up Create_Cat", typeof(GameObject));	
		
		if (loadResources)
			LoadResources ();

				// Baloon that spawns if this door requires a key.
		if (requiresKey)
		{
			if (baloonCreate == null)
			{
				if (baloonCreatePrefab == null)
					baloonCreatePrefab = (GameObject) Resources.Load("Prefabs/GUI/Baloons/For Player/Baloon Key Create", typeof(GameObject));
				
				if (baloonCreatePrefab != null)
				{
					baloonCreate = (GameObject) Instantiate(baloonCreatePrefab);
					baloonCreate.transform.position = transform.position;
				}
			}
		}
		
		// Parse key textures.
		if (baloonCreate != null)
		{
			// Only keyNumber 0 and 71 load a texture. Any other number leaves keyTexture as
			// assigned in the inspector, possibly null.
			switch (keyNumber)
			{
			case (0):
				keyTexture = (Texture) Resources.Load("Textures/Misc/Keys/Key Gold", typeof(Texture));
				break;		
			case (71):
				keyTexture = (Texture) Resources.Load("Textures/Misc/Keys/Griffin Key", typeof(Texture));
				break;
			}
			
			// Gives the balloon's PrefabGenerator exactly one texture swap, aimed at the child
			// named "Key Icon Mesh". Any earlier changeTexture entries are replaced.
			PrefabGenerator genR = baloonCreate.GetComponent<PrefabGenerator>();
			genR.changeTexture = new PrefabGen_ChangeTexture[1];
			genR.changeTexture[0] = new PrefabGen_ChangeTexture();
			genR.changeTexture[0].newTexture = keyTexture;
			genR.changeTexture[0].objName = "Key Icon Mesh";
		}
		
		if (autoFindComponent)
		{	
			// Find player controller.
			GetPlayer ();
			
			if (doorCollider == null)
				doorCollider = GetComponent<Collider>();
			
			if (triggerAnimation == null)
				triggerAnimation = GetComponent<TriggerAnimation>();

			// Open door area finder.
			if (openArea.size.magnitude == 0)
			{
				openArea.center = transform.position;
				openArea.size = new Vector3(4, 5, 3);
			}
		}
		
		// GetKey runs only on steps where getKeyTimer reports current. An unset every value falls
		// back to 3.0.
		if (getKeyTimer.every == 0)
			getKeyTimer.every = 3.0f;

		if (rememberDoorState)
		{
			HoldGlobalValues globalValues = FindObjectOfType(typeof(HoldGlobalValues)) as HoldGlobalValues;
			
			if (globalValues != null)
			{
				// The key is "Game " + currentGame + " - " + saveString, for example "Game 2 -
				// Cellar". A stored 1 sets opening with doorAnimationTime still 0, so the first
				// FixedUpdate fires the door animation without moving the player. GetInt returns 0
				// when the key is missing, which leaves the door closed.
				int doorState = PlayerPrefs.GetInt ("Game " + globalValues.currentGame + " - " + saveString);
				
				if (doorState == 1)
					opening = true;
			}
		}
	}

	// Find player if he's not found.
	public virtual void GetPlayer ()
	{
		// If no object has the tag, the previously found player is kept and its components are
		// searched again.
		GameObject player = GameObject.FindGameObjectWithTag(playerTag);
		
		if (player != null)
			this.player = player.transform;
		
		if (this.player != null)
		{
			playerController = (ControllerInput) this.player.GetComponentInChildren ( typeof(ControllerInput) );
	
			pickRB = (PickUpRigidbody) this.player.GetComponentInChildren ( typeof (PickUpRigidbody) );

			playerMeleeAttack = (MeleeAttack) this.player.GetComponentInChildren ( typeof(MeleeAttack) );

			// Picks the first PlayStillAnimation under the player whose GameObject name contains
			// "open door", ignoring case. useCharOpenAnim, when set, replaces its clip.
			PlayStillAnimation[] allPlayStillAnimations = this.player.GetComponentsInChildren<PlayStillAnimation>() as PlayStillAnimation[];
			for (int i = 0; i < allPlayStillAnimations.Length; i++)
				if (allPlayStillAnimations[i].gameObject.name.ToLower().Contains("open door"))
				{
					playerAnimation = allPlayStillAnimations[i];
					break;
				}

			if (useCharOpenAnim != null)
				playerAnimation.stillAnimation = useCharOpenAnim;
		}
	}

	// Find nearest key.
	public virtual void GetKey ()
	{
		// Keeps the closest Key whose keyNumber matches this door. On equal distances the first
		// one found wins, and with no match key becomes null, which makes a key-locked door refuse
		// to open.
		Key[] allKeys = FindObjectsOfType<Key> ();
		
		GameObject nearestKey = null;
		float distanceToNearestKey = 0.0f;
		
		for (int i = 0; i < allKeys.Length; i ++)
		{
			// Skip to next item if this key isn't the key for this lock.
			if (allKeys[i].keyNumber != keyNumber) { continue; }
			
				if (nearestKey == null)
				{
					nearestKey = allKeys[i].gameObject;
					distanceToNearestKey = Vector3.Distance (transform.position, nearestKey.transform.position);
				}
				else
				{
					float currentDistanceToNearestKey = Vector3.Distance (allKeys[i].transform.position, transform.position);

					if (currentDistanceToNearestKey < distanceToNearestKey)
					{
						nearestKey = allKeys[i].gameObject;
						distanceToNearestKey = currentDistanceToNearestKey;					
					}
				}
		}
		
		key = nearestKey;
	}

	public virtual void FixedUpdate ()
	{
		// fc is only compared with the player animation flag at the end of this method.
		bool fc = true;
	
		// Open door using keyboard button.
		if (Input.GetKeyDown (unlockButton) && openArea.Contains (player.position))
		{
			// The unlock button clears requiresKey for good, so from then on this door never needs
			// a key.
			requiresKey = false;
			openDoor = true;
		}
	
		// Get all keys.
		getKeyTimer.Update ();
		if (getKeyTimer.current)
			GetKey ();
		
		// Find player.
		if (player == null)
			GetPlayer ();
		if (player == null)
			return;
		
		// Use either door position or object position.
		Vector3 doorPosition = transform.position;
		if (useDoorPos != null)
			doorPosition = useDoorPos.position;
		
		// Check if player is facing door.
		facingDoor = (Mathf.Sign (player.localScale.x) == Mathf.Sign (player.position.x - doorPosition.x));

		// Check if player is holding correct key.
		bool playerHasKeyInHand = false;
		// The held key is recognised by comparing the picked object's parent with the key
		// GameObject, not the picked object itself.
		if (key != null && pickRB != null && pickRB.pickedObject != null && pickRB.pickedObject.transform.parent != null && 
			pickRB.pickedObject.transform.parent.gameObject == key)
			playerHasKeyInHand = true;
		
		// Check if player wants to open door, and player and door are facing eachother.
		// OR open door due to external input.
		if (playerController != null && playerController.inputButtonA.down)
		{
			bool pickedUpObject = false;
			bool pickingUpCheck = false;
			
			if (playerMeleeAttack != null)
			{
				playerMeleeAttack.FindNearestEnemyInFront ();
				
				if (playerMeleeAttack.attackTargets != null && playerMeleeAttack.attackTargets.Length > 0)
					pickingUpCheck = true;
			}
			
			// Player isn't ready to pick up object.
			if (pickRB != null)
				pickedUpObject = pickRB.PickUpCheck ();
			
			// The door request is made only when the button press did not pick anything up and
			// melee found no target in front. An external check skips the facing, area and
			// not-yet-opened tests.
			if (!pickedUpObject && !pickingUpCheck)
			if (openCheckExternally || (player != null && facingDoor && openArea.Contains (player.position) && !alreadyOpened))
			{
				if (pickRB.isPickingUp)
					pickRB.Drop ();
				
				openDoor = true;
				
				if (playerMeleeAttack != null)
					playerMeleeAttack.disableFireballUntil = Time.time + 0.5f;
			}
		}
		// Cleared every step, so a request from OpenCheck lasts only one physics step.
		openCheckExternally = false;
		
		
		if (openDoor)
		{
			// Consumed at once, so each request is handled a single time.
			openDoor = false;
			
			bool dontOpenDoor = false;
			
			// Check if door keys is required.
			if (requiresKey)
			{	
				// Door requires key, but key or key in hand is equal to null/false.
				// Dont open door.
				if (key == null || !playerHasKeyInHand)
					dontOpenDoor = true;
				else // Player does have key in hand, and key is set, open door.
				{
					// The key is dropped first, then told to fade and destroy itself. The
					// thumbs-up balloon and the jingle mark the unlock.
					pickRB.Drop ();
					key.GetComponentInChildren<FadeAndDestroy>().beginDestroy = true;
					
					if (keyUsed_CreatePrefab != null)
					{
						GameObject instance = (GameObject) Instantiate(keyUsed_CreatePrefab);
						instance.transform.position = transform.position;
					}
					
					// Play door open sound/tune.
					if (openTune != null)
						openTune.Play ();
					
					Debug.Log ("Key Used.");
				}
			}
			
			// dontOpenDoor is only ever set under requiresKey, so this passes when no key is
			// needed or the key was just used.
			if (!requiresKey || !dontOpenDoor)
			{
				if (player != null && openArea.Contains (player.position))
				{
					// Play door open animation.
					opening = true;
					
					// Disable door collider.
					if (doorCollider != null)
						doorCollider.enabled = false;
					
					// Play still animation to player.
					if (playPlayerAnim)
						playerAnimation.animationPlay.current = true;
					
					// Starts the delay before the door animation. Clearing alreadyOpened re-arms
					// the trigger below.
					doorAnimationTime = Time.time + doorAnimationDelay;
					alreadyOpened = false;
				}
				
				// The opened state is saved even when the player is outside openArea and the door
				// did not start opening.
				if (rememberDoorState)
				{
					HoldGlobalValues globalValues = FindObjectOfType(typeof(HoldGlobalValues)) as HoldGlobalValues;
					
					if (globalValues != null)
						PlayerPrefs.SetInt ("Game " + globalValues.currentGame + " - " + saveString, 1);
				}
			}
		}
		
		// Move player forward to be on center of door.
		if (player != null && opening)
		{
			if (Time.time < doorAnimationTime)
			{
				
				// Set player relative to this objects position.
				if (!xPositionRelative)
				{
					// Each step closes part of the gap to the target x. With setPositionSpeed 5
					// and a step of 0.02, t = 0.1, so 10% of the remaining distance is covered.
					// This happens only until doorAnimationTime.
					float startPos = Mathf.Lerp (player.position.x, xPositionPlayer, Time.deltaTime * setPositionSpeed);
					Vector3 pp = player.position;
					pp.x = startPos;
					player.position = pp;
				}
				else
				{
					float adjustPos = Mathf.Lerp (player.position.x, transform.position.x + xPositionPlayer, 
						Time.deltaTime * setPositionSpeed);
					Vector3 pp = player.position;
					pp.x = adjustPos;
					player.position = pp;
				}
			}
		}

		// Play door open animation and reset unlock time.
		if (opening && Time.time > doorAnimationTime && !alreadyOpened)
		{
			// Fires once per opening: alreadyOpened blocks repeats and also blocks further button
			// and OpenCheck openings.
			triggerAnimation.play = true;	
			alreadyOpened = true;
			openTime = Time.time;
		}
		
		// While the player's open-door animation flag is set, x is nudged by the curve value at
		// the animation's elapsed time. Example: curve 0.5, step 0.02 and multiply 2 give +0.02
		// per step.
		if (player != null && playerAnimation.animationPlay.current == fc)
		{
			// Move player back slightly, to counteract for
			// the characters inner void while opening the door.
			float curveV = moveBackCurve.Evaluate(Time.time - playerAnimation.animationStartTime) * Time.deltaTime;
			curveV *= moveBackCurve_Multiply;
			
			float movePlayerX = player.position.x + curveV;
			Vector3 pm = player.position;
			pm.x = movePlayerX;
			player.position = pm;
		}

	}

	/// <summary>
	/// Repeats the area, facing and not-yet-opened tests using facingDoor from the last
	/// FixedUpdate. On success it queues an external open for the next step and returns true.
	/// </summary>
	public virtual bool OpenCheck()
	{
		if (player != null && openArea.Contains(player.position) && !alreadyOpened && facingDoor)
		{
			openCheckExternally = true;
			return true;
		}
		
		return false;
	}
	
	public virtual void OnDrawGizmosSelected()
	{
	}
	
}
