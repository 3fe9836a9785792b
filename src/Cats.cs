/*
 * Runs the rescue display for a set of cats. Each frame Cats checks the player's distance to every
 * cat and marks a cat rescued when it is close and neither tied nor caged. After set delays it
 * pops that cat's icon in and plays the shared saved or dead animation with the cat's head
 * texture. CatIcon holds one cat's toggles and springs: Cats sets their targets and flags, then
 * calls the icon's own Update, which springs the scales onto the bone and skull transforms.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class CatIcon
{
	public Vector3Spring scale;
	public Vector3Spring skullScale;

	[Space(30)]
	public Transform bone;
	public Transform catSkull;

	[Space(30)]
	public ToggleBoolean show;
	public ToggleBoolean catDead;

	[Space(30)]
	public Transform cat;
	public Health catHealth;
	public Caged caged;
	public CatTied tied;
	public ToggleBoolean rescued;
	public ToggleBoolean catSavedMsg;
	public ToggleBoolean catDeadMsg;

	[Space(30)]
	public Vector3 defaultScale;

	[Space(30)]
	public bool changedMesh;

	// Blinking
	public float nextBlinkTime;
	public ToggleBoolean blinking;
	// End Blinking

	public virtual void Update()
	{
		show.Update();

		if (show.toggledTrue)
		{
			// A zero default would make showing the icon spring it to nothing, so it falls back to
			// unit scale.
			if(defaultScale == Vector3.zero)
				defaultScale = Vector3.one;
			scale.target = defaultScale;
		}
		if (show.toggledFalse)
		{
			scale.target = Vector3.zero;
		}
			
		scale.Spring();
		bone.localScale = scale.current;

		// Scales with abs(x) under 0.2 snap to zero, so a shrinking icon vanishes instead of
		// lingering small; x = 0.15 becomes 0.
		if(Mathf.Abs(bone.localScale.x) < .2f)
			bone.localScale = Vector3.zero;

		// Death is only checked after rescue, and a destroyed cat (null reference) also counts as
		// dead.
		if (rescued.current)
		{
			if ((catHealth.health != null && catHealth.health <= 0) || cat == null)
				catDead.current = true;
		}

		catDead.Update();

		skullScale.Spring();
		
		if(catSkull != null)
		{
			catSkull.localScale = skullScale.current;
			
			if(Mathf.Abs(catSkull.localScale.x) < .2f)
				catSkull.localScale = Vector3.zero;
		}
	}
}

[System.Serializable]
public class Cats : MonoBehaviour
{
	public GameObject player;
	public string playerTag = "Player";
	public float catRescueDist = 5f;
	public UVFrameGroups frameGroups;

	public float damp = 1;
	public float springForce = 2;

	public CatIcon[] catIcons;

	public float catRescueDelay = 1f;
	public float showDeadDelay = 1f;
	
	public TriggerAnimation catSaved;
	public Renderer catSavedHeadRend;
	public float disableCatSavedUntil;
	public float disableCatSavedDuration = 4f;

	public TriggerAnimation catDead;
	public Renderer catDeadHeadRend;
	public float disableCatDeadUntil;
	public float disableCatDeadDuration = 4f;

	[Space(10)]
	public AudioSource[] rescueAudio;
	public int currentRescueAudio;
	
    /// <summary>
    /// Returns 1, 2 or 3 by comparing the matched icon's bone with the bones of the first three
    /// icons, so icons sharing a bone get the same number. Returns 0 when no icon holds this cat.
    /// </summary>
    public virtual int GetCatNumber(Transform cat)
    {
    	for(int i=0; i<catIcons.Length; i++)
    		if (catIcons[i].cat == cat)
    		{
    			if (catIcons[i].bone == catIcons[0].bone)
            		return 1;
	            else if (catIcons[i].bone == catIcons[1].bone)
	            	return 2;
	            else if (catIcons[i].bone == catIcons[2].bone)
	            	return 3;
    		}
    	
    	return 0;
    }

    public virtual void Start()
    {
        frameGroups = GetComponentInChildren(typeof(UVFrameGroups)) as UVFrameGroups;

        GetPlayer();

    	// Each icon's resting scale is its bone's scale as placed in the scene, later used as the
    	// spring target when it shows.
    	for(int i=0; i<catIcons.Length; i++)
	    	catIcons[i].defaultScale = catIcons[i].bone.localScale;
    }
    
    public virtual void GetPlayer()
    {
        player = GameObject.FindGameObjectWithTag(playerTag);
    }
    
    public virtual void Update()
    {
        if (player == null)
            GetPlayer();
            
        for(int i=0; i<catIcons.Length; i++)
        {
        	// A missing skull is looked up each frame as a direct child named by its one-based
        	// slot; index 0 looks for "Cat Skull 1".
        	if (catIcons[i].catSkull == null)
        		catIcons[i].catSkull = transform.Find("Cat Skull " + (i + 1).ToString());
        	
        	if (catIcons[i].cat != null && player != null 
        		&& Vector3.Distance(catIcons[i].cat.position, player.transform.position) < catRescueDist)
        	{
        		var tied = false;
        		var caged = false;

        		// If the cat is tied
				if (catIcons[i].tied != null && catIcons[i].tied.tied.current)
					tied = true;

        		// if the cat is caged
				if (catIcons[i].caged != null && catIcons[i].caged.isCaged)
					caged = true;

				// if the cat isnt tied or caged, then we can rescue
				if (!tied && !caged)
					catIcons[i].rescued.current = true; 
			}

			// Nothing in this class clears rescued, so the timing below always counts from its
			// first toggle.
			catIcons[i].rescued.Update ();

			// The icon appears catRescueDelay seconds after rescue. The saved message waits out
			// any cool-down from an earlier message: with a 4 s duration, a cat rescued 2 s after
			// another is held for the remaining 2 s.
			if (catIcons[i].rescued.current && Time.time > catIcons[i].rescued.toggledTrueTime + catRescueDelay)
			{
				catIcons[i].show.current = true;

				if (Time.time > disableCatSavedUntil)
					catIcons[i].catSavedMsg.current = true;	
			}

			catIcons[i].catSavedMsg.Update();

			if (catIcons[i].catSavedMsg.toggledTrue)
			{
				catSaved.gameObject.SetActive(true);
				catSaved.play = true;
				disableCatSavedUntil = Time.time + disableCatSavedDuration;
				// The popup head takes the texture of the first renderer under this icon's bone.
				catSavedHeadRend.material.mainTexture = catIcons[i].bone.GetComponentInChildren<Renderer>().material.mainTexture;

				if (catIcons[i].changedMesh) {
					catSavedHeadRend.gameObject.GetComponent<MeshFilter>().mesh = catIcons[i].bone.GetComponent<MeshFilter> ().mesh;
					catSavedHeadRend.gameObject.GetComponentInChildren<TriggerAnimation>().triggerUVAnim = null;
				}

				// Each saved message puts the next clip in the second sound slot, and the index
				// stops at the last clip: with three clips, rescues use 0, 1, 2, 2.
				if (rescueAudio != null && rescueAudio.Length > 0)
				{
					catSaved.soundSequence[1].sound = rescueAudio[currentRescueAudio];
					
					currentRescueAudio++;
					currentRescueAudio = Mathf.Min(rescueAudio.Length - 1, currentRescueAudio);
				}
			}

			// After showDeadDelay seconds the skull grows to unit scale, the icon shrinks away and
			// the dead message is raised.
			if (catIcons[i].catDead.current && Time.time > catIcons[i].catDead.toggledTrueTime + showDeadDelay)
			{
				catIcons[i].skullScale.target = Vector3.one;
				catIcons[i].scale.target = Vector3.zero;

				catIcons[i].catDeadMsg.current = true;
			}

			catIcons[i].catDeadMsg.Update();
			
			if (catIcons[i].catDeadMsg.toggledTrue)
			{
				catDead.gameObject.SetActive(true);
				catDead.play = true;
				disableCatDeadUntil = Time.time + disableCatDeadDuration;
				catDeadHeadRend.material.mainTexture = catIcons[i].bone.GetComponentInChildren<Renderer>().material.mainTexture;

				if (catIcons[i].changedMesh)
				{
					catDeadHeadRend.gameObject.GetComponent<MeshFilter>().mesh = catIcons[i].bone.GetComponent<MeshFilter>().mesh;
					catDeadHeadRend.gameObject.GetComponentInChildren<TriggerAnimation>().triggerUVAnim = null;
				}
			}
			
			// Damping and spring force are copied after the icon's Update, so new values take
			// effect on the next frame's springs.
			catIcons[i].Update();
			catIcons[i].scale.damp = damp;
			catIcons[i].scale.springForce = springForce;
			catIcons[i].skullScale.damp = damp;
			catIcons[i].skullScale.springForce = springForce;
        }
    }
}
