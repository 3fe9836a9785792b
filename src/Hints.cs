/*
 * Shows the first-time level-entry hint only while the player is on level 1, level 2 is
 * unavailable, no cats are saved and the enter-level question is not open. The hint also waits
 * until these conditions have held for enterFirstTimeHintWaitDuration seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class Hints : MonoBehaviour
{
	public SizeShowHide enterLevelFirstTimeHint;
	public ToggleBoolean willEnterLevelFirstTime;
	public float enterFirstTimeHintWaitDuration;
	public SaveLoad saveLoad;
	public StartScreen startScreen;


	public Hints()
	{
		enterFirstTimeHintWaitDuration = 2.0f; //Added so hint happens after other items cleared
	}

	
	public void Start()
	{
		saveLoad = GameObject.FindObjectOfType(typeof(SaveLoad)) as SaveLoad;
		startScreen = GameObject.FindObjectOfType(typeof(StartScreen)) as StartScreen;
	}
	
	
	public void Update()
	{
		if (
			startScreen.currentLevel == 1 && 
			!startScreen.IsLevelAvailable(2) && 
			saveLoad.GetCatsSaved() == 0 &&
			!startScreen.question_EnterThisLevel
			)
		willEnterLevelFirstTime.current = true;
		else
		willEnterLevelFirstTime.current = false;
		
		// Update is called on the toggle before reading toggledTrueTime below, so that value
		// reflects this frame.
		willEnterLevelFirstTime.Update();



		// For example, if toggledTrueTime is 10 and the wait is 2, the hint shows once Time.time
		// passes 12.
		if (willEnterLevelFirstTime.current == true && Time.time > willEnterLevelFirstTime.toggledTrueTime + enterFirstTimeHintWaitDuration)
		enterLevelFirstTimeHint.show.current = true;
		else
		enterLevelFirstTimeHint.show.current = false;
		
	}
}
