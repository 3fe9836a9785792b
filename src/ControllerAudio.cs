/*
 * Plays one sound on the frame that button A of the sibling ControllerInput goes down, and another
 * for button B.
 */
using UnityEngine;

[System.Serializable]
public class ControllerAudio : MonoBehaviour {

	public ControllerInput input;
	public AudioSource buttonASound;
	public AudioSource buttonBSound;
	
	

	public virtual void  Start (){
		input = GetComponent<ControllerInput>();
	}
	
	public virtual void  Update (){
		
		if ( input.inputButtonA.down )
			buttonASound.Play();
		
		if ( input.inputButtonB.down )
			buttonBSound.Play();
	}

	
}
