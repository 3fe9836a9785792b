using UnityEngine;

// A checkpoint: saved turns on, once, when the player's head comes within pressDistance of
// its button (the head-bump that EndLevelMachine's button takes too).
[System.Serializable]
public class CheckpointMachine : MonoBehaviour {
	public Transform button;
	public float pressDistance = 1f;
	public string playerTag = "Player";
	public bool saved;
	public AudioSource saveSound;

	public virtual void Update () {
		if(saved) return;
		GameObject player = GameObject.FindWithTag(playerTag);
		if(player == null) return;
		Transform target = button != null ? button : transform;
		if(Vector3.Distance(player.transform.position, target.position) < pressDistance) {
			saved = true;
			if(saveSound != null) saveSound.Play();
		}
	}
}
