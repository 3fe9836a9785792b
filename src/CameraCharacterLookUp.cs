/*
 * Raises or lowers this object's local height depending on whether the tagged character's LookUp
 * component reports looking up. The character is searched by tag at Start and again whenever the
 * reference is null. Each LateUpdate advances the smoothed offset, sets its next target and
 * duration, and then writes it into localPosition.y.
 */
using UnityEngine;

[System.Serializable]
public class CameraCharacterLookUp : MonoBehaviour {

	public ApplyMode applyMode;
	public string characterTag = "Player";
	public Transform character;
	public LookUp lookUp;

	public FloatSmoothDamp heightOffset;
	public float lookUpTime = 4.0f;
	public float lookDownTime = 1.0f;
	public float lookUpOffset = 2.0f;
	public float defaultYOffset = 0.5f;

	public virtual void  Start () {
		GetPlayer ();
	}

	public virtual void  GetPlayer (){
		GameObject newCharacter;
		newCharacter= GameObject.FindGameObjectWithTag(characterTag);

		if(newCharacter != null){
			character = newCharacter.transform;
			lookUp = (LookUp) character.GetComponentInChildren(typeof(LookUp));
		}
	}

	public virtual void  LateUpdate (){
		if(character == null)
			GetPlayer();
		heightOffset.SmoothDamp();

		if(lookUp != null){
			if(lookUp.lookingUp.current){
				heightOffset.time = lookUpTime;
				heightOffset.target = lookUpOffset;
			}
			else{
				heightOffset.time = lookDownTime;
				heightOffset.target = defaultYOffset;
			}
		}

		// Additive mode adds the offset on every frame, so the height keeps growing while the
		// offset is nonzero; an offset of 0.5 raises y by 0.5 per frame.
		if(applyMode == ApplyMode.additive){
			float newHeight = transform.localPosition.y + heightOffset.current;
			Vector3 newPos = transform.localPosition;
			newPos.y = newHeight;
			transform.localPosition = newPos;
		}

		// Absolute mode replaces y with the offset's current value.
		if(applyMode == ApplyMode.absolute){
			float newHeight = heightOffset.current;
			Vector3 newPos = transform.localPosition;
			newPos.y = newHeight;
			transform.localPosition = newPos;
		}

	}

}
