/*
 * Draws debug shapes: arrows, three-axis point crosses and circles. The shapes are made from
 * Debug.DrawRay and Debug.DrawLine lines, or Gizmos lines for DrawGizmoPoint. The overloads of
 * each shape repeat the same geometry and differ only in whether color and duration are passed on.
 * The arrow and circle methods build a Matrix4x4 whose local Z axis points along the given
 * direction. Local offsets or circle points are then mapped through that matrix into world space.
 */
using UnityEngine;

public class DebugUtility : MonoBehaviour 
{
    /// <summary>
    /// Arrowhead size as a fraction of arrow length. An arrow of length 2 gets barbs reaching 0.1
    /// sideways and 0.1 back from the tip.
    /// </summary>
    public static float arrowSize = (float)0.05;
    /// <summary>
    /// Draws the shaft from start to start + dir, then four barbs from the tip, all lasting the
    /// given duration in seconds.
    /// </summary>
    public static void  DrawArrow(Vector3 start, Vector3 dir, Color color, float duration)
    {
        // A zero direction returns early, since LookRotation needs a direction to aim along.
        if (dir == Vector3.zero)
            return;
 
        Debug.DrawRay(start, dir, color, duration);
 
        Matrix4x4 mat = new Matrix4x4();
        // This rotation turns local +Z onto dir. MultiplyVector ignores the translation, so barb
        // offsets with negative Z point back along the shaft.
        mat.SetTRS(start, Quaternion.LookRotation(dir), Vector3.one);
 
        // Four barbs go right, left, up and down in the arrow's own frame, which forms a
        // cross-shaped head.
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(arrowSize * dir.magnitude, 0, -arrowSize * dir.magnitude)), color, duration);
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(-arrowSize * dir.magnitude, 0, -arrowSize * dir.magnitude)), color, duration);
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(0, arrowSize * dir.magnitude, -arrowSize * dir.magnitude)), color, duration);
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(0, -arrowSize * dir.magnitude, -arrowSize * dir.magnitude)), color, duration);
    }
    /// <summary>
    /// Same arrow without a duration, so it is shown for a single frame.
    /// </summary>
    public static void  DrawArrow(Vector3 start, Vector3 dir, Color color)
    {
        if (dir == Vector3.zero)
            return;
        
        Debug.DrawRay(start, dir, color);
        
        Matrix4x4 mat = new Matrix4x4();
        mat.SetTRS(start, Quaternion.LookRotation(dir), Vector3.one);
        
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(arrowSize * dir.magnitude, 0, -arrowSize * dir.magnitude)), color);
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(-arrowSize * dir.magnitude, 0, -arrowSize * dir.magnitude)), color);
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(0, arrowSize * dir.magnitude, -arrowSize * dir.magnitude)), color);
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(0, -arrowSize * dir.magnitude, -arrowSize * dir.magnitude)), color);
    }
    /// <summary>
    /// Same arrow with DrawRay's default color and duration.
    /// </summary>
    public static void DrawArrow(Vector3 start, Vector3 dir)
    {
        if (dir == Vector3.zero)
            return;
        
        Debug.DrawRay(start, dir);
        
        Matrix4x4 mat = new Matrix4x4();
        mat.SetTRS(start, Quaternion.LookRotation(dir), Vector3.one);
        
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(arrowSize * dir.magnitude, 0, -arrowSize * dir.magnitude)));
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(-arrowSize * dir.magnitude, 0, -arrowSize * dir.magnitude)));
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(0, arrowSize * dir.magnitude, -arrowSize * dir.magnitude)));
        Debug.DrawRay(start + dir, mat.MultiplyVector(new Vector3(0, -arrowSize * dir.magnitude, -arrowSize * dir.magnitude)));
    }

    /// <summary>
    /// Draws three axis-aligned lines of total length size, crossing at the point. For example,
    /// size 1 spans ±0.5 on each axis.
    /// </summary>
    public static void DrawPoint( Vector3 pointPosition, float size, Color color, float duration )
    {
        Debug.DrawLine( pointPosition - Vector3.right * size * 0.5f , pointPosition + Vector3.right * size * 0.5f, color, duration );
        Debug.DrawLine( pointPosition - Vector3.up * size * 0.5f , pointPosition + Vector3.up * size * 0.5f, color, duration );
        Debug.DrawLine( pointPosition - Vector3.forward * size * 0.5f , pointPosition + Vector3.forward * size * 0.5f, color, duration );
    }
    
    public static void DrawPoint( Vector3 pointPosition, float size, Color color )
    {
        Debug.DrawLine( pointPosition - Vector3.right * size * 0.5f , pointPosition + Vector3.right * size * 0.5f, color );
        Debug.DrawLine( pointPosition - Vector3.up * size * 0.5f , pointPosition + Vector3.up * size * 0.5f, color );
        Debug.DrawLine( pointPosition - Vector3.forward * size * 0.5f , pointPosition + Vector3.forward * size * 0.5f, color );
    }
    
    public static void DrawPoint( Vector3 pointPosition, float size )
    {
        Debug.DrawLine( pointPosition - Vector3.right * size * 0.5f , pointPosition + Vector3.right * size * 0.5f );
        Debug.DrawLine( pointPosition - Vector3.up * size * 0.5f , pointPosition + Vector3.up * size * 0.5f );
        Debug.DrawLine( pointPosition - Vector3.forward * size * 0.5f , pointPosition + Vector3.forward * size * 0.5f );
    }
    
    /// <summary>
    /// Uses Gizmos, so it draws only when called from a gizmo callback, in the current Gizmos
    /// color.
    /// </summary>
    public static void DrawGizmoPoint( Vector3 pointPosition, float size )
    {
        Gizmos.DrawLine( pointPosition - Vector3.right * size * 0.5f , pointPosition + Vector3.right * size * 0.5f);
        Gizmos.DrawLine( pointPosition - Vector3.up * size * 0.5f , pointPosition + Vector3.up * size * 0.5f);
        Gizmos.DrawLine( pointPosition - Vector3.forward * size * 0.5f , pointPosition + Vector3.forward * size * 0.5f);
    }
	
	/// <summary>
	/// Approximates a circle of the given radius around center, lying in the plane perpendicular to
	/// axis.
	/// </summary>
	public static void DrawCircle(Vector3 center, float radius, Vector3 axis)
	{
		Matrix4x4 circleMat = new Matrix4x4();
		// The up hint is the cross of axis with world up. That cross would be zero for a vertical
		// axis, so world forward is used in that case instead.
		if( axis != Vector3.up && axis != Vector3.down)
			circleMat.SetTRS(center, Quaternion.LookRotation(axis, Vector3.Cross(axis, Vector3.up)), Vector3.one);
		else
			circleMat.SetTRS(center, Quaternion.LookRotation(axis, Vector3.Cross(axis, Vector3.forward)), Vector3.one);

		// Twenty segments of 18 degrees each.
		int resolution = 20;
		for (int i = 0; i < resolution; ++i)
		{
			// Points start on the local XY unit circle. For example, i = 0 gives (1,0,0) and i = 5
			// gives 90 degrees, (0,1,0). They are then scaled by radius and placed by the matrix.
			Vector3 position1 = new Vector3(Mathf.Cos(i * (360f / (float)resolution) * Mathf.Deg2Rad), Mathf.Sin(i * (360f / (float)resolution) * Mathf.Deg2Rad), 0);
			Vector3 position2 = new Vector3(Mathf.Cos((i + 1) * (360f / (float)resolution) * Mathf.Deg2Rad), Mathf.Sin((i + 1) * (360f / (float)resolution) * Mathf.Deg2Rad), 0);
			position1 *= radius;
			position2 *= radius;
			position1 = circleMat.MultiplyPoint(position1);
			position2 = circleMat.MultiplyPoint(position2);
			Debug.DrawLine(position1, position2);						
		}
	}

	public static void DrawCircle(Vector3 center, float radius, Vector3 axis, Color color)
	{
		Matrix4x4 circleMat = new Matrix4x4();
		if( axis != Vector3.up && axis != Vector3.down)
			circleMat.SetTRS(center, Quaternion.LookRotation(axis, Vector3.Cross(axis, Vector3.up)), Vector3.one);
		else
			circleMat.SetTRS(center, Quaternion.LookRotation(axis, Vector3.Cross(axis, Vector3.forward)), Vector3.one);

		int resolution = 20;
		for (int i = 0; i < resolution; ++i)
		{
			Vector3 position1 = new Vector3(Mathf.Cos(i * (360f / (float)resolution) * Mathf.Deg2Rad), Mathf.Sin(i * (360f / (float)resolution) * Mathf.Deg2Rad), 0);
			Vector3 position2 = new Vector3(Mathf.Cos((i + 1) * (360f / (float)resolution) * Mathf.Deg2Rad), Mathf.Sin((i + 1) * (360f / (float)resolution) * Mathf.Deg2Rad), 0);
			position1 *= radius;
			position2 *= radius;
			position1 = circleMat.MultiplyPoint(position1);
			position2 = circleMat.MultiplyPoint(position2);
			Debug.DrawLine(position1, position2, color);						
		}
	}

	/// <summary>
	/// Same as the colored circle, but the points argument sets the segment count and the step
	/// angle, 360/points.
	/// </summary>
	public static void DrawCircle(Vector3 center, float radius, Vector3 axis, Color color, float points)
	{
		Matrix4x4 circleMat = new Matrix4x4();
		if( axis != Vector3.up && axis != Vector3.down)
			circleMat.SetTRS(center, Quaternion.LookRotation(axis, Vector3.Cross(axis, Vector3.up)), Vector3.one);
		else
			circleMat.SetTRS(center, Quaternion.LookRotation(axis, Vector3.Cross(axis, Vector3.forward)), Vector3.one);
		for (int i = 0; i < points; ++i)
		{
			Vector3 position1 = new Vector3(Mathf.Cos(i * (360f / (float)points) * Mathf.Deg2Rad), Mathf.Sin(i * (360f / (float)points) * Mathf.Deg2Rad), 0);
			Vector3 position2 = new Vector3(Mathf.Cos((i + 1) * (360f / (float)points) * Mathf.Deg2Rad), Mathf.Sin((i + 1) * (360f / (float)points) * Mathf.Deg2Rad), 0);
			position1 *= radius;
			position2 *= radius;
			position1 = circleMat.MultiplyPoint(position1);
			position2 = circleMat.MultiplyPoint(position2);
			Debug.DrawLine(position1, position2, color);						
		}
	}
}
