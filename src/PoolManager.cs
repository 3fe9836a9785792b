/*
 * Keeps pools of inactive, pre-made copies of prefabs for each ObjType and hands them out in
 * rotation. Start fills every pool not marked skipPreLoad, and Create fills a skipped pool on its
 * first request. Create activates the next instance and broadcasts Reset to it. The manager never
 * deactivates instances itself.
 */
using System;
using UnityEngine;

[Serializable]
public class PoolObj
{
	[Header("---------------------Input-------------------")]
	public ObjType type;

	public bool skipPreLoad;

	public int amount;

	public GameObject prefab;

	[Header("---------------------Values-------------------")]
	public GameObject[] instances;

	public int currentID;

	public bool loaded;

	/// <summary>
	/// Makes amount inactive copies of prefab. currentID is not changed here.
	/// </summary>
	public virtual void Load()
	{
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		for (int i = 0; i < amount; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
			gameObject.SetActive(false);
			array.Push(gameObject);
		}
		instances = (array.ToBuiltin(typeof(GameObject)) as GameObject[]);
		loaded = true;
	}
}

[Serializable]
public class PoolManager : MonoBehaviour
{
	public PoolObj[] poolObjs;

	public virtual void Start()
	{
		for (int i = 0; i < poolObjs.Length; i++)
		{
			if (!poolObjs[i].skipPreLoad)
			{
				poolObjs[i].Load();
			}
		}
	}

	public virtual void Update()
	{
	}

	public virtual GameObject Create(ObjType type)
	{
		// The first pool entry with a matching type is used.
		for (int i = 0; i < poolObjs.Length; i++)
		{
			if (type == poolObjs[i].type)
			{
				if (!poolObjs[i].loaded)
				{
					poolObjs[i].Load();
					Debug.Log(type.ToString() + " loaded in runtime.");
				}
				poolObjs[i].instances[poolObjs[i].currentID].SetActive(true);
				// BroadcastMessage calls Reset on each component of the instance and of its
				// children.
				poolObjs[i].instances[poolObjs[i].currentID].BroadcastMessage("Reset");
				int currentID = poolObjs[i].currentID;
				// Rotation example: with amount 3, calls return instances 0, 1, 2, 0. The fourth
				// call reuses the first instance even if it is still active.
				poolObjs[i].currentID++;
				if (poolObjs[i].currentID >= poolObjs[i].instances.Length)
				{
					poolObjs[i].currentID = 0;
				}
				return poolObjs[i].instances[currentID];
			}
		}
		// No pool entry has the requested type.
		return null;
	}

	public virtual GameObject Create(ObjType type, Vector3 pos, Quaternion rot)
	{
		GameObject gameObject = Create(type);
		gameObject.transform.position = pos;
		gameObject.transform.rotation = rot;
		return gameObject;
	}
}
