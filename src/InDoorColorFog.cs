/*
 * Holds data for ColorByBounds: groups of bounds and color elements, whose hasCharacter and
 * lerpValue fields it writes each frame.
 */
using UnityEngine;

[System.Serializable]
public class InDoorColorFog
{
	public InDoorColorFogElement[] elements;
	public Bounds[] bounds;
	public bool hasCharacter;
	public bool disableThisGroup;
	public float lerpValue;
}

[System.Serializable]
public class InDoorColorFogElement
{
	public Renderer colorRenderer;
	public Renderer[] multipleRenderers;
	public string propertyName;
	public Color hasCharacterColor;
	public Color noCharacterColor;
	public bool invert;
}
