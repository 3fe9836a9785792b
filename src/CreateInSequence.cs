/*
 * Spawns prefabs at timed offsets while createNow is on, counting from the moment it switches on.
 * Each timed entry fires at most once per run. Switching createNow off clears every created flag,
 * so the next run repeats the whole sequence.
 */
using UnityEngine;

[System.Serializable]
public class PrefabTimedCreation
{
	
    public Transform prefab;
    /// <summary>
    /// Each element is spawned separately, using its own trigger time, local position, rotation and
    /// scale.
    /// </summary>
    public PrefabCreationTimePosition[] createTimePosition;
    public float randomizePosition;
}

[System.Serializable]
public class PrefabCreationTimePosition
{
    public bool created;
    public Vector3 createInLocalPosition;
    public float timeTrigger;
    public Vector3 rotation;
    public Vector3 scale;
	
	
}

[System.Serializable]
public class CreateInSequence : MonoBehaviour {


    public PrefabTimedCreation[] prefabList;
    public float startTime;
    /// <summary>
    /// Update reads its current, toggledTrue and toggledFalse states after calling its Update.
    /// </summary>
    public ToggleBoolean createNow;
	
	// Use this for initialization
	public void Start () {


	}
	
	// Update is called once per frame
	public void Update () {

        createNow.Update();
        // Restarts the sequence clock, so every timeTrigger is measured from this frame.
        if (createNow.toggledTrue)
            startTime = Time.time;

        for (int i = 0; i < prefabList.Length; i++)
            for (int j = 0; j < prefabList[i].createTimePosition.Length; j++)
            {
                if (createNow.toggledFalse)
                    prefabList[i].createTimePosition[j].created = false;
                // Fires only on the first frame past the trigger time. The created flag blocks
                // repeats until the next toggledFalse.
                if (createNow.current && !prefabList[i].createTimePosition[j].created && Time.time > startTime + prefabList[i].createTimePosition[j].timeTrigger)
                {
                    // The local offset is carried through this object's transform into world
                    // space. The result is jittered by a random point inside a sphere of radius
                    // randomizePosition.
                    Transform temp = (Transform)Instantiate(prefabList[i].prefab, transform.TransformPoint(prefabList[i].createTimePosition[j].createInLocalPosition) + Random.insideUnitSphere * prefabList[i].randomizePosition, Quaternion.Euler(prefabList[i].createTimePosition[j].rotation));
                    // Multiplies per axis with the prefab's own scale: (1,1,1) keeps it unchanged
                    // and any zero component flattens that axis.
                    temp.localScale = Vector3.Scale(temp.localScale, prefabList[i].createTimePosition[j].scale);
                    prefabList[i].createTimePosition[j].created = true;
                }
            }
	}


    public void OnDrawGizmosSelected()
    {
    }
}
