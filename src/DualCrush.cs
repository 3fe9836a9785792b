using UnityEngine;

/// <summary>
/// This class is used for double press pillar traps.
/// </summary>
[System.Serializable]
public class DualCrush : MonoBehaviour
{
	public ConfigurableJoint top;
	public ConfigurableJoint bottom;
	public float anchorOpen = 3.5f;
    public ToggleBoolean closed;
	public float anchorYTarget;
	public float anchorYOpenSpeed;
	public float anchorYCloseSpeed;
	
    public TimerToggle openClose;
	
	//is the trap affected by light or persons
    public bool pauseOnObj = false;
    public string pauseForTag;
    public GameObject[] pauseObjs;
    public Timer getTimer;

    public Bounds pauseBounds;

	//setup
	public void Start()
	{
		// An unset interval of zero is replaced with 6 so the tag search below has a nonzero
		// period.
		if (getTimer.every == 0) getTimer.every = 6;
	}

	public void Update()
	{
        getTimer.Update();
		if (getTimer.current && pauseOnObj)
		{
			// The tag search runs only on timer ticks, so objects spawned between ticks are not
			// seen until the next one.
			pauseObjs = GameObject.FindGameObjectsWithTag(pauseForTag);
		}
        
		bool pause = false;
        
        if (pauseOnObj && pauseObjs != null)
        {
            //look for lights/persons in the bounds of the gameobject
            for (int i = 0; i < pauseObjs.Length; i++)
            {
                if (pauseObjs[i] == null)
                    continue;
				
                // Bounds are tested in offsets from this object's position, so pauseBounds is
                // relative to the trap and ignores its rotation and scale.
                if (pauseBounds.Contains(pauseObjs[i].transform.position - transform.position)) 
                {
                    pause = true;
                    break;
                }
            }
        }

        if (pause)
        {
            // While something is inside, openClose is not updated, so its timing resumes where it
            // stopped once the area is clear.
            closed.current = true;
        }
        else
        {
            openClose.Update();
            
			//once it begans to get close the double trap will close quickly
            if (openClose.A.toggledTrue)
                closed.current = true;
            if (openClose.B.toggledTrue)
                closed.current = false;
        }
        closed.Update();
        
        //switch between a target position depending on whether the trap is open/closed
        if (closed.toggledTrue) anchorYTarget = anchorOpen;
        if (closed.toggledFalse) anchorYTarget = 0;

        float openCloseSpeed;
        // Any positive target uses the open speed and a target of 0 uses the close speed.
        if (anchorYTarget > 0) openCloseSpeed = anchorYOpenSpeed;
        else openCloseSpeed = anchorYCloseSpeed;

        top.anchor = new Vector3(top.anchor.x, Mathf.MoveTowards(top.anchor.y, -anchorYTarget, Time.deltaTime * openCloseSpeed), top.anchor.z);
        bottom.anchor = new Vector3(bottom.anchor.x, Mathf.MoveTowards(bottom.anchor.y, anchorYTarget, Time.deltaTime * openCloseSpeed), bottom.anchor.z);
	}

	public void OnDrawGizmosSelected()
	{
	}
}
