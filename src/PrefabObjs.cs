/*
 * Holds an inspector-filled array of GameObjects and has no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabObjs : MonoBehaviour
{
	public GameObject[] prefabObjs;
}
