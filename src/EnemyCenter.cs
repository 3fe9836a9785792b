/*
 * Holds an assignable targetBone Transform; none of its methods do anything.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyCenter : MonoBehaviour
{
	public Transform targetBone;

	public EnemyCenter()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
