/*
 * A compass marker sits over the current level's balloon and shows arrows toward neighbouring
 * levels that are available. After any level change it stays hidden for hideDuration and shrinks
 * by spring toward zero. While it is nearly invisible, it moves to the new balloon and works out
 * its arrows again. Then it grows back to the scale it had at Start. Each arrow is an alpha group,
 * indexed by northID/eastID/southID/westID, that is switched fully on or off each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class Compass : MonoBehaviour
{
	public VColorGroupAlpha alpha;
	public int northID;
	public int eastID;
	public int southID;
	public int westID;
	public bool north;
	public bool east;
	public bool south;
	public bool west;
	public ToggleBoolean show;
	public Vector3Spring size;
	public Vector3 defaultSize;
	public Renderer rend;
	public StartScreen startScreen;

	public Transform[] lvlBaloons;
	public Vector3 offsetPos;

	public float hideDuration;	
	public float hideUntil;
	public CompassSet[] compassSet;

	public Compass ()
	{
		hideDuration = 1f;
	}

	public void Start ()
	{
		alpha = GetComponent<VColorGroupAlpha>();

		rend = GetComponent(typeof(Renderer)) as Renderer;

		//If has no springs, assign defaults
		if (size.springForce == 0 && size.damp == 0)
		{
			size.springForce = 3.0f;
			size.damp = 10.0f;
		}

		defaultSize = transform.localScale;

		startScreen = GameObject.FindObjectOfType(typeof(StartScreen)) as StartScreen;

		GetLVLBaloons();

		// The compass starts hidden, so it appears hideDuration seconds after load.
		hideUntil = Time.time + hideDuration;
	}


	public void GetLVLBaloons ()
	{
		var _lvlBaloons = new UnityScript.Lang.Array();

		//Gather LVL baloons
		var _balloonParent = (GameObject.FindObjectOfType(typeof(BaloonLVLs)) as BaloonLVLs).transform;
		// Child order sets the lookup: level n uses child n-1 in SetCompass.
		for (var i = 0; i < _balloonParent.childCount; i++)
		{
			_lvlBaloons.Push(_balloonParent.GetChild(i));
		}
		lvlBaloons = (Transform[])_lvlBaloons.ToBuiltin(typeof(Transform));
	}


	public void Update ()
	{

		//Hide when level changes
		if (startScreen.changedLevel)
			hideUntil = Time.time + hideDuration;

		if (Time.time >= hideUntil)
			show.current = true;
		else
			show.current = false;

		// Level 0 or below keeps the compass hidden whatever the timer says.
		if (startScreen.currentLevel <= 0)
			show.current = false;

		show.Update();

		// Targets change only on the frame that show flips, so the spring eases smoothly in
		// between.
		if (show.toggledTrue)
			size.target = defaultSize;
		if (show.toggledFalse)
			size.target = Vector3.zero;

		size.Spring();
		transform.localScale = size.current;


		//Enable disable renderer
		if (transform.localScale.magnitude < 0.1)
		{
			// Position and arrows update only while the scale magnitude is under 0.1, so the
			// compass never jumps while visible. After a level change it shrinks, moves, then
			// regrows.
			rend.enabled = false;
			SetCompass();
		}
		else
		{
			rend.enabled = true;

		}

		//Change alpha
		if (north)
			alpha.setAlphaGroups[northID].alpha = 1;
		else
			alpha.setAlphaGroups[northID].alpha = 0;

		if (east)
			alpha.setAlphaGroups[eastID].alpha = 1;
		else
			alpha.setAlphaGroups[eastID].alpha = 0;

		if (south)
			alpha.setAlphaGroups[southID].alpha = 1;
		else
			alpha.setAlphaGroups[southID].alpha = 0;

		if (west)
			alpha.setAlphaGroups[westID].alpha = 1;
		else
			alpha.setAlphaGroups[westID].alpha = 0;
	}


	public void SetCompass ()
	{
		if (startScreen.currentLevel > 0)
		{
			// For example, with currentLevel 3 the compass sits at lvlBaloons[2] plus offsetPos.
			transform.position = lvlBaloons[startScreen.currentLevel - 1].position + offsetPos;

			for (var i = 0; i < compassSet.Length; i++)
			{
				// The first matching entry wins because of the break. If no entry matches, the
				// arrow flags keep their earlier values.
				if (startScreen.currentLevel == compassSet[i].onLevel)
				{
					north = false;
					if (compassSet[i].northLevel > 0)
						if (startScreen.IsLevelAvailable(compassSet[i].northLevel))
							north = true;

					east = false;
					if (compassSet[i].eastLevel > 0)
						if (startScreen.IsLevelAvailable(compassSet[i].eastLevel))
							east = true;

					south = false;
					if (compassSet[i].southLevel > 0)
						if (startScreen.IsLevelAvailable(compassSet[i].southLevel))
							south = true;

					west = false;
					if (compassSet[i].westLevel > 0)
						if (startScreen.IsLevelAvailable(compassSet[i].westLevel))
							west = true;
					break;
				}
			}
		}
	}
}
