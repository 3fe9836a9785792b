/*
 * Plays a sprite-sheet animation by advancing a fractional frame at playSpeed frames per second
 * and handing its floor to SpriteSheetUV each frame. When togglePlay is set, toggleTimer's A and B
 * toggles start and stop playback, optionally snapping to stopFrame and starting or stopping the
 * audio. The playing state is copied to every listed RigidbodyForceBound.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(SpriteSheetUV))]
public class SpriteSheetLoop : MonoBehaviour {
	public bool playing = true;
	public float playSpeed;
	public float timeStart;
	public SpriteSheetUV spriteSheetUVScript;
	public float currentFrame;
	public int frameCount;
	
	[Space(30)]
	public bool togglePlay;
	public TimerToggle toggleTimer;
	public bool useStopFrame;
	public int stopFrame;
	
	[Space(30)]
	public AudioSource playing_Audio;
	
	[Space(30)]
	public RigidbodyForceBound[] playing_RBForceBounds;	//Turn on Rigidbody Effects. Local bounds. Assuming they are in 'Play' state rather shut off by when playing == false
	
	
	public virtual void Start () {
		timeStart = Time.time;
		spriteSheetUVScript = GetComponent<SpriteSheetUV>();
	}
	
	public virtual void Update () {
		if ( togglePlay ) {
			toggleTimer.Update();
			if ( toggleTimer.A.toggledTrue ) {
				playing = true;
				if ( playing_Audio != null )
					playing_Audio.Play();
			}
			if ( toggleTimer.B.toggledTrue ) {
				playing = false;
				if ( useStopFrame )
					currentFrame = stopFrame;
				if ( playing_Audio != null )
					playing_Audio.Stop();
			}

		}
		if ( playing ) {
			currentFrame += Time.deltaTime * playSpeed;
			// Wraps within frameCount: with 64 frames, 63.8 + 0.48 gives 64.28 % 64 = 0.28, which
			// is shown as frame 0.
			currentFrame %= frameCount;	//0 to 63 frames : 64 total frames
		}
		
		spriteSheetUVScript.currentFrame = Mathf.FloorToInt(currentFrame);
		
		if ( playing_RBForceBounds != null ) {
			for ( int x = 0 ; x < playing_RBForceBounds.Length ; x++ )
				playing_RBForceBounds[x].forceEnabled = playing;
		}
	}
}
