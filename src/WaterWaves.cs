using UnityEngine;

/// <summary>
/// Moves child "Wave" transforms as a sine surface and adds decaying ripples from objects that
/// cross the water line. Neighbours placed loopableLength apart are joined at the seam.
/// </summary>
[System.Serializable]
public class WaterWaves : MonoBehaviour
{
	public Timer waterAreasTimer;
	public WaterArea[] waterAreas;
	public Transform[] waterWaves;
	public float waterLevel;
	//how fast the waves move
	public float waveSpeed = 1;
	//how long each wave is
	public float waveLength = 1;
	//how high the wave is
	public float waveHeight = 1;
	//how far the water tension goes
	public float waveSplashRange = 5;
	[System.NonSerialized]		
	public static int maxWaveSplashes = 6;
	public WaveSplash[] waveSplashes;
	public AnimationCurve waveShape;
	public float tweakWaveSpeed = 1;
	public float adjacentWaveTimeOffset = 0.1f;// examples 1,2(next to index 0 val 1),3,4
	public float splashWaveMultiply = 0.2f;

	public GameObject splashPrefab;
	public float bigSplashSpeed = 3;
	public float splashSize = 0.1f;
	public float minSplashSize = 0.3f;

	public void GetWaterAreas()
	{
		waterAreas=GameObject.FindObjectsOfType<WaterArea>();
	}
	public Rigidbody[] rigidbodyList;
	public Vector3[] lastBubblePos;
	public UnderWater[] underWaterScript;

	public float loopableLength=8;
	public WaterWaves hasLoopableLeft;
	public WaterWaves hasLoopableRight;
	public void Start()
	{
		GetWaterAreas();
		// An unset interval falls back to a rescan every 2 seconds.
		if(waterAreasTimer.every==0)waterAreasTimer.every=2f;
		
		GetWaterObjects();
		
		Transform[] holdWaterWaves;
		// GetComponentsInChildren also returns this transform, so only names containing "Wave" are
		// kept.
		holdWaterWaves = transform.GetComponentsInChildren<Transform>();
		UnityScript.Lang.Array waterWavesArray = new UnityScript.Lang.Array();
		// You are using a for statement instead of a foreach, this is so that you have the index
		for(int i = 0;i<holdWaterWaves.Length;i++)
		{
			if(holdWaterWaves[i].name.Contains("Wave"))
				waterWavesArray.Push(holdWaterWaves[i]);
		}
		waterWaves=waterWavesArray.ToBuiltin(typeof(Transform)) as Transform[];
		/// sort the wave objects by descending x position
		SortByXPosition(waterWaves);
		// After sorting, index 0 holds the largest x. Its y at Start becomes the rest level, so
		// the waves must sit flat before play.
		waterLevel = waterWaves[0].position.y;
		//wave splash setup
		waveSplashes = new WaveSplash[maxWaveSplashes];
		// Fixed pool of splashes, reused from the oldest one on.
		for(int i=0;i<waveSplashes.Length;i++)
		{
			waveSplashes[i] = new WaveSplash();
		}
		// Create a waveshape above values in theSecond parameter
		waveShape = new AnimationCurve();
		// The dips and rises shrink in size and end at 0 at time 2.5, so an old splash adds
		// nothing.
		waveShape.AddKey(0,0);
		waveShape.AddKey(0.25f,-1);//  0.75
		waveShape.AddKey(0.5f,0.75f);//  0.20
		waveShape.AddKey(0.75f,-.5f);//  0.05
		waveShape.AddKey(1,0.25f);//     .01
		waveShape.AddKey(1.25f,-.2f);
		waveShape.AddKey(1.5f,0.15f);
		waveShape.AddKey(1.74f,-0.1f);
		waveShape.AddKey(2,0.05f);
		waveShape.AddKey(2.5f,0);
		if(getWaterObjectsTimer.every==0)getWaterObjectsTimer.every=2f;
		
		//find left and right conenctions :D
		WaterWaves[] all=GameObject.FindObjectsOfType<WaterWaves>();
		for(int i=0;i<all.Length;i++)
		{
			if(all[i]==this)
				continue;
			// A neighbour whose position is loopableLength further along +x, within 0.1, becomes
			// the left link. The mirror test sets the right link.
			if(Vector3.Distance((transform.position+new Vector3(loopableLength,0,0)),all[i].transform.position)<0.1f)
			{
				hasLoopableLeft=all[i];
			}
			if(Vector3.Distance((transform.position+new Vector3(-loopableLength,0,0)),all[i].transform.position)<0.1f)
			{
				hasLoopableRight=all[i];
			}
		}
	}
	public Timer getWaterObjectsTimer;
	public void Update()
	{
		waterAreasTimer.Update();
		if(waterAreasTimer.current)
			GetWaterAreas();
		getWaterObjectsTimer.Update();
		if(getWaterObjectsTimer.current)
			GetWaterObjects();
		// rigidbodyList and underWaterScript share indices. Missing or destroyed bodies are skipped
		// until the timed rescan replaces both arrays.
		for(int i = 0;i<rigidbodyList.Length;i++)
		{
			if(rigidbodyList[i]==null)
			{
				continue;
			}
			// The toggled flags fire on entering or leaving the water. Falling gives a negative y
			// velocity, so the splash size comes out positive.
			if(underWaterScript[i].isUnderwater.toggledTrue || underWaterScript[i].isUnderwater.toggledFalse)
				AddSplash(rigidbodyList[i].position,-rigidbodyList[i].velocity.y * splashWaveMultiply,rigidbodyList[i].velocity.y);
		}
		for (int j = 0; j < waterWaves.Length; j++)
		{
			// calculate sin-based height
		    float height = waterLevel + Mathf.Sin(Time.time * waveSpeed + waterWaves[j].position.x * waveLength)*waveHeight;
			Vector3 pos = waterWaves[j].position;
			pos.y = height; 
			waterWaves[j].position = pos;			
		}
		
		//splashes
		for (int i = 0; i < waveSplashes.Length; i++)
		{
			for (int j = 0; j < waterWaves.Length; j++)
			{
				// adjust the y of  waves drawn above & below the world
				var waveDist = Mathf.Abs(waterWaves[j].position.x - waveSplashes[i].position);
				var startTimeDist = Time.time - waveSplashes[i].startTime;
				// Work out how tall the wave from the splash when it was created is
				var newHeight = waveShape.Evaluate((startTimeDist-waveDist*adjacentWaveTimeOffset)*tweakWaveSpeed) * // height
				Mathf.Max(0, (waveSplashRange-waveDist) / waveSplashRange) * //waveLength
				waveSplashes[i].size; // factor by array
				var finalHeight =waterWaves[j].position.y+newHeight;
				Vector3 pos = waterWaves[j].position;
				pos.y = finalHeight; 
				waterWaves[j].position = pos;
			}
		}
		
	}
	public void LateUpdate () 
	{
		if(hasLoopableRight!=null)
		{ 
			DebugUtility.DrawPoint(waterWaves[waterWaves.Length-1].position,0.5f,Color.green);
			// Runs after every Update, so the last wave snaps onto the right neighbour's first
			// wave and the seam has no gap.
			waterWaves[waterWaves.Length-1].position=hasLoopableRight.waterWaves[0].position;
			DebugUtility.DrawPoint(waterWaves[waterWaves.Length-1].position,0.5f,Color.red);
		}
	}
	
