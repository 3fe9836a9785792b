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
  }

  public virtual void OnDrawGizmosSelected() {
  }
}
