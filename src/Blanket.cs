/*
 * Keeps the sleep clip at full weight until the player's matching PlayStillAnimation reports that
 * it toggled, then fires the wake trigger and fades the sleep clip out. Lookup of that animation
 * is retried each frame until it succeeds, so the player may appear after this object.
 */
using UnityEngine;

[System.Serializable]
public class Blanket : MonoBehaviour {

	public AnimationClip	sleepAnimation;

	public TriggerAnimation wakeAnimationTrigger;
	
	public PlayStillAnimation prosperoWakeUpAnimation;

	public string			playerTag	= "Player";
	
	public string			sleepObjName = "Sleep Behaviour";

	public bool				wokeUp;

	public Animation		animationComp;

	public virtual void Start () {
		GetProsperoWakeUpAnim();
		
		animationComp = GetComponent<Animation>();
	
		animationComp[sleepAnimation.name].enabled = true;
		animationComp[sleepAnimation.name].weight = 1;

		wakeAnimationTrigger	= GetComponent<TriggerAnimation>();
	}

	public virtual void GetProsperoWakeUpAnim () {
		var	player = GameObject.FindGameObjectWithTag( playerTag );
		
		if ( player ) {
			var playStillAnimationArray = player.GetComponentsInChildren<PlayStillAnimation>();
			
			for ( var i = 0 ; i < playStillAnimationArray.Length ; i ++ ) {
				// Case-insensitive substring match on the object name; the first match wins.
				if ( playStillAnimationArray[i].gameObject.name.ToLower().Contains( sleepObjName.ToLower() ) ) {
					prosperoWakeUpAnimation = playStillAnimationArray[i];
					
					break;
				}
			}
		}
	}

	public virtual void Update () {
		if ( !prosperoWakeUpAnimation ) {
			GetProsperoWakeUpAnim();
		
			return;
		}

		// wokeUp is never cleared, so the fade continues after the toggle ends.
		if ( prosperoWakeUpAnimation.animationPlay.toggledTrue ) {
			wakeAnimationTrigger.play = true;
			
			wokeUp = true;
		}

		if ( wokeUp ) {
			// Each frame moves the weight a fraction deltaTime toward 0. At 60 fps, a weight of 1
			// becomes about 0.983, so it approaches 0 without reaching it.
			animationComp[sleepAnimation.name].weight = Mathf.Lerp( animationComp[sleepAnimation.name].weight, 0, Time.deltaTime );
		}
	}

	public virtual void Main () {}
}
