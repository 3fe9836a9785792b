/*
 * Plays a sleep-then-wake intro on the object tagged playerTag. Update keeps looking for that
 * object until it is found; GetPlayer then parents this object to it, caches its components and
 * turns off blinking, LookUp and ProsperoEnterLevel. While the character sleeps, the controller
 * FadeOut is kept visible. Pressing A or B stops the sleep loop, starts sweat and a sound, then
 * forces input left until the side flips, which sets wokenUp and re-enables LookUp. Eye and mouth
 * frames follow the sleep and wake-up animations, and instantWakeUp skips straight to the awake
 * state.
 */
using UnityEngine;

[System.Serializable]
public class ProsperoWakeUp : MonoBehaviour {

	public GameObject player;
	public string playerTag = "Player";

	public PlayLoopAnimation sleepAnimation;
	public PlayStillAnimation wakeUpAnimation;

	public ControllerInput controller;

	public float wakeUpTime;
	public float lookLeftTime;
	public bool requireLeftTurn;

	public bool wokenUp;

	public SideMovement sideMovement;

	public bool dontFadeController = true;
	public FadeOut controllerFadeOut;
	public string controllerName = "Controller";

	public bool applySweatDrops;
	public SweatDropsParticles sweat;
	public float sweatDuration;

	public UVFrameGroups frameGroups;

	public FaceAnim blink;
	
	public LookUp lookUp;

	public ProsperoEnterLevel enterLevel;

	public string soundName = "Voice C";
	public AudioSource sound;
	
	public bool playedSleepAnims;
	
	public bool instantWakeUp;

	/// <summary>
	/// Sets the awake state without the left turn, sound or sweat; Update calls it once player is
	/// found and then marks the sleep animation as started so that it is not restarted.
	/// </summary>
	public virtual void InstantWakeUp (){
		requireLeftTurn = false;
		wokenUp = true;
		lookUp.enabled = true;

		frameGroups.SetFrame("Eyes","Open");
		frameGroups.SetFrame("Mouth","Closed");

		sleepAnimation.InstantCutAnim();
	}
	
	public virtual void GetPlayer (){
		player = GameObject.FindGameObjectWithTag (playerTag);
		if (player != null){
			// Moves to the player's position before parenting, so this object sits at the player's
			// origin.
			transform.position = player.transform.position;

			transform.parent = player.transform;

			sideMovement = player.GetComponentInChildren<SideMovement>();
			controller = player.GetComponentInChildren<ControllerInput>();

			blink = player.GetComponentInChildren<FaceAnim>();
			// blink is used without a null check here and in Update, so the player hierarchy must
			// contain a FaceAnim.
			blink.enabled = false;

			sweat = player.GetComponentInChildren<SweatDropsParticles>();

			frameGroups = player.GetComponentInChildren<UVFrameGroups>();

			lookUp = player.GetComponentInChildren<LookUp>();
			if (lookUp != null) lookUp.enabled = false;
			
			enterLevel = player.GetComponentInChildren<ProsperoEnterLevel>();
			if (enterLevel != null) enterLevel.cancel = true;
			
			AudioSource[] sounds = player.GetComponentsInChildren<AudioSource>();
			// When several AudioSources share soundName, the last one in hierarchy order is kept.
			for (int i = 0; i < sounds.Length; i++)
				if (sounds[i].name == soundName) sound = sounds[i];
		}
	}

	public virtual void Start (){
		GetFadeOutController();
		// Runs after the name search and, only if it found nothing, takes whatever FadeOut is found
		// first.
		if (controllerFadeOut == null) controllerFadeOut = (FadeOut) UnityEngine.Object.FindObjectOfType(typeof(FadeOut));
	}
	
	public virtual void GetFadeOutController (){
		FadeOut[] fadeOuts = UnityEngine.Object.FindObjectsOfType<FadeOut>();
		for (int i = 0; i < fadeOuts.Length; i++)
			if (fadeOuts[i].gameObject.name == controllerName){
				controllerFadeOut = fadeOuts[i];
				break;
			}
	}

	public virtual void Update (){
		if (player == null) GetPlayer();

		if (instantWakeUp && player != null){
			InstantWakeUp();
			instantWakeUp = false;
			playedSleepAnims = true;
		}

		if (player != null){
			if (!playedSleepAnims){
				sleepAnimation.animationPlay.current = true;
				playedSleepAnims = true;
			}
			if (dontFadeController && controllerFadeOut == null) GetFadeOutController();
			
			if (!wokenUp){
				// Pushes showUntil one second ahead every frame, so the FadeOut stays shown for as
				// long as the sleep lasts.
				if (controllerFadeOut != null && dontFadeController) controllerFadeOut.showUntil = Time.time + 1;
				if (controller.inputButtonA.down || controller.inputButtonB.down){
					sleepAnimation.animationPlay.current = false;
					wakeUpTime = Time.time;
					requireLeftTurn = true;
					sweat.forceSweatDropUntil = Time.time + sweatDuration;
					sound.Play();
				}

				// wakeUpTime is the press time, so this starts on a later frame; input X is held
				// at -1 while currentSide is positive, and once it is zero or negative the wake-up
				// completes.
				if (requireLeftTurn && Time.time > wakeUpTime){
					if (sideMovement.currentSide > 0) controller.inputAxis.current.x = -1;
					else {
						requireLeftTurn = false;
						wokenUp = true;
						lookUp.enabled = true;
					}
				}
			}
			
			if (frameGroups != null){
				if (sleepAnimation.animationPlay.current) frameGroups.SetFrame("Eyes","Sleep");
				if (wakeUpAnimation.animationPlay.current){
					frameGroups.SetFrame("Eyes","Worried");
					frameGroups.SetFrame("Mouth","Worried");
				}
				// When wakeUpAnimation's animationPlay reports toggledFalse, the mouth closes and
				// blinking resumes.
				if (wakeUpAnimation.animationPlay.toggledFalse){
					frameGroups.SetFrame("Mouth","Closed");
					blink.enabled = true;
				}
			}
		}
	}
}
