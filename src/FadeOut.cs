/*
 * Fades a set of renderers out after the player's controller has been idle, and back in after a
 * touch. The target comes from time since lastControllerTouchTime: fully shown for showTime
 * seconds, then ramping to fully faded over fadeOutTime. FloatSmoothDamp smooths that target, and
 * ApplyFade scales each stored default color by it. Start must run first because it captures the
 * colors and creates fadeAmount. The controller is looked up by tag whenever it is unset.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FadeOut : MonoBehaviour
{
	public static float fadeTime = 0.2f;

	public bool startFaded;
	public bool forceShow;
	public bool forceHide;
	public bool shown;
	public float forceShowTriggerTime;
	public string playerTag = "Player";
	public ControllerInput controllerInputScript;
	public Renderer[] fadeOutObjects;
	public int fadeOutObjectCount;
	public Color[] defaultColors;
	public float showTime = 4,  fadeOutTime = 3;
	private FloatSmoothDamp fadeAmount;
	public float curveController = 0.3f,  curveGlow = 3;
	public float showUntil;

	public virtual void Start()
	{
		try {
			if (controllerInputScript == null) {
				GetPlayerController();
			}
		} catch (Exception) {
			Debug.Log(transform.name);
		}
		fadeOutObjectCount = fadeOutObjects.Length;
		defaultColors = new Color[fadeOutObjectCount];
		for (int i = 0; i < fadeOutObjectCount; i++) {
			defaultColors[i] = fadeOutObjects[i].material.color;
		}
		fadeAmount = new FloatSmoothDamp();
		fadeAmount.time = fadeTime;
		if ((controllerInputScript != null) && startFaded) {
			fadeAmount.current = 1f;
			fadeAmount.target = 1f;
			// Backdates the touch so the ramp is already complete and the renderers start hidden.
			controllerInputScript.lastControllerTouchTime = -showTime - fadeOutTime;
		}
	}

	public virtual void GetPlayerController()
	{
		GameObject playerGO;
		playerGO = GameObject.FindGameObjectWithTag(playerTag);
		if (playerGO != null) {
			controllerInputScript = ((ControllerInput)playerGO.GetComponentInChildren(typeof(ControllerInput)));
		}
	}

	public virtual void LateUpdate()
	{
		if (controllerInputScript == null) {
			GetPlayerController();
		}
		if (controllerInputScript != null) {
			// Example: with showTime 4 and fadeOutTime 3, 5.5 s after a touch gives (5.5-4)/3 =
			// 0.5.
			fadeAmount.target = Mathf.Clamp01((Time.time - controllerInputScript.lastControllerTouchTime - showTime) / fadeOutTime);
		}
		// Until showUntil passes, the renderers stay fully shown however long the controller has
		// been idle.
		if (!(Time.time >= showUntil)) {
			fadeAmount.target = 0;
		}
		// Simulates a single touch after forceShowTriggerTime; shown stops it from repeating.
		if (controllerInputScript != null && forceShow && !shown && Time.time > forceShowTriggerTime) {
			shown = true;
			controllerInputScript.lastControllerTouchTime = Time.time;
		}
		fadeAmount.SmoothDamp();
		ApplyFade();
	}

	public virtual void ApplyFade()
	{
		for (int i = 0; i < fadeOutObjectCount; i++) {
			if (!forceHide) {
				// Scales every channel, alpha included; an exponent below 1 keeps the renderers
				// brighter, e.g. fade 0.5 with 0.3 gives about 0.81.
				fadeOutObjects[i].material.color = defaultColors[i] * Mathf.Pow(1 - fadeAmount.current, curveController);
			} else {
				// Zeroes only the alpha and keeps the current RGB.
				fadeOutObjects[i].material.color = new Color(fadeOutObjects[i].material.color.r, fadeOutObjects[i].material.color.g, fadeOutObjects[i].material.color.b, 0);
			}
		}
	}

	public virtual void Main()
	{
	}
}
