using UnityEngine;

// Marks a character's blob shadow: Health hides its Renderer when the character dies, and
// PickableRigidbody leaves it running while the character is carried.
[System.Serializable]
public class Shadow : MonoBehaviour {
}
