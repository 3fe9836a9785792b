/*
 * Debug overlay that labels every state of this object's Animation component in OnGUI with its
 * weight, time and layer. The text goes from blue at weight 0 to red at 1, and black when the
 * state is disabled.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ListAnimWeights : MonoBehaviour
{
	public GUIStyle guiStyle;

	public virtual void Start()
	{
		this.guiStyle = new GUIStyle();
	}

	public virtual void Update()
	{
	}

	public virtual void OnGUI()
	{
		// Enumerating an Animation yields its AnimationStates; items that are not already states
		// are coerced before the cast.
		IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.GetComponent<Animation>());
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is AnimationState))
			{
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(AnimationState));
			}
			AnimationState animationState = (AnimationState)current;
			Color textColor = new Color(animationState.weight, 0, 1 - animationState.weight);
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, animationState);
			if (!animationState.enabled)
			{
				textColor = Color.black;
			}
			this.guiStyle.normal.textColor = textColor;
			GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(this.transform.name, " - Animation: "), animationState.name), " : "), animationState.weight), " - time: "), animationState.time), " - layer: "), animationState.layer), this.guiStyle, new GUILayoutOption[0]);
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, animationState);
		}
	}
}
