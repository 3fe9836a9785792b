/*
 * Fades a set of child renderers in and out on the start screen so that one of them, chosen from
 * the start screen's current level through the baloonLevel map, is shown at a time. Start collects
 * every descendant transform except its own into lvlBaloon and gives each a ToggleBoolean. Update
 * lerps each renderer's colorProp toward opaque or transparent white according to that flag,
 * disables the renderer once alpha falls below 0.1, and reacts to level changes and popup question
 * toggles reported by the StartScreen. ShowBaloon re-enables one renderer and clears every other
 * flag, leaving the chosen flag for its caller to set.
 */
using UnityEngine;
using System.Collections.Generic;

// Used at the Start Screen to show the baloon of the selected level //
// Baloons are the baloons that possess a level's information //

public class BaloonLVLs : MonoBehaviour{
	public Transform[] lvlBaloon;
	public ToggleBoolean[] showBaloon;
	public string colorProp;
	public float alphaBlendSpeed = 5.0f;

	public StartScreen startScreen;
	public string startScreenObjectName = "Start Screen";
	public int[] baloonLevel;

	public virtual void Start(){
		// GetComponentsInChildren also returns this object's own transform, which the next loop
		// filters out; indices in lvlBaloon then follow hierarchy order, and baloonLevel values
		// index into that order.
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>() as Transform[];
		List<Transform> tempArr = new List<Transform>();
		foreach(Transform t in transforms) if(t != transform) tempArr.Add(t);
		lvlBaloon = tempArr.ToArray();

		showBaloon = new ToggleBoolean[lvlBaloon.Length];

		for(int i = 0; i < showBaloon.Length; i++) showBaloon[i] = new ToggleBoolean();

		GameObject startScreenObject = GameObject.Find(startScreenObjectName);
		startScreen = startScreenObject.GetComponent<StartScreen>();

		// A currentLevel of -1 means no level is selected; otherwise baloonLevel maps level to
		// baloon, e.g. currentLevel 2 with baloonLevel {0, 0, 1} shows baloon 1.
		if(startScreen.currentLevel != -1)
			showBaloon[baloonLevel[startScreen.currentLevel]].current = true;
	}

	public virtual void Update(){
		for(int i = 0; i < lvlBaloon.Length; i++){
			showBaloon[i].Update();

			// The hide check runs before the lerp, so a fading baloon is disabled on the frame
			// after its alpha drops under 0.1.
			if(lvlBaloon[i].GetComponent<Renderer>().material.GetColor(colorProp).a < 0.1f)
				lvlBaloon[i].GetComponent<Renderer>().enabled = false;

			Color lvlBaloonColorProp = 	lvlBaloon[i].GetComponent<Renderer>().material.GetColor(colorProp);

			// The lerp factor is deltaTime * alphaBlendSpeed: at 60 fps and speed 5 it is about
			// 0.083, so each frame closes roughly 8% of the remaining gap and the fade eases out
			// exponentially.
			if(showBaloon[i].current) lvlBaloon[i].GetComponent<Renderer>().material.SetColor(colorProp, Color.Lerp(lvlBaloonColorProp, Color.white, Time.deltaTime * alphaBlendSpeed));
			else lvlBaloon[i].GetComponent<Renderer>().material.SetColor(colorProp, Color.Lerp(lvlBaloonColorProp, new Color(1.0f, 1.0f, 1.0f, 0), Time.deltaTime * alphaBlendSpeed));

			// toggledTrue fires once when current turns true, which re-enables this renderer and
			// switches every other baloon's flag off.
			if(showBaloon[i].toggledTrue) ShowBaloon(i);
		}

		if(startScreen.changedLevel){
			if(startScreen.currentLevel == -1) ShowBaloon(0);
			else showBaloon[baloonLevel[startScreen.currentLevel]].current = true;
		}

		if(startScreen.PopupQuestionToggledTrue()){
			if(startScreen.question_EnterThisLevel || startScreen.question_GoBack){
				ShowBaloon(0);
				showBaloon[0].current = true;
			}
		}

		if(!startScreen.enteringLevel){
			if(startScreen.PopupQuestionToggledFalse()){
				if(startScreen.question_EnterThisLevel || startScreen.question_GoBack)
					if(startScreen.currentLevel != -1)
						showBaloon[baloonLevel[startScreen.currentLevel]].current = true;
			}
		}

		// This runs after the changedLevel block above in the same frame, so deselecting a level
		// ends with every flag cleared even though ShowBaloon(0) ran.
		if(startScreen.changedLevel && startScreen.currentLevel == -1)
			HideAll();
	}

	/// <summary>
	/// The renderer is enabled and its alpha lifted to exactly 0.1 so the below-0.1 check in Update
	/// does not disable it again before the fade-in raises it.
	/// </summary>
	public virtual void ShowBaloon(int ID){
		lvlBaloon[ID].GetComponent<Renderer>().enabled = true;

		if(lvlBaloon[ID].GetComponent<Renderer>().material.GetColor(colorProp).a < 0.1f)
			lvlBaloon[ID].GetComponent<Renderer>().material.SetColor(colorProp, new Color(1.0f, 1.0f, 1.0f, 0.1f));

		for(int i = 0; i < showBaloon.Length; i++) if(i != ID) showBaloon[i].current = false;
	}

	public virtual void HideAll(){
		for(int i = 0; i < showBaloon.Length; i++) showBaloon[i].current = false;
	}
}
