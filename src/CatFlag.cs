/*
 * Drives a flag that drops into view in a level GUI and shows which of a level's three cats were
 * saved and whether the level was completed. As a serializable plain class it runs only when an
 * owner calls Update each frame and supplies startScreen and levelID. When show turns true,
 * SetFlagObject picks a prefab from the level's saved cats, parents it under animComp's transform
 * and sets material 1's alpha from completion, then SetCatFaceTexture fills face materials unless
 * prefab combinations are used. animTimeControl scrubs the drop clips by normalized time after a
 * random delay, and flagIdleWeightControl blends an idle clip in past the drop's halfway point.
 */
using UnityEngine;

// Controls the cat flag in the level GUI's //

[System.Serializable]
public class CatFlag{
	public StartScreen startScreen;

	public AudioSource flagSound;

	[Space(30)]
	public ToggleBoolean show;
	public float showTime;
	public float showTimeVariation;
	public Animation animComp;
	public AnimationClip animClip;
	public FloatMoveTowards animTimeControl;

	[Space(30)]
	public GameObject flagPrefabFull;
	public GameObject flagPrefabTwoCats;
	public GameObject flagPrefabOneCat;
	public GameObject flagPrefabNoCats;

	[Space(15)]
	public bool usePrefabCombination;
	public GameObject flagPrefabTwoCats_AB;
	public GameObject flagPrefabTwoCats_AC;
	public GameObject flagPrefabTwoCats_BC;
	public GameObject flagPrefabOneCat_A;
	public GameObject flagPrefabOneCat_B;
	public GameObject flagPrefabOneCat_C;

	[Space(30)]
	public GameObject currentFlagPrefab;
	public Renderer rend;

	public Animation flagAnimComp;
	public string flagDropAnimName;
	public string flagIdleAnimName;
	public FloatLerp flagIdleWeightControl;

	public Texture cat1_Texture;
	public Texture cat2_Texture;
	public Texture cat3_Texture;

	public bool setHidden;
	public int levelID;
	public bool setCatFaceTexture;
	public bool setFlag;

	public virtual void Update(){
		show.Update();
		animTimeControl.MoveTowards();
		flagIdleWeightControl.Lerp();

		if(show.toggledTrue){
			// showTime is an absolute time: with showTimeVariation 0.5 the drop starts anywhere
			// from 0 to 0.5 seconds after the toggle.
			showTime = Time.time + Random.value * showTimeVariation;
			SetFlagObject();
			if(!usePrefabCombination) SetCatFaceTexture();
			flagSound.Play();
		}

		// setHidden may also be set from outside; either way the block below snaps the animation
		// back to its start and clears show in the same frame.
		if(show.toggledFalse) setHidden = true;

		// Only the target is set here; MoveTowards at the top of later frames moves current toward
		// 1.
		if(show.current && !(Time.time <= showTime))
			animTimeControl.target = 1.0f;

		if(setHidden){
			setHidden = false;

			animTimeControl.current = 0;
			animTimeControl.target = 0;
			show.current = false;
		}

		// Speed 0 freezes the clip so normalizedTime alone positions it, making
		// animTimeControl.current the playhead, from 0 (hidden) to 1 (fully dropped).
		animComp[animClip.name].speed = 0;
		animComp[animClip.name].enabled = true;
		animComp[animClip.name].weight = 1;
		animComp[animClip.name].normalizedTime = animTimeControl.current;

		if(currentFlagPrefab != null){
			// Unity compares a destroyed object as equal to null, so after SetFlagObject replaces
			// the prefab the Animation is looked up again on the new one.
			if(flagAnimComp == null) flagAnimComp = currentFlagPrefab.GetComponentInChildren<Animation>();

			if(flagAnimComp != null){
				flagAnimComp[flagDropAnimName].enabled = true;
				flagAnimComp[flagDropAnimName].weight = 1.0f;
				flagAnimComp[flagDropAnimName].normalizedTime = animTimeControl.current;

				flagAnimComp[flagIdleAnimName].enabled = true;
				// Layer 2 sits above the drop clip's default layer 0, so as the idle weight nears
				// 1 it takes over the pose.
				flagAnimComp[flagIdleAnimName].layer = 2;
				flagAnimComp[flagIdleAnimName].weight = flagIdleWeightControl.current;
				// Past the drop's halfway point the idle weight lerps toward 1; below it, as
				// during a reset to 0, the idle fades out.
				if(flagAnimComp[flagDropAnimName].normalizedTime > 0.5f) flagIdleWeightControl.target = 1.0f;
				else flagIdleWeightControl.target = 0f;
			}
		}
	}

