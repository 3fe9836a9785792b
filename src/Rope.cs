/*
 * Keeps a rope's tied animation in step with the closest cat's tied clip until untied flips. It
 * then crossfades into the untie clip and enables the collider and gravity so the rope falls.
 */
using UnityEngine;

[System.Serializable]
public class Rope : MonoBehaviour {
	
	public AnimationClip tiedAnim;
	public AnimationClip untieAnim;
	public ToggleBoolean untied;
	public Animation catAnimComp;
	public AnimationClip catTiedAnim;

	public FloatLerp untieWeightControl;
	public FloatMoveTowards untieTimeControl;
	
	public string catTag = "Cat";

	public Animation anim;
	public Collider col;
	public Rigidbody rb;
	
	public virtual void GetCat()
	{
		GameObject[] cats = GameObject.FindGameObjectsWithTag(catTag);
		GameObject cat = FindUtility.GetClosest(transform.position, cats);
		if(cat != null)
			catAnimComp = cat.GetComponent<Animation>();
	}
	
	public virtual void Start () 
	{
		anim = GetComponent<Animation>();
		col = GetComponent<Collider>();
		rb = GetComponent<Rigidbody>();

		// The rope starts fully on the tied clip with physics off.
		anim[tiedAnim.name].enabled = true;
		anim[tiedAnim.name].weight = 1f;

		col.enabled = false;
		rb.useGravity = false;
	}
	
	public virtual void LateUpdate ()
	{
		// The search repeats each frame until a cat is found, and nothing animates without one.
		if(catAnimComp == null)
			GetCat();
		
		if(catAnimComp == null)
			return;

		untied.Update();
		untieWeightControl.Lerp();
		untieTimeControl.MoveTowards();

		anim[untieAnim.name].weight = untieWeightControl.current;
		anim[untieAnim.name].time = untieTimeControl.current;

		anim[tiedAnim.name].weight = 1 - untieWeightControl.current;
		anim[tiedAnim.name].enabled = true;

		if(anim[tiedAnim.name].weight < 0.1f)
			anim[tiedAnim.name].enabled = false;


		// While tied, the rope's clip copies the cat's normalizedTime to stay aligned.
		if(! untied.current)
			anim[tiedAnim.name].normalizedTime = catAnimComp[catTiedAnim.name].normalizedTime;
		
		// On the untie edge the clip moves to layer 2 and both controls get their targets, so
		// weight and time ease toward full over the following frames.
		if(untied.toggledTrue)
		{
			anim[untieAnim.name].enabled = true;
			anim[untieAnim.name].layer = 2;

			untieWeightControl.target = 1;
			untieTimeControl.target = anim[untieAnim.name].length;
			col.enabled = true;
			rb.useGravity = true;
		}
	}
}
