/*
 * Shows and hides this object's renderer from the show toggle and, while shown, sets the material
 * colour to opaque white when blink.A fires or transparent white when blink.B fires. Both toggles
 * are stepped before their flags are read.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class BlinkMaterial : MonoBehaviour
{
	public ToggleBoolean show;
	public TimerToggle blink;
	public string colorProperty = "_Color";

	public virtual void Start ()
	{
	}
	
	public virtual void Update ()
	{
		blink.Update();
		show.Update();
		
		if (show.toggledTrue) 
		{
			GetComponent<Renderer>().enabled = true;
		}
		
		if (show.current)
		{
			if (blink.A.toggledTrue)
			{
				GetComponent<Renderer>().material.SetColor(colorProperty,Color.white);
			}
			
			if (blink.B.toggledTrue)
			{
				GetComponent<Renderer>().material.SetColor(colorProperty,new Color (1,1,1,0));
			}
		}
		
		if (show.toggledFalse) 
		{
			GetComponent<Renderer>().enabled = false;
		}
	}
}
