/*
 * Throws a set of transforms outward from their rest pose. Setting explode, or calling Reset,
 * makes one Update restore each piece, pick a random spin and an outward velocity, and then switch
 * to exploded. While exploded, each Update moves every piece with its velocity, gravity,
 * speed-based drag and a scale curve. Optionally the whole GameObject is destroyed
 * destroyTimeTrigger seconds after the explosion.
 */
using UnityEngine;

[System.Serializable]
public class ExplosionPiece
{
	public Transform piece;
	public Vector3 speed;
	public Vector3 angularSpeed;
	
	public Vector3 defaultLocalPosition;
	public Quaternion defaultLocalRotation;
	public Vector3 defaultLocalScale;
}

[System.Serializable]
public class PiecesExplosion : MonoBehaviour
{
	
	public ExplosionPiece[] pieces;

	public bool useAllChildren = false;

	public bool explode = false;
	public bool exploded = false;

	public float explodeTime = 0.0f;
	public Vector2 explosionForce;
	public float randomizeForce;

	public Vector3 gravity;
	public Vector2 angularXSpeed;
	public Vector2 angularYSpeed;
	public Vector2 angularZSpeed;
	public AnimationCurve scaleOverTime;
	public float scaleOverTimeMultiply = 1.0f;
	
	public float drag;

	public bool destroyAfterUse = false;
	public float destroyTimeTrigger;

	public Vector3 parentInertia = new Vector3 (0, 0, 0);
	
	public virtual void Start ()
	{
		// Use all children of this gameobject as pieces in the explosion.
		if (useAllChildren)
		{
			// GetComponentsInChildren includes this object's own transform. That entry is skipped,
			// so N descendants give N pieces. Their meshes are hidden until the explosion and
			// their local pose is stored for restoring.
			Transform[] _pieces = GetComponentsInChildren<Transform>() as Transform[];
			
			pieces = new ExplosionPiece[_pieces.Length - 1];
			for (int i = 0; i < (_pieces.Length - 1); i ++)
			{
				pieces[i] = new ExplosionPiece();
				pieces[i].piece = _pieces[i + 1];
				
				if (((MeshRenderer) pieces[i].piece.GetComponent(typeof(MeshRenderer))) != null)
					((MeshRenderer) pieces[i].piece.GetComponent(typeof(MeshRenderer))).enabled = false;
				
				pieces[i].defaultLocalPosition = pieces[i].piece.localPosition;
				pieces[i].defaultLocalRotation = pieces[i].piece.localRotation;
				pieces[i].defaultLocalScale = pieces[i].piece.localScale;
			}
		}
	}
	
	public virtual void Update ()
	{
		for (int i = 0; i < pieces.Length; i ++)
		{
			
			// Pieces destroyed elsewhere are skipped instead of stopping the loop.
			if (pieces[i].piece == null)
				continue;
			
			// Restore all pieces to their resting location/scale/rotation,
			// calculate all piece angular/force speeds.
			if (explode)
			{
				// Insure all pieces are at the same location/scale/rotation as their default.
				pieces[i].piece.localPosition = pieces[i].defaultLocalPosition;
				pieces[i].piece.localRotation = pieces[i].defaultLocalRotation;
				
				pieces[i].angularSpeed.x = Random.Range (angularXSpeed.x, angularXSpeed.y);
				pieces[i].angularSpeed.y = Random.Range (angularYSpeed.x, angularYSpeed.y);
				pieces[i].angularSpeed.z = Random.Range (angularZSpeed.x, angularZSpeed.y);
				
				// Show mesh on every piece if it exists.
				if (((MeshRenderer) pieces[i].piece.GetComponent(typeof(MeshRenderer))) != null)
					((MeshRenderer) pieces[i].piece.GetComponent(typeof(MeshRenderer))).enabled = true;
				
				// The direction is the piece's local offset plus a random jitter of radius
				// randomizeForce, normalised. Example: local position (1,0,0), no jitter and force
				// range (5,10) give a speed of 5 to 10 along x, plus parentInertia. A piece at the
				// origin with no jitter gets no outward speed.
				pieces[i].speed =  (pieces[i].piece.localPosition + Random.insideUnitSphere * randomizeForce).normalized;
				pieces[i].speed = pieces[i].speed * Random.Range (explosionForce.x, explosionForce.y);
				
				// Insert inertia from parent transform/velocity/rigidbody.
				pieces[i].speed = pieces[i].speed + parentInertia;
			}
			
			// Do the magic. Calculates every individual pieces.
			if (exploded)
			{
				// Multiplying on the right turns each piece about its own axes, at angularSpeed
				// degrees per second.
				pieces[i].piece.rotation =  pieces[i].piece.rotation * Quaternion.AngleAxis (pieces[i].angularSpeed.x * Time.deltaTime, Vector3.right);
				pieces[i].piece.rotation =  pieces[i].piece.rotation * Quaternion.AngleAxis (pieces[i].angularSpeed.y * Time.deltaTime, Vector3.up);
				pieces[i].piece.rotation =  pieces[i].piece.rotation * Quaternion.AngleAxis (pieces[i].angularSpeed.z * Time.deltaTime, Vector3.forward);
				
				// Apply all velocity.
				pieces[i].piece.position = pieces[i].piece.position + pieces[i].speed * Time.deltaTime;
				
				// Apply all gravity.
				pieces[i].speed = pieces[i].speed + gravity * Time.deltaTime;

				// Linear interpolation to all pieces for 'drag'.
				pieces[i].speed = Vector3.Lerp (pieces[i].speed, Vector3.zero, Time.deltaTime * pieces[i].speed.magnitude * drag);
				
				// Scale all pieces over time.
				pieces[i].piece.localScale = pieces[i].defaultLocalScale * scaleOverTime.Evaluate(((Time.time - explodeTime) * scaleOverTimeMultiply));
			}
		}
		
		// Switched after the loop so every piece is launched in the same frame and explodeTime
		// marks the start of flight.
		if (explode)
		{
			explode = false;
			exploded = true;
			explodeTime = Time.time;
		}
		
		// Destroy this gameobject after use.
		if (destroyAfterUse && exploded && Time.time > (explodeTime + destroyTimeTrigger))
			Destroy (gameObject);
	}
	
	/// <summary>
	/// Re-arms the explosion: the next Update puts the pieces back and launches them again.
	/// </summary>
	public virtual void Reset ()
	{
		explode = true;
	}

}
