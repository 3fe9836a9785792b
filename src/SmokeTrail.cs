/*
 * Builds a ribbon mesh behind a moving transform. A point is dropped each time the rocket travels
 * far enough, and then drifts under random velocity, gravity, neighbour blending and drag while it
 * widens and fades. Each frame Update moves every point and derives two edge vertices per point
 * from the directions to its neighbours. It then either rebuilds the mesh when the point count
 * changed or only repositions vertices, and finally removes expired points. The points list is
 * ordered oldest first, and the mesh methods rely on each point's vertex pair sitting at indices
 * 2i and 2i+1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SmokePoint {
	public Vector3 position;
	public Vector3 velocity;
	public float createTime;
	public int vertexA;	//Index of vertex A
	public int vertexB;	//Index of vertex B
	public Vector3 vertexAPosition;
	public Vector3 vertexBPosition;
	public float width;
	public float uvPhase;
	public float vColorAlpha;
	
	public SmokePoint ( Vector3 newPosition ) {
		position = newPosition;
	}
}


[System.Serializable]
public class SmokeTrail : MonoBehaviour { //Creates a sideways billboard for a 'smoke trail'. Attached to an object with a meshrenderer, material and meshfilter
	public Transform rocket;
	/// <summary>
	/// Holds SmokePoint entries oldest first, since AddPointNow pushes new points to the end.
	/// </summary>
	public UnityScript.Lang.Array points = new UnityScript.Lang.Array();
	public bool emit = true;
	public float pointEveryDistanceUnit;	//How far the object must move from last smoke point creation position before creating another point
	public Vector3 lastSmokePointCreatePosition;
	public bool debug;
	
	public Vector3 smokeGravity;
	public float smokeChaos;
	public float smokeDrag;//lerps velocity to zero
	public float smokeDuration;
	public float smokeContinuity; //Keeps points together based on proximity
	/// <summary>
	/// Neighbours closer than this pull a point's velocity toward theirs, more strongly the closer
	/// they are.
	/// </summary>
	public float smokeContinutiyRange; 
	public float smokeContinuityPointRange;
		
	public float defualtSmokeWidth;
	public float smokeWidthExpandSpeed;
	
	public MeshFilter meshFilter;
	
	public float smokeUVStart;
	public float smokeUVEnd;
	public float smokeUVPhaseStep;	//How much the Y UV is decreased after each point
	public float currentSmokeUVPhase;	//New point
	public float startVColorAlpha = 1.0f;
	public float smokeFadeSpeed;
	public bool unParent = false;	//Ignore parent properties
	public bool autoDestroy = true;	//If there are no points left, destroy it
	
	public virtual void Start () {
		if ( unParent ){
			transform.parent = null;	//Ignore motion effects on GameObject
			// With identity position, rotation and scale, worldToLocalMatrix is identity, so
			// world-space vertices go into the mesh unchanged.
			transform.position = Vector3.zero;
			transform.rotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
		AddPointNow();
		meshFilter.mesh = new Mesh ();
		meshFilter.mesh.name = transform.name + " Smoke Trail";
	}
	
	public virtual void Update () {
		// Adding the point before the loop gives it vertices this same frame, and the changed
		// count makes the mesh rebuild below.
		if ( rocket != null )
		if ( Vector3.Distance ( rocket.position , lastSmokePointCreatePosition ) > pointEveryDistanceUnit )
		if ( emit )
			AddPointNow();

		int index = 0;
		int vertex = 0;
		foreach ( SmokePoint x in points ) {
			x.position = x.position + x.velocity * Time.deltaTime;
			
			x.velocity = x.velocity + smokeGravity * Time.deltaTime;
			for ( float y = index - smokeContinuityPointRange ; y <= index + smokeContinuityPointRange ; y += 1 )
			{
				// Skips the point itself and out-of-range indices; because of the points.length-1
				// test, the newest point is never used as a neighbour.
				if ( y == index || y < 0 || y >= points.length-1 )
					continue;
					
				SmokePoint a = (SmokePoint)points[(int)y];
				// distAmp falls linearly from 1 at zero distance to 0 at smokeContinutiyRange and
				// beyond; with range 2 and distance 0.5 it is (2 - 0.5) / 2 = 0.75.
				float distAmp = Mathf.Max(0, smokeContinutiyRange - Vector3.Distance ( x.position , a.position )) / smokeContinutiyRange;
				x.velocity = Vector3.Lerp ( x.velocity, a.velocity, distAmp * smokeContinuity * Time.deltaTime );
			}
			x.velocity = Vector3.Lerp ( x.velocity, Vector3.zero, Time.deltaTime * smokeDrag );
			
			x.width = x.width + smokeWidthExpandSpeed * Time.deltaTime;
			
			// Edge vertices come from a frame at the point aimed along the trail with
			// Vector3.forward as up, so local X offsets of plus and minus half the width land on
			// either side of the trail direction.
			Matrix4x4 matrixA = new Matrix4x4();
			Matrix4x4 matrixB = new Matrix4x4();
			Vector3 vertexAPosition = Vector3.zero;
			Vector3 vertexBPosition = Vector3.zero;
			Vector3 vertexACombinePosition = Vector3.zero;
			Vector3 vertexBCombinePosition = Vector3.zero;
			if ( index != points.length - 1 ) {
				SmokePoint atMorebA = (SmokePoint)points[index+1];
				matrixB.SetTRS ( x.position , Quaternion.LookRotation(atMorebA.position-x.position,Vector3.forward) , Vector3.one );
				vertexACombinePosition = matrixB.MultiplyPoint3x4 (new Vector3 ( x.width*0.5f , 0 ,0));
				vertexBCombinePosition = matrixB.MultiplyPoint3x4 (new Vector3 ( -x.width*0.5f , 0 ,0));
			}
			if ( index != 0 ) {
				SmokePoint atOnAfter = (SmokePoint)points[index-1];
				matrixA.SetTRS ( x.position , Quaternion.LookRotation(x.position-atOnAfter.position,Vector3.forward) , Vector3.one );
	
				vertexAPosition = matrixA.MultiplyPoint3x4 (new Vector3 ( x.width*0.5f , 0 ,0));
				vertexBPosition = matrixA.MultiplyPoint3x4 (new Vector3 ( -x.width*0.5f , 0 ,0));
			}
			// Interior points average the edges from the incoming and outgoing directions to
			// smooth the bend. The first point uses only the outgoing direction and the last only
			// the incoming one. With a single point neither exists, so both vertices stay at
			// Vector3.zero.
			if ( index != 0 && index != points.length-1)
			{
				x.vertexAPosition = (vertexAPosition+vertexACombinePosition)*0.5f;	//middle point
				x.vertexBPosition = (vertexBPosition+vertexBCombinePosition)*0.5f;
			}
			if ( index == 0 )
			{
				x.vertexAPosition = vertexACombinePosition;
				x.vertexBPosition = vertexBCombinePosition;
			}
			if ( index == points.length-1 ) 
			{
				x.vertexAPosition = vertexAPosition;
				x.vertexBPosition = vertexBPosition;
			}
			// Point i owns vertices 2i and 2i+1, and the mesh methods write through these indices.
			x.vertexA = vertex;
			vertex ++;
			x.vertexB = vertex;
			vertex ++;
			
			// Alpha moves a fraction deltaTime times smokeFadeSpeed of the way to zero each frame,
			// fading fast at first and then more slowly.
			x.vColorAlpha = Mathf.Lerp ( x.vColorAlpha, 0, Time.deltaTime * smokeFadeSpeed );
			
			index ++;
		}
		
		index = 0;
		if ( meshFilter.mesh.vertices.Length != points.length*2 )
			ReBuildMesh();	//Rebuild entire mesh routine -- stratch builds full mesh. way too slow to perform every update
		else
			PositionMesh();	//Subroutine that only changes positions. Doesn't recalculate. Fast
		SetMeshVColors();	//Subroutine to only alter the vColor alphas
		
		// Expired points are removed after the mesh is written, so they still show this frame and
		// the count change forces a rebuild next frame. The index only advances when nothing is
		// removed, because RemoveAt shifts later points down.
		while ( index < points.length )
		{
			SmokePoint b = (SmokePoint)points[index];
			if ( Time.time > b.createTime + smokeDuration )
				points.RemoveAt(index);	//Remove old points
			else
				index ++;
		}
		
		if ( points.length == 0 && autoDestroy )
			Destroy ( gameObject );
	}

	public virtual void AddPointNow () {
		lastSmokePointCreatePosition = rocket.position;
		SmokePoint newPoint = new SmokePoint ( rocket.position );
		// Random drift up to smokeChaos in size; z is zeroed so the drift stays in the XY plane.
		newPoint.velocity = Random.insideUnitSphere * smokeChaos;
		newPoint.velocity.z = 0;
		newPoint.createTime = Time.time;
		newPoint.width = defualtSmokeWidth;
		newPoint.uvPhase = currentSmokeUVPhase;
		newPoint.vColorAlpha = startVColorAlpha;
		currentSmokeUVPhase += smokeUVPhaseStep;
		points.Push ( newPoint );
	}
	
	public virtual void SetMeshVColors () {
		// Sized from the mesh's current colour count, which ReBuildMesh sets to two per point.
		// Vertex r belongs to point r / 2, so with 3 points vertices 4 and 5 read point 2. The
		// first and last vertices are transparent so both trail ends fade out.
		Color[] colors = new Color [meshFilter.mesh.colors.Length];
		for ( int r = 0 ; r < colors.Length ; r ++ ) {
			int pairIndex = r / 2;	//Integer
			SmokePoint atPoint = (SmokePoint)points[pairIndex];
			if ( r == 0 || r == colors.Length-1 )
				colors[r] = new Color (0,0,0,0);
			else
				colors[r] = new Color (1,1,1,atPoint.vColorAlpha);
		}
		meshFilter.mesh.colors = colors;
	}
	
	public virtual void PositionMesh () {
		// Mesh.vertices and Mesh.uv return copies, so the arrays are edited and then assigned
		// back, with positions converted to this transform's local space.
		Vector3[] verticesBuffer = meshFilter.mesh.vertices;
		Vector2[] uvBuffer = meshFilter.mesh.uv;
		for ( int index = 0 ; index < points.length ; index ++ ) {
			SmokePoint at = (SmokePoint)points[index];
			verticesBuffer[at.vertexA] = transform.worldToLocalMatrix.MultiplyPoint3x4 ( at.vertexAPosition );
			verticesBuffer[at.vertexB] = transform.worldToLocalMatrix.MultiplyPoint3x4 ( at.vertexBPosition );
			uvBuffer[at.vertexA] = new Vector2 ( smokeUVStart, at.uvPhase );
			uvBuffer[at.vertexB] = new Vector2 ( smokeUVEnd, at.uvPhase );
		}
		meshFilter.mesh.vertices = verticesBuffer;
		meshFilter.mesh.uv = uvBuffer;
		
		meshFilter.mesh.RecalculateBounds ();
	}
	
	public virtual void ReBuildMesh () {
		if ( meshFilter.mesh == null )
			meshFilter.mesh = new Mesh ();
		else
			meshFilter.mesh.Clear ();
		
		Vector3[] vertices = new Vector3 [points.length*2];	//2 vertices for each point
		for ( int index = 0 ; index < points.length ; index ++ ) {
			SmokePoint at = (SmokePoint)points[index];
			vertices[at.vertexA] = transform.worldToLocalMatrix.MultiplyPoint3x4 ( at.vertexAPosition );
			vertices[at.vertexB] = transform.worldToLocalMatrix.MultiplyPoint3x4 ( at.vertexBPosition );
		} 
		
		Color[] colors = new Color [vertices.Length]; //Color alpha based on time lived
		for ( int index = 0 ; index < colors.Length ; index ++)
		{
			if ( index == 0 || index == colors.Length-1 )
				colors[index] = new Color (0,0,0,0);
			else
				colors[index] = new Color (1,1,1,1);
		}
		
		List<int> triangles = new List<int> (); //Dynmic List
		// Each pair of consecutive points forms a quad of two triangles, (i, i+1, i+2) and (i+1,
		// i+3, i+2). With 3 points there are 6 vertices and the loop runs for i = 0 and 2. A
		// single point gives no triangles.
		for ( int index = 0 ; index < vertices.Length-3 ; index += 2 ) {
			triangles.Add ( index );
			triangles.Add ( index+1 );	//lowerright,upperright,upperleft,downright,upperleft,downleft
			triangles.Add ( index+2 );
			triangles.Add ( index+1 );
			triangles.Add ( index+3 );
			triangles.Add ( index+2 );
		}
		
		Vector2[] uvs = new Vector2 [vertices.Length];
		for ( int index = 0 ; index < points.length ; index ++ ) {
			SmokePoint at = (SmokePoint)points[index];
			// U spans smokeUVStart to smokeUVEnd across the width. V is the point's uvPhase, fixed
			// at creation, so the texture moves with the smoke.
			uvs[at.vertexA].x = smokeUVStart;
			uvs[at.vertexB].x = smokeUVEnd;
			uvs[at.vertexA].y = at.uvPhase;
			uvs[at.vertexB].y = at.uvPhase;
		}
		 
		meshFilter.mesh.vertices = vertices;
		meshFilter.mesh.uv = uvs;
		meshFilter.mesh.colors = colors;
		meshFilter.mesh.triangles = triangles.ToArray();
		
		meshFilter.mesh.RecalculateBounds ();
		meshFilter.mesh.RecalculateNormals();
	}
	
	public virtual void OnDrawGizmos () {
	}
	
	public virtual void Reset () {
		points.Clear();
		ReBuildMesh();
	}
}
