using System;
using UnityEngine;

[Serializable]
public class WaitProsperoArea : MonoBehaviour
{
    public WaitProspero[] waitArea;
    public string catTag = "Cat";
    public bool debug;

    public virtual void Start()
    {
        // Cats are told to refetch areas from here, because a cloned child carrying area values
        // does not run Start again on the cats.
        WaitForProspero[] waits = FindObjectsOfType<WaitForProspero>();

        // this is done this way, because this way, the objects can be instantiated without issues, because WaitForProsperoArea can be in a child with values
        // on the waitArea's, but when instantiating that child again, the Start isn't called again
        for (int i = 0; i < waits.Length; i++)
        {
            StartCoroutine(waits[i].GetWaitAreas());
        }
    }

    public virtual void OnDrawGizmosSelected()
    {
    }
}
