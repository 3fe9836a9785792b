/*
 * Sets a material color property from four animation curves and multiplies the result by
 * multiplyColor. The curves are sampled at the time elapsed since startTime, less delayTime and
 * scaled by speed. Start applies the first color. Update can also fade multiplyColor's alpha
 * through a FloatLerp, whose target is set to 1 once after fadeInDelay and to 0 once after
 * fadeOutDelay.
 */
using UnityEngine;

[System.Serializable]
public class ColorAnimation : MonoBehaviour {
	
	public AnimationCurve red;
	public AnimationCurve green;
	public AnimationCurve blue;
	public AnimationCurve alpha;
	public string colorProperty;
	public float speed = 1;
	public Color multiplyColor;
	public bool lerpMColorAlpha;
	public FloatLerp mColLerp;
	public bool fadeIn;
	public float fadeInDelay = 2;
	public bool fadeOut;
	public float fadeOutDelay = 6;
	public bool startTimeIsCreateTime = true;
	public float startTime;
	public float delayTime;
	public Renderer rend;
	public bool resetStartTimeNow;
	
	
	public virtual void  GetRend ()
	{
		rend = GetComponent<Renderer>();
	}

	public virtual void  Start (){
		if (startTimeIsCreateTime) startTime = Time.time;
		if ( rend == null ) GetRend();
		if ( rend )
		{
			// For example, with startTime 10, delayTime 1 and speed 2, the curves are sampled at 2
			// when the time is 12.
			var time = (Time.time - startTime - delayTime) * speed;
			rend.material.SetColor( colorProperty, multiplyColor * new Color(
				red.Evaluate( time ) ,
				green.Evaluate( time ),
				blue.Evaluate( time ) ,
				alpha.Evaluate( time )
				) );
		}
			
	}
	
	public virtual void  Update (){
		if ( resetStartTimeNow )
		{
			// The flag is cleared at once, so the restart happens on a single frame.
			resetStartTimeNow = false;
			startTime = Time.time;
		}
		
		if (lerpMColorAlpha)
		{
			// Each fade flag is cleared when it fires, so the target is set only once per flag.
			if (fadeIn && Time.time - startTime > fadeInDelay)
			{
				fadeIn = false;
				mColLerp.target = 1;
			}
			
			//fade out
			if (fadeOut && Time.time - startTime > fadeOutDelay)
			{
				fadeOut = false;
				mColLerp.target = 0;
			}
			
			mColLerp.Lerp();
			
			
			multiplyColor.a = mColLerp.current;
		}
		
		
		
		var time = (Time.time - startTime - delayTime) * speed;
		// The lookup is retried every frame while no renderer is found; without one, no color is
		// set.
		if ( rend == null ) rend = GetComponent<Renderer>();
		if ( rend ) rend.material.SetColor( colorProperty, multiplyColor * new Color(
			red.Evaluate( time ) ,
			green.Evaluate( time ),
			blue.Evaluate( time ) ,
			alpha.Evaluate( time )
			) );
		
	}
}
