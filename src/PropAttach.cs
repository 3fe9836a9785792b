/*
 * Attaches a prop to a bone of a nearby character and keeps it there. Each LateUpdate, while no
 * bone is attached and getTimer.current is true, FindSuitableChar scans objects carrying any
 * charTag within detectRange. It picks the closest transform whose name contains the bone name and
 * hands it to Parent or, failing that, Follow, then registers the prop renderer with the
 * character's UnderWater and SideDetection components. If boneName yields nothing, altBoneNames
 * are tried in order, and FindBoneForChar is a direct path for a known character that skips the
 * range search. Once a character renderer is known, its colour can be copied to the prop every
 * frame.
 */
using UnityEngine;

[System.Serializable]
public class PropAttach : MonoBehaviour {

	[Space(30)]
	public Parent parent;
	public bool linkedDUseParent = true;
	public LinkedDestroy linkedD;

	[Space(30)]
	public Follow follow;

	[Space(30)]
	public Renderer rend;

	[Space(30)]
	public Timer getTimer;
	public string[] charTag;
	public bool tagsParent;
	public string boneName;
	public string[] altBoneNames;

	public bool requireParentName;
	public string parentName;

	public float detectRange = 1.5f;

	public bool matchColor;
	public string colorProp = "_Color";
	public string charColorProp = "_Color";

	[Space(30)]
	public Transform boneAttach;
	public Transform character;
	public Renderer charRend;

	[Space(30)]
	public AffectSecondaryAnim[] affectSecondaryAnim;

	[Space(30)]
	public bool registerUnderwaterRend = true;

	[Space(30)]
	public bool sideDetectIgnoreOwn = true;

	/// <summary>
	/// Takes the first transform in the character's hierarchy whose name contains boneName,
	/// ignoring case; boneAttach keeps its previous value when nothing matches. Unlike
	/// FindSuitableChar, it fetches Follow and Parent itself when the fields are null, and it
	/// configures both when both are present.
	/// </summary>
	public virtual void FindBoneForChar (Transform tgtCharacter){
		character = tgtCharacter;
		Transform[] charTransforms = tgtCharacter.GetComponentsInChildren<Transform>();
		for (int i = 0; i < charTransforms.Length; i++)
			if (charTransforms[i].name.ToLower().Contains(boneName.ToLower())){
				boneAttach = charTransforms[i];
				break;
			}
	
		if (boneAttach != null){
			if (follow == null) follow = GetComponent<Follow>();
			if (follow != null){
				follow.target = boneAttach;
				follow.rootCharacter = character;
			}

			if (parent == null) parent = GetComponent<Parent>();
			if (parent != null){
				parent.target = boneAttach;
				parent.Apply(boneAttach);
			}
		}

		// charRend is the first Renderer under the character and is the colour source that
		// LateUpdate reads when matchColor is on.
		if (character != null) charRend = character.GetComponentInChildren<Renderer>();
	}