	public virtual void SetFlagObject(){
		// amountSaved counts the saved flags, 0 to 3, and selects the prefab.
		int amountSaved = 0;

		bool catOneSaved = startScreen.levels[levelID].catOneSaved;
		bool catTwoSaved = startScreen.levels[levelID].catTwoSaved;
		bool catThreeSaved = startScreen.levels[levelID].catThreeSaved;

		if(startScreen.levels[levelID].catOneSaved) amountSaved++;
		if(startScreen.levels[levelID].catTwoSaved) amountSaved++;
		if(startScreen.levels[levelID].catThreeSaved) amountSaved++;

		// The previous flag is destroyed first so only one instance sits under animComp.
		if(currentFlagPrefab != null) Object.Destroy(currentFlagPrefab);

		if(!usePrefabCombination){
			switch(amountSaved){
				case 0: currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabNoCats, animComp.transform.position, animComp.transform.rotation); break;
				case 1: currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabOneCat, animComp.transform.position, animComp.transform.rotation); break;
				case 2: currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabTwoCats, animComp.transform.position, animComp.transform.rotation); break;
				case 3: currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabFull, animComp.transform.position, animComp.transform.rotation); break;
			}
		} else{
			// Each amountSaved test matches the number of true flags, so exactly one branch
			// assigns; e.g. cats one and three saved gives amountSaved 2 and flagPrefabTwoCats_AC.
			if(amountSaved == 3) currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabFull, animComp.transform.position, animComp.transform.rotation);
			
			if(amountSaved == 2){
				if(catOneSaved){
					if(catTwoSaved) currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabTwoCats_AB, animComp.transform.position, animComp.transform.rotation);
				}
				if(catOneSaved){
					if(catThreeSaved) currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabTwoCats_AC, animComp.transform.position, animComp.transform.rotation);
				}
				if(catTwoSaved){
					if(catThreeSaved) currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabTwoCats_BC, animComp.transform.position, animComp.transform.rotation);
				}
			}

			if(amountSaved == 1){
				if(catOneSaved) currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabOneCat_A, animComp.transform.position, animComp.transform.rotation);
				if(catTwoSaved) currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabOneCat_B, animComp.transform.position, animComp.transform.rotation);
				if(catThreeSaved) currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabOneCat_C, animComp.transform.position, animComp.transform.rotation);
			}

			if(amountSaved == 0) currentFlagPrefab = (GameObject)Object.Instantiate(flagPrefabNoCats, animComp.transform.position, animComp.transform.rotation);
		}

		// The flag is spawned at animComp's pose and then parented to it, so it follows the
		// animated transform.
		currentFlagPrefab.transform.parent = animComp.transform;

		rend =	currentFlagPrefab.GetComponentInChildren<Renderer>();

		// The first renderer found needs at least two materials; material 1 gets alpha 1 for a
		// completed level and 0 otherwise.
		if(startScreen.levels[levelID].completed){
			float a = 1.0f;
			Color c = rend.materials[1].color;
			c.a = a;
			rend.materials[1].color = c;
		} else{
			float a = 0;
			Color c = rend.materials[1].color;
			c.a = a;
			rend.materials[1].color = c;
		}
	}

	/// <summary>
	/// Saved cats fill face materials from index 2 upward in cat order, skipping unsaved cats: with
	/// cats one and three saved, cat1 goes to material 2 and cat3 to material 3. A null texture
	/// leaves its material unchanged but still takes its slot.
	/// </summary>
	public virtual void SetCatFaceTexture(){
		bool catOneSaved = startScreen.levels[levelID].catOneSaved;
		bool catTwoSaved = startScreen.levels[levelID].catTwoSaved;
		bool catThreeSaved = startScreen.levels[levelID].catThreeSaved;

		if(catOneSaved){
			if(cat1_Texture != null) rend.materials[2].mainTexture = cat1_Texture;
			if(catTwoSaved){
				if(cat2_Texture != null) rend.materials[3].mainTexture = cat2_Texture;
				if(catThreeSaved)
					if(cat3_Texture != null) rend.materials[4].mainTexture = cat3_Texture;
			} else{
				if(catThreeSaved)
					if(cat3_Texture != null) rend.materials[3].mainTexture = cat3_Texture;
			}
		}
		else{
			if(catTwoSaved){
				if(cat2_Texture != null) rend.materials[2].mainTexture = cat2_Texture;
				if(catThreeSaved)
					if(cat3_Texture != null) rend.materials[3].mainTexture = cat3_Texture;
			}
			else{
				if(catThreeSaved)
					if(cat3_Texture != null) rend.materials[2].mainTexture = cat3_Texture;
			}
		}
	}
}
