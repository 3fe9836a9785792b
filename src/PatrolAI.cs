/*
 * Moves a character around a looping list of points. While patrolling, each Update hands
 * points[targetPoint] to the walking MovementAI and to the WingedFlightAI, whichever are found.
 * When either reports arrival, the next move is scheduled after a random stay between stayTime.x
 * and stayTime.y and the lock is cleared. Once that time passes, the index advances with
 * wraparound and locks again, giving exactly one advance per arrival. Points must be non-empty.
 */
using UnityEngine;

[System.Serializable]
public class PatrolAI : MonoBehaviour {
    [Header("-------------Autoget Components------------")]
    public MovementAI followAI;
    public WingedFlightAI wingedFlightAI;

    [Header("-----------------Input---------------")]
    public bool enablePatrol;
    [Space(30)]
    public Vector3[] points;
    public Vector2 stayTime;
    [Space(30)]
    public bool debug;

    [Header("-----------------Values---------------")]
    public int targetPoint;
    public float nextPointTime;
    public bool lockPointTarget;
    public bool previousEnablePatrol;

    [System.NonSerialized]
    public static float pointDebugSize = 0.5f;
    [System.NonSerialized]
    public static Color debugColor = Color.yellow;

    public virtual void Start() {
        if (transform.parent != null) {
            followAI = transform.parent.GetComponentInChildren(typeof(MovementAI)) as MovementAI;
            wingedFlightAI = transform.parent.GetComponentInChildren(typeof(WingedFlightAI)) as WingedFlightAI;
        }
        else {
            followAI = GetComponentInChildren(typeof(MovementAI)) as MovementAI;
            wingedFlightAI = GetComponentInChildren(typeof(WingedFlightAI)) as WingedFlightAI;
        }
    }

    public virtual void Update() {
        if (enablePatrol) {
            if (followAI != null) {
                followAI.targetPosition = points[targetPoint];

                // Arrival is read from the toggledTrue edge, so the stay is scheduled once per
                // arrival rather than on every frame spent at the point.
                if (followAI.onTarget.toggledTrue) {
                    nextPointTime = Time.time + Random.Range(stayTime.x, stayTime.y);
                    lockPointTarget = false;
                }
            }

            if (wingedFlightAI != null) {
                wingedFlightAI.useExtraHeight = true;
                // Clearing the flight AI's target transform lets the patrol point take effect.
                wingedFlightAI.targetTransform = null;
                wingedFlightAI.targetPosition = points[targetPoint];

                if (wingedFlightAI.onTarget.toggledTrue) {
                    nextPointTime = Time.time + Random.Range(stayTime.x, stayTime.y);
                    lockPointTarget = false;
                }
            }

            // With nextPointTime at 0 and the lock clear, the first enabled frame moves straight
            // on from the starting index. Example: with 3 points, index 2 wraps to 0.
            if (Time.time > nextPointTime && lockPointTarget == false) {
                targetPoint = (targetPoint + 1) % points.Length;
                lockPointTarget = true;
            }
        }

        if (debug)
            Debug.DrawLine(transform.position, points[targetPoint], Color.gray);
    }

    /// <summary>
    /// StopFollowing also clears MovementAI's target transform. WingedFlightAI is not told to stop.
    /// </summary>
    public virtual void StopPatrol() {
        enablePatrol = false;
        if (followAI != null)
            followAI.StopFollowing();
    }

    /// <summary>
    /// Only re-enables MovementAI movement. Target positions are written again by the next Update.
    /// </summary>
    public virtual void StartPatrol() {
        enablePatrol = true;
        if (followAI != null)
            followAI.enableMovement = true;
    }

    public virtual void OnDrawGizmosSelected() {
        if (debug) {
            Gizmos.color = debugColor;

            GUIStyle style = new GUIStyle();
            style.normal.textColor = debugColor;
            for (int i = 0; i < points.Length; i++) {
            }
        }
    }

    public virtual void Main() { }
}
