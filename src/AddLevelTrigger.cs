/*
 * Loads one named scene additively, once, when a tagged player first enters any of the load boxes.
 * The player is looked up by tag at start and again on any frame it is missing. The boxes are
 * tested in world space, with no offset from this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class AddLevelTrigger : MonoBehaviour {
	[Header("-------------------Autoget Components---------------")]
	public Transform player;


	[Header("----------------------Input---------------------")]
	public Bounds[] loadBounds;
	public Bounds[] unloadBounds;
	public string levelName;

	//inspector
	[Space(30)]
	public string playerTag = "Player";

	[Space(30)]
	public bool debug = true;



	[Header("----------------------Values---------------------")]
	public bool levelLoaded;

	public virtual void Start () {
		GetPlayer();
	}

	public virtual void Update () {
		if (player == null) GetPlayer();
		if (player == null) return;

		// levelLoaded latches true after the first load, so the scene is never added twice. It is
		// also public, so setting it beforehand stops the load.
		if (!levelLoaded) {
			for (int i = 0; i < loadBounds.Length; i++) {
				if (loadBounds[i].Contains(player.position)) {
					SceneManager.LoadScene(levelName, LoadSceneMode.Additive);
					levelLoaded = true;
					break;
				}
			}
		}
	}

	public virtual void GetPlayer() {
		GameObject go = GameObject.FindGameObjectWithTag(playerTag);
		if (go != null) player = go.transform;
	}

	public virtual void OnDrawGizmosSelected()
	{

	}

}
