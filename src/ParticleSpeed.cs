/*
 * Moves the object by a 2D velocity plus a constant zVel. Friction decays the velocity toward zero
 * and gravity is added to y each frame. The object can be turned to face along the velocity. While
 * lockToSource is set, it instead rides the source at a captured local offset until lockDuration
 * has passed.
 */
using UnityEngine;

[System.Serializable]
public class ParticleSpeed : MonoBehaviour
{
	
    public bool setRandom;
    public float randomize;
    public Vector2 startSpeed;
    public float friction = 5;
    public Vector2 velocity;
	
    public float gravity;
	
    public bool setVelocityAngle;
    public Vector3 zeroAngle;
    public bool zeroAngleIsDefault;
    public float angle;
    public float zVel;

    public Transform lockToSource;
    public bool setSourceLock;
    public Vector3 sourceLocalPos;
    public float lockDuration = 0.2f;
    public float lockStartTime;
	
	// Use this for initialization
	public void Start () {
        // Runs before zeroAngle is captured; it only sets the velocity.
        Reset();

        if (zeroAngleIsDefault)
            zeroAngle = transform.eulerAngles;
	}
	
	// Update is called once per frame
	public void Update () {


        if (lockToSource == null)
        {
            transform.position = new Vector3(transform.position.x + velocity.x * Time.deltaTime, transform.position.y, transform.position.z);
            transform.position = new Vector3(transform.position.x, transform.position.y + velocity.y * Time.deltaTime, transform.position.z);
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + zVel * Time.deltaTime);
        } else
        {
            if (!setSourceLock)
            {
                // On the first locked frame the current offset from the source is stored, so the
                // object does not jump.
                setSourceLock = true;
                SetSL();
            }
            transform.position = lockToSource.TransformPoint(sourceLocalPos);
            // After the lock ends, free motion resumes with the velocity that kept decaying during
            // the lock.
            if (Time.time > lockStartTime + lockDuration)
                lockToSource = null;
        }
        // Friction is applied before gravity, so gravity's contribution this frame is not damped
        // until the next one.
        velocity = Vector2.Lerp(velocity, Vector2.zero, Time.deltaTime * friction);

        velocity.y += gravity * Time.deltaTime;

        if (setVelocityAngle)
        {
            angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
            transform.eulerAngles = zeroAngle;
            // Rotates from zeroAngle by 180 plus the velocity angle: a velocity of (0, 1) gives
            // 90, so the turn is 270 degrees.
            transform.RotateAround(transform.position, Vector3.forward, 180 + angle);
        }

	}




    public void Reset(){
		
        if (setRandom)
            startSpeed = Random.insideUnitCircle * randomize;
        velocity = startSpeed;
    }

    /// <summary>
    /// Sets the sl.
    /// </summary>
    public void SetSL(){
        lockStartTime = Time.time;
        sourceLocalPos =  lockToSource.InverseTransformPoint(transform.position);
    }

}
