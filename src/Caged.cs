/*
 * Marks a character as caged. While isCaged is true, each frame pushes the face's help request and
 * the sweat effect 0.3 seconds ahead, so both lapse shortly after release. When isCaged changes
 * from true to false, the uncage tune plays and the party's charSaved flag is set. To skip loading
 * the audio, Caged_NoLoad must run before Start.
 */
using UnityEngine;

[System.Serializable]
public class Caged : MonoBehaviour {
	
	public bool 			loadResources	= true;
	
	[Space(30)]

	public bool				isCaged;
	
	public bool				wasCaged;
	
	[Space(30)]

	public FaceAnim			faceAnim;
	
	public SweatDropsParticles sweat;
	
	[Space(30)]

	public bool				cry = true;
	
	public bool				askHelp = true;
	
	[Space(30)]

	public AudioSource 		uncageAudio;

	public virtual void Caged_NoLoad () {
		loadResources = false;
	}
	
	public virtual void LoadResources () {
		// Loads the tune only when no source is assigned.
		if ( !uncageAudio ) {
			uncageAudio = gameObject.AddComponent<AudioSource>();
			uncageAudio.clip = Resources.Load("Audio/Jingles/Cage Success Tune", typeof(AudioClip)) as AudioClip;		
		}
	}
	
	public virtual void Start () {
		if ( loadResources )
			LoadResources();
		
		faceAnim = GetComponentInChildren<FaceAnim>();
		sweat = GetComponentInChildren<SweatDropsParticles>();
	}
	
	public virtual void Update () {
		if ( isCaged ) {
			if ( faceAnim && askHelp ) {
				faceAnim.askHelpUntil	= Time.time + 0.3F;
			}

			if (sweat && cry) {
				sweat.forceSweatDropUntil = Time.time + 0.3F;
			}
		}
		
		// Because wasCaged follows the last seen value, the release handling runs once per change
		// from caged to free and never on becoming caged.
		if ( isCaged != wasCaged) {
			if ( !isCaged ) {
				
				if ( uncageAudio ) {
					uncageAudio.Play();
				}
				
				CharacterParty party	= null;
				
				party	= GetComponentInChildren<CharacterParty>();
				
				if ( party ) {
					party.charSaved.current = true;
				}	
			}

			wasCaged	= isCaged;
		}
	}

	public virtual void Main () {}
}