	/// <summary>
	/// creates a splash in the array of splashes
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="size">Size.</param>
	public void AddSplash(Vector3 position, float size, float ySpeed)
	{
		// Takes the slot with the smallest startTime. Unused slots start at 0, so they are filled
		// first.
		int mostOldestArrayIndex=0;
		for (int i = 1; i < waveSplashes.Length; i++)
		{
			if(waveSplashes[i].startTime<waveSplashes[mostOldestArrayIndex].startTime)
				mostOldestArrayIndex=i;
		}
		waveSplashes[mostOldestArrayIndex].position=position.x;
		waveSplashes[mostOldestArrayIndex].size=size;
		waveSplashes[mostOldestArrayIndex].startTime=Time.time;
		//splash prefabs only when big splash
		if(position.x>=waterWaves[0].position.x+1 || position.x<=waterWaves[waterWaves.Length-1].position.x || Mathf.Abs(ySpeed)<=bigSplashSpeed)
			return;
		GameObject thisSplash=Instantiate(splashPrefab,position,Quaternion.identity) as GameObject;
		// Passes the wave transforms to StayOnWater on the spawned object.
		thisSplash.GetComponent<StayOnWater>().SetLeftRightWaterObjects(waterWaves);
		thisSplash.transform.localScale=Vector3.one*minSplashSize+new Vector3(0.5f,1,0.5f)*Mathf.Abs(ySpeed)*splashSize;
	}
	/// <summary>
	/// Tests if a world point is under water
	/// </summary>
	/// <returns><c>true</c>, if point in water was ised, <c>false</c> otherwise.</returns>
	/// <param name="point">World Point.</param>
	public bool IsPointInWater(Vector3 point, float detectionOffset)
	{
		for(int i = 0; i < waterAreas.Length; i++)
		{
			if(waterAreas[i].IsPointInWater(point+new Vector3(0,detectionOffset,0)))
				return true;
		}
		return false;
	}
	
	/// Recursive sorting routine for manually sort transforms in an array
	public void SortByXPosition(Transform[] transformArray)
	{
	    bool swapped = false;
	    for (int loopCounter = 0; loopCounter < transformArray.Length-1; loopCounter++)
	    {
	        if (transformArray[loopCounter+1].position.x > transformArray[loopCounter].position.x)
	        {
	            // swap the two
	            Transform temp = transformArray[loopCounter];
	            transformArray[loopCounter] = transformArray[loopCounter+1];
	            transformArray[loopCounter+1] = temp;
	            swapped = true;
	        }
	    }
	    // if they were swapped this time around,
	    // then we need to loop through again to see if any
	    // others are out of place
	    if (swapped)
	        SortByXPosition(transformArray);
	}
	/// <summary>
	/// Gets things in water and puts their rigidboides n array
	/// </summary>
	public void GetWaterObjects()
	{
			// Entries whose UnderWater has no parent stay null. Update skips a null entry.
			underWaterScript=GameObject.FindObjectsOfType<UnderWater>();	
			rigidbodyList =new Rigidbody[underWaterScript.Length];
			for(int i = 0;i<underWaterScript.Length;i++)
			{
				if(underWaterScript[i].transform.parent==null)
					continue;
				rigidbodyList[i]=underWaterScript[i].transform.parent.GetComponent<Rigidbody>();
			}
			lastBubblePos =new Vector3[rigidbodyList.Length];
	}
}
