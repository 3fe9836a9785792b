/*
 * Animates the water mesh by moving only the vertices inside waveVertsBounds. Start collects them,
 * takes waterLevel from the first one found, and sorts them by descending world x. Update rescans
 * UnderWater objects on a timer and turns each object's in-or-out toggle into a splash prefab and
 * a stored ripple sized by its vertical speed. On non-skipped frames it sets each vertex to a sine
 * height plus the curve-shaped ripples. Update restores the Start rotation first, and LateUpdate
 * then tilts the object about the x axis by its height relative to the main camera.
 */
using UnityEngine;

[System.Serializable]
public class WaterWavesVertex : MonoBehaviour {
	[Header("-----------------Components----------------")]
	public MeshFilter meshF;
	[Header("------------------Input-------------------")]
	public Bounds[] waveVertsBounds;
	[Space(30)]
	//how fast the waves move
	public float waveSpeed = 2;
	//how long each wave is
	public float waveLength = 1;
	//how high the wave is
	public float waveHeight = 0.1f;
	//how far the water tension goes
	[Space(30)]
	public float waveSplashRange = 5;
	public float tweakWaveSpeed = 1;
	public float adjacentWaveTimeOffset = 0.15f;// examples 1,2(next to index 0 val 1),3,4
	public float splashWaveMultiply = 0.06f;//y velocity
	public float upSplashVelocityMultiplier = 0.5f;

	public GameObject splashPrefab;
	public float bigSplashSpeed = 1;
	public float splashObjSizeSpeed = 0.4f;
	public float maxWaveSize = 0.7f;
	public float splashSizeError = 2.0f;//when an object falls in url it will count as splash so thats why this is here
	public float minSplashSize = 0.35f;
	public Vector3 splashPrefabOffset = new Vector3(0,0.7f,0);
	public float disableSplashDuration = 0.3f;
	[Space(30)]
	public float rotationHeight;
	public float deltaOffset;
	public float maxRot = 30;
	public float minRot = -30;
	[Space(30)]
	public int skipAmount = 1;
	public int skipping;
	[Header("--------------------Values-----------------")]
	public int[] waveVerts;
	public Vector3[] holdWaveVerts;
	public float waterLevel;//height of mesh
	[Space(30)]
	public Timer getTimer;
	public WaterArea[] waterAreas;

	public void GetWaterAreas()
	{
		waterAreas=GameObject.FindObjectsOfType<WaterArea>();
	}

