/*
 * Watches UVFrameGroups found under tagged objects. When one enters any of a zone's bounds, which
 * are placed relative to the owning transform, it applies a list of UV frames and can force sweat
 * drops. SetFrameBounds drives each FrameZone once per frame. Each zone rescans its tags on its
 * timer. frameGroups, sweat and inBound are parallel arrays indexed together.
 */
using UnityEngine;

[System.Serializable]
public class FrameZone
{
    [Header(
	      "-------------------------------Values------------------------")]
    public UVFrameGroups[] frameGroups ;
    public Timer getTimer ;
    [Header(
	      "--------------------------------Input-------------------------")]
    public string[] tags ;
    public Bounds[] bounds;
    public Color debugColor;
    public ToggleBoolean[] inBound ;
    public UVFrame[] frames ;
    public bool forceSweat ;
    public SweatDropsParticles[] sweat;
    
    /// <summary>
    /// Adds the first UVFrameGroups under each tagged object. An object without one adds a null
    /// entry, which later loops skip.
    /// </summary>
    public virtual void  SearchTags (){
	    
	    var temp = new UnityScript.Lang.Array();
		
		for (int t =0; t < tags.Length; t++){
			var tempObjAll = GameObject.FindGameObjectsWithTag(tags[t]);
			for (int i= 0; i < tempObjAll.Length; i++){
				var tempObj = (UVFrameGroups) tempObjAll[i].GetComponentInChildren(typeof(UVFrameGroups));
				temp.Push(tempObj);
			}
		}
		
		var oldGroups = frameGroups;
		var oldInBound = inBound;
		frameGroups = temp.ToBuiltin(typeof(UVFrameGroups)) as UVFrameGroups[];
		
	    sweat = new SweatDropsParticles[frameGroups.Length];
	    
	    for (int i = 0; i < frameGroups.Length; i++){
		    if (frameGroups[i] == null
		    		||frameGroups[i].transform.parent == null)
				continue;
		    
		    sweat[i] = frameGroups[i].transform.parent.GetComponentInChildren<SweatDropsParticles>();
	    }
	    
		inBound = new ToggleBoolean[frameGroups.Length];
		for (int i = 0; i < inBound.Length; i++){
			// A group found again keeps its previous state, so only a real entry counts.
			if (frameGroups[i] != null && oldGroups != null && oldInBound != null){
				for (int j = 0; j < oldGroups.Length && j < oldInBound.Length; j++){
					if (oldGroups[j] == frameGroups[i] && oldInBound[j] != null){
						inBound[i] = oldInBound[j];
						// Clearing the matched old slot keeps one old state from being handed to
						// two entries when the same group appears twice.
						oldGroups[j] = null;
						break;
					}
				}
			}
			if (inBound[i] == null)
				inBound[i] = new ToggleBoolean();
		}
	}
    
    public virtual void  Update ( Transform t  ){
	        getTimer.Update();
			if (getTimer.current){
				// A zero interval is replaced with 2 on the first tick.
				if (getTimer.every == 0)
					getTimer.every = 2;
				
				SearchTags();
			
			}
			for (int i = 0; i < frameGroups.Length; i++){
			    
			    if (frameGroups[i] == null)
			    	continue;
			    	
		    	inBound[i].current = false;
		    	for (int s = 0; s < bounds.Length; s++){
			    	
			    	// Bounds are stored relative to the transform. Each one is shifted by the
			    	// transform's position for the test and then restored, so the stored value
			    	// stays local. The loop stops at the first bound that contains the group.
			    	var center = bounds[s].center;
			    	bounds[s].center += t.position;
			    	if (bounds[s].Contains(frameGroups[i].transform.position))
				    	inBound[i].current = true;
				    	
				    bounds[s].center = center;
				    
				    if (inBound[i].current)
				    	break;
			    }
				
				inBound[i].Update();
				// Frames are applied only on the frame a group enters a bound, not on every frame
				// it stays inside. With forceSweat, sweat is forced for 3 seconds from then.
				if (inBound[i].toggledTrue){
					for (int u = 0; u < frames.Length; u++){
						frameGroups[i].SetFrame(frames[u]);
						if (forceSweat && sweat != null && sweat[i] != null)
							sweat[i].forceSweatDropUntil = Time.time + 3;
					}
				}
			}

		}
    
}

[System.Serializable]
public class SetFrameBounds : MonoBehaviour
{
    public FrameZone[] frameZones;
    
    public virtual void  Start (){
	}

    /// <summary>
    /// Each zone receives this transform, which places its bounds.
    /// </summary>
    public virtual void  Update (){
        for (int i = 0; i < frameZones.Length; i++)
            frameZones[i].Update(transform);
    }
    
    public virtual void  OnDrawGizmosSelected (){
	}
}
