/*
 * Spawns copies of a prefab at this object's position on a randomized interval, gated by optional
 * conditions. Each Update re-collects tagged objects and looks for a nearby door when getTimer
 * reports current. It then checks whether any tagged object lies inside bounds, whether the door
 * matches requireDoorState, whether the spawn time has passed, and a chance roll. On success it
 * instantiates one prefab, retextures and optionally rescales it, and schedules the next spawn. It
 * can also play the next audio source in turn and destroy itself.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabGenerator : MonoBehaviour
{
	public GameObject prefab;
	public GameObject[] prefabRandom;
	public bool onlyMatchPos;
	[Space(30f)]
	public float everySeconds;
	public bool onlyOnce;
	public float chance;
	public float randomize;
	public float nextCreateTime;
	[Space(30f)]
	public bool emmitSound;
	public AudioSource[] soundList;
	public int soundID;
	[Space(30f)]
	public bool changeScale;
	public Vector3 scale;
	[Space(30f)]
	public bool requireTagsInBounds;
	public String[] tags;
	public GameObject[] tagObjs;
	public Bounds bounds;
	public Timer getTimer;
	public bool tagReq_LookingTowards;
	[Space(30f)]
	public DoorState requireDoorState;
	public OpenDoor targetDoor;
	public float targetDoor_FindRadius;
	[Space(30f)]
	public PrefabGen_ChangeTexture[] changeTexture;
	/// <summary>
	/// For each changeTexture entry, assigns newTexture to the first transform named objName that
	/// has a Renderer. Reading rend.material gives that renderer its own material instance, so
	/// other objects that shared the material keep their texture.
	/// </summary>
	public virtual void ChangeTexture(GameObject newPrefab)
	{
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(changeTexture, null))
		{
			var i = 0;
			while (i < changeTexture.Length)
			{
				var trans = newPrefab.GetComponentsInChildren<Transform>();
				var j = 0;
				while (j < trans.Length)
				{
					if (trans[j].name == changeTexture[i].objName)
					{
					    var rend = trans[j].GetComponent<Renderer>();
						if (rend != null)
						{
							rend.material.mainTexture = changeTexture[i].newTexture;
							break;
						}
					}
					j += 1;
				}
				i += 1;
			}
		}
	}
	public PrefabGenerator()
	{
		chance = 1f;
	}
	public virtual void Start()
	{
		// The first spawn is due everySeconds plus a uniform offset within ±randomize/2 from now;
		// e.g. everySeconds 2 and randomize 1 give 1.5 to 2.5 seconds.
		nextCreateTime = Time.time + everySeconds + UnityEngine.Random.Range(-randomize * 0.5f, randomize * 0.5f);
		soundList = GetComponentsInChildren<AudioSource>();
	}
	public virtual void GetTagObjs()
	{
		var tmpList = new UnityScript.Lang.Array();
		var i = 0;
		while (i < tags.Length)
		{
			var tmpObjs = GameObject.FindGameObjectsWithTag(tags[i]);
			var j = 0;
			while (j < tmpObjs.Length)
			{
				tmpList.Add(tmpObjs[j]);
				j += 1;
			}
			i += 1;
		}
		tagObjs = (GameObject[])tmpList.ToBuiltin(typeof(GameObject));
	}
	/// <summary>
	/// Takes the first door in FindObjectsOfType order that lies within targetDoor_FindRadius,
	/// which is not necessarily the nearest.
	/// </summary>
	public virtual void GetDoor()
	{
		var doors = UnityEngine.Object.FindObjectsOfType<OpenDoor>();
		var i = 0;
		while (i < doors.Length)
		{
			var dis = Vector3.Distance(transform.position, doors[i].transform.position);
			if (dis < targetDoor_FindRadius)
			{
				targetDoor = doors[i];
				break;
			}
			i += 1;
		}
	}
	public virtual void Update()
	{
		var inBounds = false;
		getTimer.Update();
		if (getTimer.current)
		{
			GetTagObjs();
			if (targetDoor == null && targetDoor_FindRadius > 0)
			{
				GetDoor();
			}
		}
		int i;
		for (i = 0; i < tagObjs.Length; i++)
		{
			if (tagObjs[i] == null) continue;
			if (bounds.Contains(tagObjs[i].transform.position - transform.position))
			{
				if (tagReq_LookingTowards)
				{
					// Skips an object whose x scale sign equals the sign of the x offset from it
					// to the generator; e.g. an object at x 0 with scale.x 1 and the generator at
					// x 5 is skipped.
					if (Mathf.Sign(tagObjs[i].transform.localScale.x) == Mathf.Sign((transform.position.x - tagObjs[i].transform.position.x))) continue;
				}
				inBounds = true;
				break;
			}
		}
		var okDoor = false;
		if (targetDoor != null)
		{
			if (targetDoor.alreadyOpened && requireDoorState == DoorState.Open)
			{
				okDoor = true;
			}
			if (!targetDoor.alreadyOpened && requireDoorState == DoorState.Close)
			{
				okDoor = true;
			}
		}
		// Once nextCreateTime passes, chance is rolled every frame until a spawn happens, because
		// the time is only rescheduled after a spawn; a low chance therefore delays a spawn rather
		// than skipping an interval.
		if ((!requireTagsInBounds || inBounds) && (targetDoor == null || okDoor) && Time.time > nextCreateTime && (UnityEngine.Random.value < chance))
		{
			GameObject gen = null;
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(prefabRandom, null) && prefabRandom.Length > 0)
			{
				if (onlyMatchPos)
				{
					// The index is Random.value times (Length - 1), rounded; e.g. with 3 prefabs a
					// value of 0.3 gives 0.6 and index 1.
					gen = UnityEngine.Object.Instantiate(prefabRandom[((int)Mathf.Round(UnityEngine.Random.value * (prefabRandom.Length - 1)))]);
					gen.transform.position = transform.position;
				}
				else
				{
					gen = (GameObject)UnityEngine.Object.Instantiate(prefabRandom[((int)Mathf.Round(UnityEngine.Random.value * (prefabRandom.Length - 1)))], transform.position, transform.rotation);
				}
			}
			else if (onlyMatchPos)
			{
				gen = UnityEngine.Object.Instantiate(prefab);
				gen.transform.position = transform.position;
			}
			else
			{
				gen = (GameObject)UnityEngine.Object.Instantiate(prefab, transform.position, transform.rotation);
			}
			ChangeTexture(gen);
			if (changeScale)
			{
				gen.transform.localScale = scale;
			}
			nextCreateTime = Time.time + everySeconds + UnityEngine.Random.Range((-randomize * 0.5f), randomize * 0.5f);
			if (emmitSound)
			{
				soundList[soundID].Play();
				soundID++;
				// Plays the audio sources in turn: with 3 sources, soundID goes 0, 1, 2, 0.
				soundID %= soundList.Length;
			}
			if (onlyOnce)
			{
				Destroy(gameObject);
			}
		}
	}
	public virtual void OnDrawGizmosSelected()
	{
		return;
	}
	public virtual void Main()
	{
		return;
	}
}