	/// <summary>
	/// Gets things in water and puts their rigidboides n array
	/// </summary>
	public void GetWaterObjects()
	{
		// Both arrays are replaced together so their indices match; an entry whose UnderWater has
		// no parent stays null, and lastBubblePos is resized to the same length.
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
	[System.NonSerialized]
	public static int maxWaveSplashes = 6;
	public WaveSplashV[] waveSplashes;
	public AnimationCurve waveShape;
	[Space(30)]
	public Rigidbody[] rigidbodyList;
	public Vector3[] lastBubblePos;
	public UnderWater[] underWaterScript;
	[Space(30)]
	public Quaternion defRotation;
	public void Start () {
		defRotation = transform.rotation;
		//wave splash setup
		waveSplashes = new WaveSplashV[maxWaveSplashes];
		for(int i=0;i<waveSplashes.Length;i++)
		{
			waveSplashes[i] = new WaveSplashV();
		}
		// Create a waveshape above values in theSecond parameter
		waveShape = new AnimationCurve();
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
		GetWaterObjects();

		meshF = GetComponent<MeshFilter>();

		UnityScript.Lang.Array waveVertsList = new UnityScript.Lang.Array();
		UnityScript.Lang.Array waveVertsListPos = new UnityScript.Lang.Array();

		// Each vertex is kept at most once, under the first bound that contains its world
		// position.
		var vertss = meshF.mesh.vertices;
		for (int i = 0; i < vertss.Length; i++) {
			Vector3 pos=transform.TransformPoint(vertss[i]);	
			for(int j=0;j<waveVertsBounds.Length;j++)
			{
				Vector3 hold=waveVertsBounds[j].center;
				// Bounds is a struct, so the array element is shifted to world space in place for
				// the test and restored below; without the restore, the offset would build up with
				// every vertex.
				waveVertsBounds[j].center =	waveVertsBounds[j].center+ transform.position;
				bool found=false;
				if (waveVertsBounds[j].Contains( pos) ) {
					waveVertsList.Push(i);
					waveVertsListPos.Push(pos);
					found=true;
				}
				waveVertsBounds[j].center=hold;
				if(found)
					break;
			}
		}
		waveVerts=(waveVertsList.ToBuiltin(typeof(int)) as int[]);
		holdWaveVerts=(waveVertsListPos.ToBuiltin(typeof(Vector3)) as Vector3[]);

		// Throws if no vertex fell inside any bound, because index 0 would not exist.
		waterLevel =transform.TransformPoint(vertss[waveVerts[0]]).y;

		SortByXPosition();
		if(getTimer.every==0)getTimer.every=2f;//default timer
	}
	
	public bool IsObjBeingPicked(UnderWater obj)
	{
		if(obj.pickable==null)return false;
		if(obj.pickable.beingPicked.current)
			return true;
		return false;
	}
	public void LateUpdate () 
	{
		// For example, deltaa -5 with rotationHeight 2 gives -10 degrees, kept between minRot and
		// maxRot.
		float deltaa=(transform.position.y - Camera.main.transform.position.y)+deltaOffset;
		var rot=deltaa*rotationHeight;
		rot=	Mathf.Clamp(rot,minRot,maxRot);
		transform.RotateAround(transform.position,Vector3.right,rot);
	}
	public void Update () 
	{
		// Undoes the LateUpdate tilt; without it, the RotateAround calls would add up and the
		// vertex matrices below would include the tilt.
		transform.rotation = defRotation;
		getTimer.Update();
		if(getTimer.current)
		{
			GetWaterAreas();
			GetWaterObjects();
		}
		for(int i = 0;i<rigidbodyList.Length;i++)
		{
			if(rigidbodyList[i]==null)
			{
				continue;
			}
			
			if(underWaterScript[i].isUnderwater.toggledTrue || underWaterScript[i].isUnderwater.toggledFalse)
			{
				// Falling objects give a positive size and rising ones a smaller negative size: vy
				// -10 gives 10*0.06 = 0.6, and vy 4 gives -4*0.5*0.06 = -0.12.
				float useVelocity=-rigidbodyList[i].velocity.y;
				if(rigidbodyList[i].velocity.y>0)
					useVelocity*=upSplashVelocityMultiplier;
				useVelocity*=splashWaveMultiply;
				// Sizes at or above splashSizeError are ignored, and smaller ones are clamped, so
				// 0.9 becomes 0.7.
				if(Mathf.Abs(useVelocity)<splashSizeError)
				{
					if(Mathf.Abs(useVelocity)>maxWaveSize)
						useVelocity=Mathf.Sign(useVelocity)*maxWaveSize;
					if(IsObjBeingPicked(underWaterScript[i])==false)
					{
						if(underWaterScript[i].makeSplashes)
							AddSplash(underWaterScript[i].transform.position,useVelocity);
						if(underWaterScript[i].makeWaves)
							AddSWave(underWaterScript[i].transform.position, useVelocity);
						// This is set even when the object makes neither splashes nor waves.
						underWaterScript[i].noSplahUntil=Time.time+disableSplashDuration;
					}
				}
			}
		}
		// Starting from 0, the counter goes to -1 (reset to 1, run), then 0 (return), so with
		// skipAmount 1 the mesh changes every other frame, while detection above runs every frame.
		skipping--;
		if(skipping<0)
			skipping=skipAmount;
		else
			return;
		//modify vertexes
		var useMesh = meshF.mesh;
		var verts = useMesh.vertices;
		var world =transform.localToWorldMatrix;
		var local=transform.worldToLocalMatrix;
		// Each vertex goes to world space, gets a sine height around waterLevel based on time and
		// world x, and is converted back to local space.
		for (int j = 0; j < waveVerts.Length; j++)
		{
			var pos=world.MultiplyPoint3x4(verts[waveVerts[j]]);
			// calculate sin-based height
		    float height = waterLevel + Mathf.Sin(Time.time * waveSpeed+ pos.x*waveLength) * waveHeight;
			pos.y=height;
			verts[waveVerts[j]]=local.MultiplyPoint3x4(pos);
		}
		float finishTiming=waveShape.keys[waveShape.keys.Length-1].time;
		//splashes
		for (int i = 0; i < waveSplashes.Length; i++)
		{
			if(waveSplashes[i].startTime>Time.time+finishTiming)continue;
			for (int j= 0; j < waveVerts.Length; j++)
			{
				// adjust the y of  waves drawn above & below the world
				var pos=world.MultiplyPoint3x4(verts[waveVerts[j]]);

				// The ripple fades linearly to zero at waveSplashRange and arrives later with
				// distance: with a range of 5 and waveDist 2, the factor is 0.6 and the delay is
				// 2*0.15 = 0.3 seconds.
				var waveDist = Mathf.Abs(pos.x - waveSplashes[i].position);
				var startTimeDist = Time.time - waveSplashes[i].startTime;
				// Work out how tall the wave from the splash when it was created is
				var newHeight = waveShape.Evaluate((startTimeDist-waveDist*adjacentWaveTimeOffset)*tweakWaveSpeed) * // height
				Mathf.Max(0, (waveSplashRange-waveDist) / waveSplashRange) * //waveLength
				waveSplashes[i].size; // factor by array
				var finalHeight=pos.y+ newHeight;
				pos.y=finalHeight;
				//not change xz
				pos.x=holdWaveVerts[j].x;
				pos.z=holdWaveVerts[j].z;
				verts[waveVerts[j]]=local.MultiplyPoint3x4(pos);
			}
		}
        // write the sin-based waves back onto the mesh
		meshF.mesh.vertices=verts;
	}
	public void AddSplash(Vector3 position, float size)
	{
		var vertss = meshF.mesh.vertices;
		// waveVerts is sorted by descending x, so leftX has the largest x and rightX the smallest;
		// a splash spawns only strictly between them.
		Vector3 leftX =transform.localToWorldMatrix.MultiplyPoint3x4((vertss[waveVerts[0]]));
		Vector3 rightX =transform.localToWorldMatrix.MultiplyPoint3x4((vertss[waveVerts[waveVerts.Length-1]]));
		if(position.x>=leftX.x || position.x<=rightX.x )
			return;
		GameObject thisSplash=Instantiate(splashPrefab,position,Quaternion.identity) as GameObject;
		// For example, size 0.6 with a speed of 0.4 and a minimum of 0.35 gives a scale of 0.35
		// plus (0.24, 0.6, 0.24).
		thisSplash.transform.localScale=Vector3.one*minSplashSize+new Vector3(1,2.5f,1)*Mathf.Abs(size)*splashObjSizeSpeed;
		thisSplash.transform.position+=splashPrefabOffset;
	}
	/// <summary>
	/// Overwrites one ripple slot with this x, size and the current time.
	/// </summary>
	public void AddSWave(Vector3 position, float size)
	{
		int mostOldestArrayIndex=0;
		for (int i = 1; i < waveSplashes.Length; i++)
		{
			if(waveSplashes[i].startTime<waveSplashes[i-1].startTime)
				mostOldestArrayIndex=i;
		}
		waveSplashes[mostOldestArrayIndex].position=position.x;
		waveSplashes[mostOldestArrayIndex].size=size;
		waveSplashes[mostOldestArrayIndex].startTime=Time.time;
	}

	/// Recursive sorting routine for manually sort transforms in an array
	public void SortByXPosition()
	{
		// Bubble sort by descending world x that recurses after any pass with a swap; both arrays
		// swap together so their indices stay paired.
		bool holdWaving = false;
		 var vertss = meshF.mesh.vertices;
	    for (int loopCounter = 0; loopCounter < waveVerts.Length-1; loopCounter++)
	    {
			var pos=transform.TransformPoint(vertss[waveVerts[loopCounter+1]]);
			var pos2=transform.TransformPoint(vertss[waveVerts[loopCounter]]);
	        if (pos.x > pos2.x)
	        {
	            // swap the two
	            var temp = waveVerts[loopCounter];
	            waveVerts[loopCounter] = waveVerts[loopCounter+1];
	            waveVerts[loopCounter+1] = temp;
	            var temp2 = holdWaveVerts[loopCounter];
	            holdWaveVerts[loopCounter] = holdWaveVerts[loopCounter+1];
	            holdWaveVerts[loopCounter+1] = temp2;
	            holdWaving = true;
	        }
	    }
	    // if they were swapped this time around,
	    // then we need to loop through again to see if any
	    // others are out of place
	    if (holdWaving)
	        SortByXPosition();
		
	}
	public void OnDrawGizmosSelected()
	{
	}
}

/// <summary>
/// One ripple: the world x of its origin, the Time.time it began, and its signed height scale.
/// </summary>
[System.Serializable]
public class WaveSplashV
{
	public float position;
	public float startTime;
	public float size;
}
