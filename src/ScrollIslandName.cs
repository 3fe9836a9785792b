/*
 * Shows an island-name scroll while StartScreen has a level selected and hides it when the
 * selection returns to -1. Each reveal waits playDelay seconds after show turns true, then enables
 * the renderers and restarts the scroll animation from its first frame.
 */
using UnityEngine;

[System.Serializable]
public class ScrollIslandName : MonoBehaviour
{
	public StartScreen startScreen;
	
	public bool autoGetComponents = true;
	public Renderer[] scrollRenderers;
	public bool disableRenderersAtStart = true;
	public ToggleBoolean show;
	public float playDelay = 1;
	public PlayAnimation playAnimation;
	public bool showing;

	public void Start ()
	{
		if(autoGetComponents)
		{
			scrollRenderers = GetComponentsInChildren<Renderer>();
			playAnimation = GetComponent<PlayAnimation>();
		}
		// With disableRenderersAtStart set, the scroll stays invisible until the first reveal.
		if(disableRenderersAtStart)
		{
			for( var i = 0; i < scrollRenderers.Length; i++ )
				scrollRenderers[ i ].enabled = false;
		}
	}

	public void Update ()
	{
		if(startScreen.currentLevel != -1)
			show.current = true;
		else
			show.current = false;
		show.Update();

		// With playDelay 1, a selection made at t = 10 reveals the scroll once Time.time passes
		// 11.
		if(!showing && show.current && !(Time.time <= show.toggledTrueTime+playDelay)) // If we should be showing the sign, and it's not showing...
		{
			showing = true;
			for( var i = 0; i < scrollRenderers.Length; i++ )
				scrollRenderers[ i ].enabled = true;
			GetComponent<Animation>()[playAnimation.animationClip.name].enabled = true;
			GetComponent<Animation>()[playAnimation.animationClip.name].weight = 1;
			GetComponent<Animation>()[playAnimation.animationClip.name].time = 0;
			GetComponent<Animation>()[playAnimation.animationClip.name].speed = 1;
			playAnimation.playAgain = true;
		}

		if(show.toggledFalse)
		{
			for( var i = 0; i < scrollRenderers.Length; i++ )
			{
				showing = false;
				scrollRenderers[ i ].enabled = false;
				// Speed 0 at time 0 holds the clip on its first frame, so the next reveal starts
				// from the beginning.
				GetComponent<Animation>()[playAnimation.animationClip.name].enabled = true;
				GetComponent<Animation>()[playAnimation.animationClip.name].weight = 1;
				GetComponent<Animation>()[playAnimation.animationClip.name].time = 0;
				GetComponent<Animation>()[playAnimation.animationClip.name].speed = 0;
			}
		}
	}
}
