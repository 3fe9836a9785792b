/*
 * Estimates the frame rate by counting frames over each updateInterval and shows it through OnGUI.
 * badPerformace uses two thresholds: it turns on below lowFPS, turns off above highFPS, and keeps
 * its state in between.
 */
using UnityEngine;
[System.Serializable]
public class FPS:MonoBehaviour
{
	    public float updateInterval = 0.5f;
	    public float nextInterval;
	    public int fps;
      	public bool show = true;
      	public int lastFPSCount;
		
		public int lowFPS = 28;
		public int highFPS = 52;
		
		public bool badPerformace;


    public virtual void  Start (){}
    public virtual void  Update ()
    {
	   if (Time.time > nextInterval)
	   {
		      nextInterval = Time.time + updateInterval;
		      // Frames counted since the last sample are scaled by 1/interval; for example, 26
		      // frames over 0.5 s gives 52.
		      fps = (int) ((Time.frameCount - lastFPSCount) * (1 / updateInterval));
		      lastFPSCount = Time.frameCount;
       }
       if(fps < lowFPS)
       		badPerformace = true;
       if(fps > highFPS)
       		badPerformace = false;
    }
    
   public virtual void  OnGUI ()
   {
       	if (show)
       	{
			GUILayout.Label((fps).ToString());
			if(badPerformace)
				GUILayout.Label("Bad perf.");
		}
	}
}
