using UnityEngine;

[System.Serializable]
public class RayPoint
{
    //vert index
    public int vertexA;
    public int vertexB;
    //shift vert position
    public Vector3 vertexAPosition;
    public Vector3 vertexBPosition;
}

/// <summary>
/// This class modifies a mesh to make it look like electric bolt
/// </summary>
[System.Serializable]
public class ElectricRayMesh : MonoBehaviour
{  
	//the beam's colour
    public Color rayColor;

	//start and end positions
    public Transform start;
	public Transform end;
    public Vector3 endPosition;
	public Vector3 endPositionOffset;

	//distance between start/end
	public float distance;

	//the mesh and renderer
	public MeshFilter meshFilter;
	public MeshRenderer meshRenderer;

	//the ray is a series of connected lines with each point created between the start/end
    public Vector3[] points;
	
	//used to make the amount of points relative to the distance
    public float pointsPerUnitDistance;
	//number of base points
    public int pointsAmountBase;
	//total amount of points (points + base * distance)
	public int pointAmount;

	//sphereCenter is the center of the line
	//centerOffset is the current amount to offset by
	//centerOffsetMultiplier is used to multiply based on the current direction (left or right)
	//minCenterOffset is the minimum amount to offset by
	//sphereExpandCurve is used to increase the amount of offset based on what point the ray is on
    public Vector3 sphereCenter;
    public float centerOffset;
    public float centerOffsetMultiplier;
    public float minCenterOffset;
    public AnimationCurve sphereExpandCurve;
	
	//used to add wave effect to each point
    public float waveLength;
    public float waveSpeed;
    public float waveAmplitude;
    public float waveOffset;
    
	//contains the index for the vertices and their positons
    public RayPoint[] rayPoints;
    
    //width of the line
    public float rayWidth;
	
	//uv width per vertex pair and vertical uv range
    public float uvXwidth;
    public float uvYmin;
	public float uvYmax;

	//the circle end
    public int circlePoints;
    public float circleRadius;
    public Vector3 circleCenter;
	
    public float circleWaveSpeed;
    public float circleWaveLength;
    public float circleWaveAmplitude;
    public float circleRotationOffset;

	//used to lerp a beam from start to finish
	public float fade;
    public float previousFade;
    
    public float fadeOpposite;
    public float previousFadeOpposite;

    public bool debug;

	//setup
	public void Start()
    {
        // The mesh is created here, so Update and ReBuildMesh expect Start to have run.
        MeshFilter mf = meshFilter.GetComponent<MeshFilter>();
        meshFilter.mesh = new Mesh();
        meshFilter.mesh.name = "Electric Ray";
    }

