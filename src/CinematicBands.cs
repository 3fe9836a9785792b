/*
 * Slides the top and bottom bars to their scene positions when show is set, or pushes them outward
 * by offset when it is not. The bar objects are switched off once the bars are fully retracted.
 */
using UnityEngine;

[System.Serializable]
public class CinematicBands : MonoBehaviour
{
	public Transform top;
	public Transform bottom;

	public string topName = "Cinematic Band Top";
	public string bottomName = "Cinematic Band Bottom ";

	public Vector3 defPosTop;
	public Vector3 defPosBottom;

	public float offset = .1f;

	public Vector3Lerp topPos;
	public Vector3Lerp bottomPos;

	public bool show;

	public ToggleBoolean active;

	public virtual void Start()
	{		
		defPosTop = top.localPosition;
		defPosBottom = bottom.localPosition;

		topPos.current = defPosTop;
		bottomPos.current = defPosBottom;

		// A zero speed defaults to 4, and the bottom bar always copies the top bar's speed.
		if(topPos.speed == 0)
			topPos.speed = 4f;
		bottomPos.speed = topPos.speed;
	}

	public virtual void Update()
	{		
		if(show)
		{
			topPos.target = defPosTop;
			bottomPos.target = defPosBottom;
		}
		else
		{
			topPos.target = defPosTop + new Vector3(0, offset, 0);
			bottomPos.target = defPosBottom + new Vector3(0, -offset, 0);
		}

		topPos.Lerp();
		bottomPos.Lerp();
		
		top.localPosition = topPos.current;
		bottom.localPosition = bottomPos.current;

		// Active while the top bar sits more than 0.01 below its retracted height; with
		// defPosTop.y 0.5 and offset 0.1, it is active while y is under 0.59.
		active.current = top.localPosition.y < (defPosTop.y + offset - .01f);

		active.Update();

		if(active.justToggled)
		{
			top.gameObject.SetActive(active.current);
			bottom.gameObject.SetActive(active.current);
		}
	}
}
