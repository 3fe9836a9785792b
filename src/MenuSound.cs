/*
 * Starts the menu music and island wind and fades the music toward targetMusicVolume. The waves
 * sound plays once when currentLevel is -1, and everything fades out while a level is being
 * entered.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuSound : MonoBehaviour
{
	public AudioSource menuMusic;

	public FloatMoveTowards menuMusicVolume;

	public float targetMusicVolume = 0.15f;

	public AudioSource islandWind;

	public AudioSource wavesStart;

	public bool playedWaves;

	public StartScreen startScreen;

	public virtual new void Start()
	{
		islandWind.Play();
		menuMusic.Play();
		menuMusicVolume.target = targetMusicVolume;
	}

	public virtual new void Update()
	{
		if (!playedWaves && startScreen.currentLevel == -1)
		{
			if (wavesStart != null)
			{
				wavesStart.Play();
			}
			playedWaves = true;
		}
		if (startScreen.enteringLevel)
		{
			menuMusicVolume.target = 0;
		}
		menuMusicVolume.MoveTowards();
		menuMusic.volume = menuMusicVolume.current;
		// Wind plays at three times the music volume, e.g. 0.15 gives 0.45.
		islandWind.volume = menuMusicVolume.current * 3f;
	}

	public virtual void Main()
	{
	}
}
