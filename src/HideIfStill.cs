/*
 * Fades a renderer's material alpha out after the object has stayed within deadZone of its last
 * recorded position for hideDelay seconds, and fades it back in as soon as it moves, or on a mouse
 * click when unHideOnClick is set.
 */
using UnityEngine;

public class HideIfStill : MonoBehaviour{
	public Renderer rend;
	[Space(30)]
	public bool useLocalPos;
	public Vector3 previousPos;
	[Space(30)]
	public float hideDelay = 1.0f;
	public float hideTimeLeft;
	[Space(30)]
	public float fadeOutSpeed = 2.0f;
	public float fadeInSpeed = 8.0f;
	[Space(30)]
	public bool unHideOnClick;
	[Space(30)]
	public float deadZone = 0.01f;

	public virtual void Start () {
		if(rend == null) rend = GetComponent<Renderer>();
	}

	// Update is called once per frame
	public virtual void Update () {
		bool moving = false;

		// previousPos updates only when the distance exceeds deadZone, so slow drift below the
		// threshold per frame accumulates until it counts as movement.
		if(useLocalPos){ if(Mathf.Abs((previousPos - transform.localPosition).magnitude) > deadZone){ previousPos = transform.localPosition; moving = true; }else moving = false; }
		else{ if(Mathf.Abs((previousPos - transform.position).magnitude) > deadZone){ previousPos = transform.position; moving = true; } else moving = false; }
		if(unHideOnClick){ if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) moving = true; }

		if(moving) hideTimeLeft = hideDelay;
		else hideTimeLeft = Mathf.MoveTowards(hideTimeLeft, 0, Time.deltaTime);

		// MoveTowards clamps at exactly 0, so this equality holds after hideDelay seconds of
		// stillness.
		if(hideTimeLeft == 0){
			float fadeOut = Mathf.Lerp(rend.material.color.a, 0.0f, fadeOutSpeed * Time.deltaTime);
			Color colorOut = rend.material.color;
			colorOut.a = fadeOut;
			rend.material.color = colorOut;
		} else {
			float fadeIn = Mathf.Lerp(rend.material.color.a, 1.0f, fadeInSpeed * Time.deltaTime);
			Color colorIn = rend.material.color;
			colorIn.a = fadeIn;
			rend.material.color = colorIn;
		}
	}
}