	/// <summary>
	/// Keeps the transform nearest this prop among those whose names contain useBoneName. Only a
	/// strictly smaller distance replaces the current pick, so ties keep the earlier one; for
	/// example, bones at 0.4 and 0.9 in two characters select the 0.4 one and its character.
	/// character changes only when a match is found, while boneAttach is always overwritten,
	/// possibly with null.
	/// </summary>
	public virtual void FindSuitableChar (string useBoneName){
		Transform closestBone = null;
		float dist = 0;

		for (int i = 0; i < charTag.Length; i++){
			GameObject[] foundChars = GameObject.FindGameObjectsWithTag(charTag[i]);
			for (int j = 0; j < foundChars.Length; j++){
				if (Vector3.Distance(transform.position, foundChars[j].transform.position) <= detectRange){

					Transform[] charTransforms = null;
					// With tagsParent the tag sits on a child, so the whole hierarchy under its
					// parent is searched and that parent becomes the character.
					if (tagsParent) charTransforms = foundChars[j].transform.parent.GetComponentsInChildren<Transform>();
					else charTransforms = foundChars[j].GetComponentsInChildren<Transform>();

					for (int k = 0; k < charTransforms.Length; k++){
						// Restricts matches to transforms whose direct parent's name contains
						// parentName; a transform with no parent is skipped.
						if (requireParentName){
							if (charTransforms[k].parent == null) continue;
							if (!charTransforms[k].parent.name.ToLower().Contains(parentName.ToLower())) continue;
						}
						if (charTransforms[k].name.ToLower().Contains(useBoneName.ToLower()))
							if (closestBone == null){
								closestBone = charTransforms[k];
								dist = Vector3.Distance(transform.position, closestBone.position);
								if (tagsParent) character = foundChars[j].transform.parent;
								else character = foundChars[j].transform;
							}
							else {
								float newDist = Vector3.Distance(transform.position, charTransforms[k].position);
								if (newDist < dist){
									closestBone = charTransforms[k];
									dist = newDist;
									if (tagsParent) character = foundChars[j].transform.parent;
									else character = foundChars[j].transform;
								}
							}
					}
				}
			}
		}
	
		boneAttach = closestBone;

		if (character != null) charRend = character.GetComponentInChildren<Renderer>();
	
		if (boneAttach != null){
			if (linkedD != null && linkedDUseParent){
				linkedD.enabled = true;
				linkedD.otherObject = boneAttach.gameObject;
			}

			// Parent takes precedence, and Follow is set up only when there is no Parent
			// component.
			if (parent != null){
				parent.Apply(boneAttach);

				// For each entry, every transform under the bone whose name contains
				// parentBoneName, plus all transforms beneath it, gets that entry's addLocalOffset
				// on its SecondaryAnimation; later entries overwrite earlier ones on shared bones.
				if (affectSecondaryAnim != null && affectSecondaryAnim.Length > 0){
					Transform[] charTransforms = boneAttach.GetComponentsInChildren<Transform>();
					for (int i = 0; i < affectSecondaryAnim.Length; i ++)
						for (int j = 0; j < charTransforms.Length; j ++)
							if (charTransforms[j].name.ToLower().Contains(affectSecondaryAnim[i].parentBoneName.ToLower())){
								Transform[] affectedBones = charTransforms[j].GetComponentsInChildren<Transform>();
								for (int k = 0; k < affectedBones.Length; k ++){
									SecondaryAnimation secondary = affectedBones[k].GetComponent<SecondaryAnimation>();
									
									if (secondary != null) secondary.addLocalPosOffset = affectSecondaryAnim[i].addLocalOffset;
								}
							}
				}
			}
			else if (follow != null){
				follow.target = boneAttach;
				follow.rootCharacter = character;
			}

			// character is non-null here because it is assigned together with every non-null
			// closestBone.
			if (registerUnderwaterRend){
				UnderWater underWater = character.GetComponentInChildren<UnderWater>();
				if (underWater != null) underWater.AddPropRend(rend);
			}

			if (sideDetectIgnoreOwn){
				SideDetection sideDetect = character.GetComponentInChildren<SideDetection>();
				if (sideDetect != null) sideDetect.IgnoreOwn();
			}
		}
	}

	public virtual void OnDrawGizmosSelected (){
	}

	/// <summary>
	/// Component references are fetched here, overwriting anything set in the Inspector, and a zero
	/// interval for getTimer falls back to .1.
	/// </summary>
	public virtual void Start (){
		rend = GetComponentInChildren<Renderer>();

		parent = GetComponent<Parent>();
		follow = GetComponent<Follow>();
		linkedD = GetComponent<LinkedDestroy>();

		if (getTimer.every == 0) getTimer.every = .1f;
	}

	public virtual void LateUpdate (){
		getTimer.Update();

		// The search runs only while nothing is attached, so a found bone is kept; alternatives
		// are tried in array order, and the first that yields a bone wins.
		if (getTimer.current && boneAttach == null){
			FindSuitableChar(boneName);

			if (boneAttach == null){
				for (int i = 0; i < altBoneNames.Length; i++){
					FindSuitableChar(altBoneNames[i]);
					if (boneAttach != null) break;
				}
			}
		}

		// Reading rend.material gives this renderer its own material instance, and that instance's
		// colour is set every frame.
		if (matchColor && charRend != null && rend != null) rend.material.SetColor(colorProp, charRend.material.GetColor(charColorProp));
	}
}
