using UnityEngine;

[System.Serializable]
public class TeleportPosition {
  public Vector3 position;
  public KeyCode key;
}

[System.Serializable]
public class Teleport : MonoBehaviour {
  /// <summary>
  /// TeleportLVLSet.SetOnPlayer replaces this whole array with its own.
  /// </summary>
  public TeleportPosition[] teleportPositions;

  public MaxRigidbodyDeltaPos maxRBDelta;
  public Ride ride;
  public bool debug;

  public virtual void Start () {
    // Both lookups search children and give null when none exists.
    maxRBDelta = (MaxRigidbodyDeltaPos)GetComponentInChildren(typeof(MaxRigidbodyDeltaPos));
    ride = GetComponentInChildren<Ride>();
  }

  public virtual void Update () {
    for (int i = 0; i < teleportPositions.Length; i++) {
      if (!Input.GetKeyDown(teleportPositions[i].key)) continue;
      Vector3 delta = teleportPositions[i].position - transform.position;
      if (debug) Debug.DrawLine(transform.position, teleportPositions[i].position, Color.green, 1);
      // A rider's position is driven from its mount (Ride), so the mount goes along with it.
      if (ride != null && ride.ride.current && ride.closest != null) ride.closest.transform.root.position += delta;
      transform.position += delta;
      // MaxRigidbodyDeltaPos would otherwise cut the move back to its maxDelta on the next fixed step.
      if (maxRBDelta != null) maxRBDelta.previousPosition = maxRBDelta.transform.position;
    }
  }

  public virtual void OnDrawGizmosSelected() {
  }
}
