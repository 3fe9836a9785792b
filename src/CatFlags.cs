/*
 * Each frame, shared animation and display settings are pushed into every CatFlag in the array,
 * and each flag is then driven. Start must run before Update. It finds the StartScreen by its
 * exact object name and hands it, along with the shared flag sound, to each flag. Update copies
 * speeds and animation names into each flag and sets its show target from level availability.
 * CompassSet, also defined here, is plain level-link data read by Compass.
 */
using System;
using UnityEngine;

[Serializable]
public class CatFlags : MonoBehaviour
{
	public CatFlag[] catFlags;

	public float animSpeed;
	public float animBlendSpeed;
	public bool updateWithLevelID;
	public string startScreenName;
	public StartScreen startScreen;

	public string flagDropAnimName;
	public string flagIdleAnimName;
	public float showTimeVariation;

	public string prosperoFrameGroupName;
	public string frameShowName;
	public string frameHideName;

	public string catOneFrameGroupName;
	public string catTwoFrameGroupName;
	public string catThreeFrameGroupName;

	public string catOneFrameName;
	public string catTwoFrameName;
	public string catThreeFrameName;

	public AudioSource flagSound;


	public CatFlags ()
	{
		animSpeed = 3;
		animBlendSpeed = 5;
		updateWithLevelID = true;
		startScreenName = "Start Screen";
		flagDropAnimName = "Flag Drop";
		flagIdleAnimName = "Flag Idle";
		showTimeVariation = 0.3f;
		prosperoFrameGroupName = "Prospero";
		frameShowName = "Show";
		frameHideName = "Hide";
		catOneFrameGroupName = "Cat One Saved";
		catTwoFrameGroupName = "Cat Two Saved";
		catThreeFrameGroupName = "Cat Three Saved";
		catOneFrameName = "Cat 1";
		catTwoFrameName = "Cat 2";
		catThreeFrameName = "Cat 3";
	}


	public void Start ()
	{	
		// GameObject.Find matches the object by name, so renaming the start screen object requires
		// changing startScreenName too.
		startScreen = (StartScreen)GameObject.Find(startScreenName).GetComponent(typeof(StartScreen));

		for (var i = 0; i < catFlags.Length; i++)
		{
			catFlags[i].startScreen = startScreen;
			catFlags[i].flagSound = flagSound;
		}

	}


	public void Update ()	
	{
		for (var i = 0; i < catFlags.Length; i++)
		{			
			// These values are copied every frame, so changes made in the inspector while the game
			// runs reach every flag at once.
			catFlags[i].animTimeControl.speed = animSpeed;
			catFlags[i].showTimeVariation = showTimeVariation;
			catFlags[i].flagDropAnimName = flagDropAnimName;
			catFlags[i].flagIdleAnimName = flagIdleAnimName;
			catFlags[i].flagIdleWeightControl.speed = animBlendSpeed;


			//Toggle show
			if (startScreen.currentLevel != -1)
				catFlags[i].show.current = startScreen.IsLevelAvailable(catFlags[i].levelID);
			else
				catFlags[i].show.current = false;

			// This call comes after the copies and the show target are set, so the flag acts on
			// this frame's values.
			catFlags[i].Update();
		}
	}
}

/// <summary>
/// Links one level (onLevel) to its neighbour level in each direction. Compass treats any neighbour
/// value of 0 or below as no neighbour.
/// </summary>
[Serializable]
public class CompassSet
{
	public int onLevel;
	public int northLevel;
	public int eastLevel;
	public int southLevel;
	public int westLevel;
}
