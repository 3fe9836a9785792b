/*
 * Plays a tune once, the first time a nearby pickable object starts being picked up, and can spawn
 * a prefab where that object is. It keeps searching for a pickable within radius until it finds
 * one, and searches again if the one it holds is disabled before being picked.
 */
using UnityEngine;
using System;

[Serializable]
public class TuneOnPick : MonoBehaviour
{
    public PickableRigidbody pickable;
	public float radius;
    public bool played;
    public PlayRandomSound tune;
    [Space(30)]
    public GameObject createPrefab;

	/// <summary>
	/// Takes the first enabled pickable within radius in FindObjectsOfType order, not the nearest.
	/// </summary>
	public virtual void GetPickable()
	{
		var pickables = FindObjectsOfType<PickableRigidbody>();
		for(var i = 0; i < pickables.Length; i++)
		{
			var distAway = Vector3.Distance(transform.position, pickables[i].transform.position);
			if(distAway < radius && pickables[i].enabled)
			{
				pickable = pickables[i];
				break;
			}
		}
	}
    
    public virtual void Start(){}
    
    public virtual void Update()
	{
		if(!played)
		{
			// Once played is set, nothing in here runs again.
			if(pickable == null) GetPickable();
			else if(pickable.beingPicked.toggledTrue)
			{
				tune.Play();
				played = true;
                if (createPrefab != null)
                {
					var obj = Instantiate(createPrefab) as GameObject;
                    // The prefab spawns at the pickable's position at the moment of pickup.
                    obj.transform.position = pickable.transform.position;
                }
			}
			else if(!pickable.enabled) GetPickable();
		}
	}

    public virtual void OnDrawGizmosSelected(){}
    public virtual void Main(){}
}
