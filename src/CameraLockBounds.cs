/*
 * Pins the follow camera to the player's position once the player enters the bounds centered on
 * this object, then keeps re-pinning it on every frame. Player and FollowCharacter references are
 * looked up again every 100th frame while they are missing. Nothing in this class clears lockCam
 * once it is set.
 */
using UnityEngine;

[System.Serializable]
public class CameraLockBounds : MonoBehaviour {

	public GameObject player;
	public string playerTag = "Player";

	public CharacterScriptMng playerMng;
	public FollowCharacter fChar;

	public BoundsArray bounds;
	public bool lockCam;
	public Vector3 lockPos;

	public ForceInputBounds useFInputBounds;
	public bool disablePlayerController;

	public virtual void  Start () {
		fChar = FindObjectOfType(typeof(FollowCharacter)) as FollowCharacter;

		if(useFInputBounds != null)
			bounds = useFInputBounds.bounds;

	}

	public virtual void  Update () {
		// Tag and type searches run only every 100th frame, so a player spawned later is picked up
		// within at most 100 frames.
		if(Time.frameCount % 100 == 0){
			if(player == null){
				player = GameObject.FindGameObjectWithTag(playerTag);
				if(player != null){
					playerMng = player.GetComponent<CharacterScriptMng>();
				}
			}
			
			if(fChar == null)
				fChar = FindObjectOfType(typeof(FollowCharacter)) as FollowCharacter;
		}

		if(!lockCam && fChar != null && player != null && bounds.ContainsWithCenter(player.transform.position, transform.position)){
			lockCam = true;
			lockPos = player.transform.position;
		}

		if(lockCam && fChar != null){
			fChar.SetPos(lockPos);
			// The input's disable deadline is pushed half a second ahead on every locked frame, so
			// input stays off while the lock lasts.
			if(disablePlayerController)
				playerMng.input.disableUntil = Time.time + 0.5f;

		}

	}

	public virtual void  OnDrawGizmosSelected (){}

}
