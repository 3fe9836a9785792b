/*
 * This script builds the player's teleport list from its own entries plus every TeleportAddPlace
 * in the scene, then hands that list to the player's Teleport. AddLocations runs once in Start.
 * SetOnPlayer then retries every frame until a tagged player exists, and destroys this object on
 * success.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TeleportAddPlace : MonoBehaviour {
  public TeleportPosition teleportPosition;

  public virtual void Start () {
  }

  public virtual void Update () {
  }

  public virtual void OnDrawGizmos() {
  }
}

[System.Serializable]
public class TeleportLVLSet : MonoBehaviour {
  public TeleportPosition[] teleportPositions;
  public string playerTag = "Player";
  public bool debug;

  public virtual void SetOnPlayer() {
    GameObject playerObj = GameObject.FindGameObjectWithTag(playerTag);
    if (playerObj != null) {
      Teleport teleport = (Teleport)playerObj.GetComponentInChildren(typeof(Teleport));
      if (teleport != null) {
        // The array is assigned by reference, so Teleport reads this same merged array.
        teleport.teleportPositions = teleportPositions;
      }
      // The object is destroyed whenever a player object is found, even if that player has no
      // Teleport.
      Destroy(gameObject);
    }
  }

  public virtual void Start () {
    AddLocations();
    SetOnPlayer();
  }

  public virtual void AddLocations () {
    // FindObjectsOfType returns only active objects, so disabled TeleportAddPlace objects
    // contribute nothing.
    TeleportAddPlace[] otherLocations = Object.FindObjectsOfType<TeleportAddPlace>();
    List<TeleportPosition> newLocations = new List<TeleportPosition>();

    //Add already Bound
    for (int i = 0; i < teleportPositions.Length; i++) {
      // Entries already set in the inspector come first, ahead of the scene entries.
      newLocations.Add(teleportPositions[i]);
    }
    //Add Locations
    for (int i2 = 0; i2 < otherLocations.Length; i2++) {
      newLocations.Add(otherLocations[i2].teleportPosition);
    }
    teleportPositions = newLocations.ToArray();
  }

  public virtual void Update () {
    SetOnPlayer();
  }

  public virtual void OnDrawGizmosSelected() {
  }
}
