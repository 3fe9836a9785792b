/*
 * Moves the player to a viewing spot and back as showLocation changes. On entry it fades the
 * overlay in, stores the player's position and teleports it, hides the mesh, freezes the body,
 * deactivates the child objects and sets the camera zoom. On exit it undoes each of these steps.
 * While showing, stamina is held at its value on entry. The player and its components are looked
 * up by tag on a timer until one is found, and Start finds the fade, camera and pause objects in
 * the scene.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerCameraLocation : MonoBehaviour
{
	public GameObject player;

	public string playerTag = "Player";

	public Timer getTimer;

	public Vector3 location;

	public Vector3 storePlayerLocation;

	public float zoom;

	public ToggleBoolean showLocation;

	public MaxRigidbodyDeltaPos mDPos;

	public SkinnedMeshRenderer sMesh;

	public Rigidbody rb;

	public PickUpRigidbody pickupRB;

	public UnderWater underwater;

	public Stamina stamina;

	[Space(30f)]
	public FadeByBounds fade;

	public FollowCharacter characterCamera;

	[Space(30f)]
	public bool fadeIn;

	public float fadeOut = 1f;

	public Pause fadeCamera_Pause;

	[Space(30f)]
	public float storeSta = 100f;

	[Space(30f)]
	public bool SetInactiveAllButRoot = true;

	public Transform[] playerChildren;

	public virtual void GetPlayer()
	{
		// Takes the first object with playerTag and caches its components.
		player = GameObject.FindGameObjectWithTag(playerTag);
		if (player != null)
		{
			mDPos = player.GetComponent<MaxRigidbodyDeltaPos>();
			sMesh = player.GetComponentInChildren<SkinnedMeshRenderer>();
			rb = player.GetComponent<Rigidbody>();
			pickupRB = player.GetComponentInChildren<PickUpRigidbody>();
			underwater = player.GetComponentInChildren<UnderWater>();
			stamina = player.GetComponentInChildren<Stamina>();
		}
	}

	public virtual void Start()
	{
		// Zero is taken as unset, and the lookup interval defaults to 3.
		if (getTimer.every == 0)
		{
			getTimer.every = 3f;
		}
		fade = FindObjectOfType<FadeByBounds>();
		characterCamera = FindObjectOfType<FollowCharacter>();
		fadeCamera_Pause = FindObjectOfType<Pause>();
	}

	public virtual void Update()
	{
		getTimer.Update();
		if (getTimer.current && player == null)
		{
			GetPlayer();
		}
		showLocation.Update();
		// Once fadeOut seconds have passed since the last showLocation change, the overlay target
		// returns to 0. This runs even when there is no player.
		if (fadeIn && !(Time.time <= showLocation.toggledTime + fadeOut))
		{
			fadeIn = false;
			fadeCamera_Pause.overlayLerp.target = 0;
		}
		if (!(player != null))
		{
			return;
		}
		if (showLocation.toggledTrue)
		{
			fadeCamera_Pause.overlayLerp.target = 1f;
			fadeIn = true;
			mDPos.disable = true;
			storePlayerLocation = player.transform.position;
			// location is an offset from this object's position.
			player.transform.position = location + transform.position;
			sMesh.enabled = false;
			rb.isKinematic = true;
			if (pickupRB.pickedObject != null)
			{
				pickupRB.pickedObject.character.gameObject.SetActive(false);
			}
			if (underwater != null)
			{
				underwater.HideProps();
			}
			if (stamina != null)
			{
				// The stamina value on entry, written back every frame below while showing.
				storeSta = stamina.stamina;
			}
			characterCamera.cameraLocationZoom = zoom;
			if (SetInactiveAllButRoot)
			{
				// GetComponentsInChildren includes the root itself, which is why the root is
				// skipped below.
				playerChildren = player.transform.GetComponentsInChildren<Transform>();
				int i = 0;
				for (Transform[] children = playerChildren; i < children.Length; i++)
				{
					if (children[i] != player.transform)
					{
						children[i].gameObject.SetActive(false);
					}
				}
			}
		}
		if (showLocation.current && stamina != null)
		{
			stamina.stamina = storeSta;
		}
		if (showLocation.toggledFalse)
		{
			// Sets the overlay again so the return is also covered by a fade that clears after
			// fadeOut.
			fadeCamera_Pause.overlayLerp.target = 1f;
			fadeIn = true;
			mDPos.disable = false;
			player.transform.position = storePlayerLocation;
			sMesh.enabled = true;
			rb.isKinematic = false;
			if (pickupRB.pickedObject != null)
			{
				pickupRB.pickedObject.character.gameObject.SetActive(true);
			}
			if (underwater != null)
			{
				underwater.UnhideProps();
			}
			if (stamina != null)
			{
				stamina.stamina = storeSta;
			}
			characterCamera.cameraLocationZoom = 0;
			if (SetInactiveAllButRoot)
			{
				int j = 0;
				// Reuses the array captured on entry, because by default GetComponentsInChildren
				// no longer returns the children once they are inactive.
				for (Transform[] children = playerChildren; j < children.Length; j++)
				{
					if (children[j] != player.transform)
					{
						children[j].gameObject.SetActive(true);
					}
				}
			}
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
	}
}
