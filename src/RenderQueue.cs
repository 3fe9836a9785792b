/*
 * Forces the renderer's material into render queue queue every frame, fetching this object's
 * Renderer when none is assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class RenderQueue : MonoBehaviour
{
	public Renderer rend;
	public int queue;
	public RenderQueue()
	{
	}
	public virtual void Start()
	{
		if (rend == null) rend = GetComponent<Renderer>();
	}
	public virtual void Update()
	{
		if (rend == null) rend = GetComponent<Renderer>(); else rend.material.renderQueue = queue;
	}
	public virtual void Main()
	{
		return;
	}
}
