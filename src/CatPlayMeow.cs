/*
 * Plays one AudioSource, picked at random from meowList, each time PlayMeow is called.
 */
using UnityEngine;

[System.Serializable]
public class CatPlayMeow : MonoBehaviour
{
	public AudioSource[] meowList;

	public virtual void PlayMeow()
	{
		meowList[(int)(Random.value * meowList.Length)].Play();
	}

	public virtual void Main()
	{
	}

}