	//Update
    public void Update()
    {
		if (end != null)
            endPosition = end.position + endPositionOffset;

        // Values within 0.01 of the ends snap to 0 or 1 so the fade checks below see exact ends.
        if (fade < 0.01f) 
            fade = 0;
        if (fade > 0.99f)
            fade = 1;

        if (fadeOpposite < 0.01f) 
            fadeOpposite = 0;
        if (fadeOpposite > 0.99f)
            fadeOpposite = 1;

        // Geometry is rebuilt only while fade is visible; colours are still updated below.
        if (fade > 0.01f)
        {
            distance = Vector3.Distance(start.position, endPosition);
            // Example: base 10, distance 4, 2 points per unit, circlePoints 8 gives 10 + 8 + 8 =
            // 26 points.
            pointAmount = (int)(pointsAmountBase + distance * pointsPerUnitDistance + circlePoints);
            
            //flags the size of the ray has changed
            bool modified = false;
            // A changed count needs new arrays and new triangles and uvs, so a full rebuild is
            // flagged.
            if (points.Length != pointAmount)
            {
                points = new Vector3[pointAmount];
                rayPoints = new RayPoint[pointAmount];
                modified = true;
            }

            //find the center between the start and end points
            sphereCenter = (start.position + endPosition) / 2;

            //rotate the sphere toward the player
            Matrix4x4 mat = new Matrix4x4();
            mat.SetTRS(sphereCenter, Quaternion.LookRotation(start.position - endPosition, Vector3.forward), Vector3.one);
            // Moves the bend centre sideways by centerOffset in the frame facing along the ray;
            // this uses the offset from the previous frame, since it is set after.
            sphereCenter = mat.MultiplyPoint3x4(new Vector3(centerOffset, 0, 0));
            
            // The sign term keeps a minimum sideways push in the direction the end lies along x.
            centerOffset = (endPosition.x - start.position.x) * centerOffsetMultiplier + Mathf.Sign(endPosition.x - start.position.x) * minCenterOffset;

			//calculate points
            for (int i = 0; i < points.Length - circlePoints; i++)
            {
                // Uses only the line points, not the circle points; fewer than two line points
                // divide by zero.
                float normalised = i * 1.0f / ((points.Length - circlePoints) - 1);
                points[i] = Vector3.Lerp(start.position, endPosition, normalised);
                // Each point is pushed away from sphereCenter, scaled by the curve at its position
                // and by a travelling sine wave.
                points[i] += (points[i] - sphereCenter).normalized * sphereExpandCurve.Evaluate(normalised) * (Mathf.Sin(Time.time * waveSpeed + normalised * waveLength) * waveAmplitude + waveOffset);
            }

			//find the center of the cicle end
            circleCenter = points[points.Length - circlePoints - 1] + new Vector3(0, -circleRadius, 0);

			//calculate the cicle's points
			float i2 = 0;
            for (int i = points.Length - circlePoints; i < points.Length; i++)
            {
                float normalised = i2 / circlePoints;
                // circleRotationOffset is added after the degree-to-radian conversion, so it is in
                // radians.
                float angle = normalised * 360 * Mathf.Deg2Rad + circleRotationOffset;
				
                float tempRadius = circleRadius;
                tempRadius += Mathf.Sin(Time.time * circleWaveSpeed + normalised * circleWaveLength) * circleWaveAmplitude;

                points[i] = circleCenter + new Vector3(Mathf.Cos(angle) * tempRadius, Mathf.Sin(angle) * tempRadius, 0);

                i2 += 1;
            }
            
			//Dont ask me, the circle seems better with this manipulation
            Vector3 manipulation = (points[points.Length - circlePoints - 2] + points[points.Length - circlePoints]) / 2;
            points[points.Length - circlePoints - 1] = (manipulation + points[points.Length - circlePoints - 1]) / 2;
            points[points.Length - circlePoints] = (points[points.Length - circlePoints - 1] + points[points.Length - circlePoints + 1]) / 2;
            
			//calculate the position of each point
            int vertex = 0;
            for (int i = 0; i < rayPoints.Length; i++)
            {
                if (rayPoints[i] == null) rayPoints[i] = new RayPoint();

                //face each point towards the previous and next point
                Matrix4x4 matrixToNext = new Matrix4x4();
                Matrix4x4 matrixToCurrent = new Matrix4x4();
                
                Vector3 cNa = new Vector3();
                Vector3 cNb = new Vector3();
                Vector3 cCa = new Vector3();
                Vector3 cCb = new Vector3();
                
                //First add the next
                if (i != rayPoints.Length - 1)
                {
                    // Each point gets a cross section rayWidth wide, square to the segment toward
                    // the next point.
                    matrixToNext.SetTRS(points[i], Quaternion.LookRotation(points[i + 1] - points[i], Vector3.forward), Vector3.one);
                    cNb = matrixToNext.MultiplyPoint3x4(new Vector3(rayWidth / 2, 0, 0));
                    cNa = matrixToNext.MultiplyPoint3x4(new Vector3(-rayWidth / 2, 0, 0));
                }
                //Its not the first so do the previous as well
                if (i != 0)
                {
                    matrixToCurrent.SetTRS(points[i], Quaternion.LookRotation(points[i] - points[i - 1], Vector3.forward), Vector3.one);
                    cCb = matrixToCurrent.MultiplyPoint3x4(new Vector3(rayWidth / 2, 0, 0));
                    cCa = matrixToCurrent.MultiplyPoint3x4(new Vector3(-rayWidth / 2, 0, 0));
                }

				//Average between them
                if (i != 0 && i != rayPoints.Length - 1)
                {
                    rayPoints[i].vertexAPosition = (cCb + cNb) / 2;
                    rayPoints[i].vertexBPosition = (cCa + cNa) / 2;
                }
                if (i == 0)
                {
                    rayPoints[i].vertexAPosition = cNb;
                    rayPoints[i].vertexBPosition = cNa;
                }
                if (i == rayPoints.Length - 1)
                {
                    rayPoints[i].vertexAPosition = cCb;
                    rayPoints[i].vertexBPosition = cCa;
                }

                // Vertices are stored in pairs, 2i and 2i+1, which the triangle and uv layout in
                // ReBuildMesh relies on.
                rayPoints[i].vertexA = vertex;
                vertex += 1;
                rayPoints[i].vertexB = vertex;
                vertex += 1;
            }
            
			//rebuild the mesh with the find line positions
            if (modified)
                ReBuildMesh();
            else
            {
                // Same point count, so only positions are written; triangles, uvs and colours are
                // kept.
                Vector3[] verts = meshFilter.mesh.vertices;
                for (int i = 0; i < rayPoints.Length; i++)
                {
                    // Points are in world space and are turned into this object's local space for
                    // the mesh.
                    verts[rayPoints[i].vertexA] = transform.worldToLocalMatrix.MultiplyPoint3x4(rayPoints[i].vertexAPosition);
                    verts[rayPoints[i].vertexB] = transform.worldToLocalMatrix.MultiplyPoint3x4(rayPoints[i].vertexBPosition);
                }
                meshFilter.mesh.vertices = verts;
                meshFilter.mesh.RecalculateBounds();
            }
        }
		
		//change the colour of the line between fade's value
		Color[] colors;
        // Colours are rebuilt only when a fade value changes.
        if (fade != previousFade || fadeOpposite != previousFadeOpposite)
        {
            colors = new Color[meshFilter.mesh.colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                if (fade == 0) 
                {
                    colors[i] = new Color(0, 0, 0, 0);
                    continue;
                }
                // The first and last vertices stay transparent so the ribbon tapers at both ends.
                if (i == 0 || i == colors.Length - 1)
                {
                    colors[i] = new Color(0, 0, 0, 0);
                    continue;
                }
                // Vertices past fade are hidden and those before fadeOpposite too, so only the
                // span between them shows.
                if (i * 1.0f / (colors.Length - 1) > fade)
                {
                    colors[i] = new Color(0, 0, 0, 0);
                    continue;
                }
                else colors[i] = new Color(rayColor.r, rayColor.g, rayColor.b, 1);
 
                if (i * 1.0f / (colors.Length - 1) < fadeOpposite)
                {
                    colors[i] = new Color(0, 0, 0, 0);
                    continue;
                }
            }
            meshFilter.mesh.colors = colors;
        }
 
        previousFade = fade;
        previousFadeOpposite = fadeOpposite;
    }

