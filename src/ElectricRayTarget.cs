/*
 * Carries no behaviour; every method, including the constructor, is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class ElectricRayTarget : MonoBehaviour
{
	public ElectricRayTarget()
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
