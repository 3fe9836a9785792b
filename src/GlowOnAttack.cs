/*
 * Makes child GlowItems flare when a melee attack starts. Start saves each item's default color
 * and size. While the time since melee.attacking last toggled true is within glowCurve's last key
 * time, Update lerps alpha and size toward their multiplied values by the curve.
 */
using UnityEngine;

[System.Serializable]
public class GlowOnAttack : MonoBehaviour
{
	public bool getGlowChildren = true;
	
	public GlowItem[] glowItems;
	public Color[] defColor;
	public float[] defSize;
	
	public float sizeMultiply = 2;
	public float alphaMultiply = 2;
	public AnimationCurve glowCurve;
	
	public MeleeAttackSimple melee;
	
	public virtual void Start (){
		glowItems = GetComponentsInChildren<GlowItem>();
		defColor = new Color[glowItems.Length];
		defSize = new float[glowItems.Length];
		for (var i = 0; i < glowItems.Length; i++) {
			var color = glowItems[i].color;
			defColor[i]  = color;
			defSize[i] =  glowItems[i].size;
		}
	}
	
	public virtual void Update (){
		if (Time.time > melee.attacking.toggledTrueTime && Time.time < melee.attacking.toggledTrueTime+glowCurve.keys[glowCurve.length-1].time){
			for (var i = 0; i < glowItems.Length; i++) {
				var alphaCurve = glowCurve.Evaluate(Time.time-melee.attacking.toggledTrueTime);
				// A curve value of 0.5 with default alpha 0.4 and alphaMultiply 2 gives alpha 0.6.
				glowItems[i].color.a = Mathf.Lerp(defColor[i].a,defColor[i].a*alphaMultiply ,alphaCurve);
				glowItems[i].size = Mathf.Lerp(defSize[i],defSize[i]*sizeMultiply ,alphaCurve);
			}
		}
	}
}