	//debug
    public void OnDrawGizmos()
    {
	}

	//creates the mesh with the arrays calculated
    public void ReBuildMesh()
    {
        if (meshFilter.mesh == null) meshFilter.mesh = new Mesh();
        else meshFilter.mesh.Clear();

        // Two vertices per point, matching the vertexA and vertexB indices.
        Vector3[] verts = new Vector3[pointAmount * 2];
        for (int i = 0; i < rayPoints.Length; i++)
        {
            verts[rayPoints[i].vertexA] = transform.worldToLocalMatrix.MultiplyPoint3x4(rayPoints[i].vertexAPosition);
            verts[rayPoints[i].vertexB] = transform.worldToLocalMatrix.MultiplyPoint3x4(rayPoints[i].vertexBPosition);
        }
        
        Color[] colors = new Color[verts.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            if (fade == 0) 
            {
                 colors[i] = new Color(0, 0, 0, 0);
                 continue;
            }
            if (i == 0 || i == colors.Length - 1)
            {
                colors[i] = new Color(0, 0, 0, 0);
                continue;
            }
            if (i * 1.0f / (colors.Length - 1) > fade)
            {
                colors[i] = new Color(0, 0, 0, 0);
                continue;
            }
            else colors[i] = new Color(rayColor.r, rayColor.g, rayColor.b, 1);
 
            if (i * 1.0f / (colors.Length - 1) < fadeOpposite)
            {
                colors[i] = new Color(0, 0, 0, 0);
                continue;
            }
        }

        var tris = new UnityScript.Lang.Array();
        // Each step joins pair i,i+1 to the next pair with two triangles; with n vertices there
        // are n/2 - 1 quads.
        for (int i = 0; i < verts.Length - 3; i += 2)
        {
            tris.Push(i);
            tris.Push(i + 1);
            tris.Push(i + 2);

            tris.Push(i + 1);
            tris.Push(i + 3);
            tris.Push(i + 2);
        }		
        
        Vector2[] uvs = new Vector2[verts.Length];
        for (int i = 0; i < uvs.Length; i++)
        {
			if (i % 2 == 0) uvs[i].y = uvYmin;
            else uvs[i].y = uvYmax;
            // Both vertices of a pair share one u, which grows by 2 * uvXwidth per pair, since i -
            // i % 2 goes 0, 0, 2, 2, and so on.
            uvs[i].x = (i - i % 2) * uvXwidth;
        }

        meshFilter.mesh.vertices = verts;
        meshFilter.mesh.uv = uvs;
        meshFilter.mesh.colors = colors;
        meshFilter.mesh.triangles = tris.ToBuiltin(typeof(int)) as int[];

        meshFilter.mesh.RecalculateBounds();
        meshFilter.mesh.RecalculateNormals();
    }
}
