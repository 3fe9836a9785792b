/*
 * Runs a slot inventory overlay whose selected slot, currentSlot, ranges over 0 to 2. The select
 * button sets switchInv in FixedUpdate, and Update then opens or closes the overlay and stops or
 * resumes the game through pause. On opening, the type of the player's held item goes into
 * handItem, and display copies of the hand and slot items spawn at hand and slots. While open, the
 * axis or the touch handlers move currentSlot, and FixedUpdate swaps handItem with the current
 * slot. On closing, SetHandItemOnPlayer puts the gameplay version into the player's grip,
 * SetGPItemInstance rebuilds the small slot icons, and the display copies are destroyed after a
 * delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Inventory : MonoBehaviour {
	
	public PickUpRigidbody playerPickUp;
	public ControllerInput input;
	/// <summary>
	/// GetInput looks for an object with this tag and takes its ControllerInput and
	/// PickUpRigidbody.
	/// </summary>
	public string playerTag = "Player";
	
	/// <summary>
	/// Start sets this to 0.5 if it is left at 0; each time it fires, Update calls GetInput, so
	/// input and playerPickUp are looked up again and not just once.
	/// </summary>
	public Timer getTimer;
	
	[Space(30)]
	public TriggerAnimation showAnim;
	public TriggerAnimation hideAnim;
	public ToggleBoolean show;
	/// <summary>
	/// Minimum number of seconds after the last toggle before select is accepted again; with 1, a
	/// press 0.6 s after opening is ignored.
	/// </summary>
	public float disableDuration = 1;
	public Pause pause;
	/// <summary>
	/// A request flag that FixedUpdate sets; Update reads it, clears it and does the actual open or
	/// close.
	/// </summary>
	public bool switchInv;
	
	[Space(30)]
	public int currentSlot;
	
	[Space(20)]
	public UVFrameGroups inventoryFrame;
	[Space(20)]
	public Transform hand;
	public Transform[] slots;
	public FloatSmoothDamp hand_XPos;
	public float slotXOffset = 0.7f;
	public float blurSpeed;
	/// <summary>
	/// Latched after a horizontal move so that one tilt moves one slot; it is released when the
	/// absolute x drops below 0.1.
	/// </summary>
	public bool lockInputAxis;
	/// <summary>
	/// The same latch for the vertical swap in FixedUpdate, released when the absolute y drops
	/// below 0.1.
	/// </summary>
	public bool lockInputAxis_FixedUpdate;
	public PlayRandomSound handSounds;
	public Squash handSquash;
	public FloatSpring handSquashSpring;
	public float squashMultiplier = 1;
	
	[Space(20)]
	public Inv_ItemType handItem;
	public Inv_ItemType[] slotItem;
	/// <summary>
	/// True when the object in the player's grip counts as an inventory item; SetHandItemOnPlayer
	/// then destroys that object before it spawns the replacement.
	/// </summary>
	public bool hasInvItem;
	
	[Space(20)]
	public int insideInventory_AddRenderQueue = 5;
	
	[Space(10)]
	public GameObject invPrefab_HealthPotion;
	public GameObject invPrefab_Poison;
	public GameObject invPrefab_Fireball_Potion;
	public GameObject invPrefab_MothWings_Potion;
	public GameObject invPrefab_Apple;
	public GameObject invPrefab_Key;
	public GameObject invPrefab_Griffin_Key;
	public GameObject invPrefab_EvilJarLid;
	public GameObject invPrefab_Sword;
	public GameObject invPrefab_Bow;
	public GameObject invPrefab_Bomb;
	
	[Space(20)]
	public GameObject gamePlay_Potion;
	public GameObject gamePlay_Apple;
	public GameObject gamePlay_Key;
	public GameObject gamePlay_Griffin_Key;
	public GameObject gamePlay_EvilJarLid;
	public GameObject gamePlay_Sword;
	public GameObject gamePlay_Bow;
	public GameObject gamePlay_Bomb;
	
	[Space(20)]
	public Inventory_ItemInstance handItemInstance;
	public Inventory_ItemInstance[] slotItemInstance;
	public ToggleBoolean clearItemInstances;
	public float clearItemInstancesDelay = 0.5f;
	
	[Space(20)]
	public AudioSource swapAudio;
	
	[Space(20)]
	public float angleTilt_Damp = 30;
	public float angleTilt_Spring = 20;
	public float angleTilt_Mul = 1;
	
	[Space(20)]
	public bool swapNow;
	public float touchEnableDelay = 0.6f;
	
	[Space(30)]
	public GameObject[] disableObjs;
	public float disableDelay = 2;
	
	[Space(30)]
	public Transform gameplayInv;
	public Vector3[] gpSlot_LocalPos;
	/// <summary>
	/// Indexed like slotItem; slotItem and gpSlot_LocalPos need at least as many entries as this
	/// array.
	/// </summary>
	public GameObject[] gpSlot_ItemInstance;
	public float gpItem_ScaleMultiply = 0.25f;
	
	/// <summary>
	/// Waits for the end of the frame, then sets every object in disableObjs to setActive.
	/// </summary>
	public IEnumerator SetObjsActive (bool setActive) {
		yield return new WaitForEndOfFrame ();
		for (int i = 0; i < disableObjs.Length; i++)
			disableObjs[i].SetActive (setActive);
	}

	/// <summary>
	/// Destroys each old icon, then picks the inventory prefab for slotItem[i] (the same mapping as
	/// GetItemPrefab). It instantiates that prefab under gameplayInv at gpSlot_LocalPos[i] and
	/// multiplies its scale by gpItem_ScaleMultiply. An Empty type or a missing prefab leaves the
	/// entry null.
	/// </summary>
	public void SetGPItemInstance() {
		for (int i = 0; i < gpSlot_ItemInstance.Length; i++) {
			if (gpSlot_ItemInstance[i] != null)
				Destroy (gpSlot_ItemInstance[i]);
			
			GameObject obj = null;
			Inv_ItemType itemType = slotItem[i];
			if (itemType == Inv_ItemType.Health_Potion) {
				if (invPrefab_HealthPotion != null)
					obj = (GameObject) Instantiate (invPrefab_HealthPotion);
			} else if (itemType == Inv_ItemType.Poison) {
				if (invPrefab_Poison != null)
					obj = (GameObject) Instantiate (invPrefab_Poison);
			} else if (itemType == Inv_ItemType.Fireball_Potion) {
				if (invPrefab_Fireball_Potion != null)
					obj = (GameObject) Instantiate (invPrefab_Fireball_Potion);
			} else if (itemType == Inv_ItemType.MothWings_Potion) {
				if (invPrefab_MothWings_Potion != null)
					obj = (GameObject) Instantiate (invPrefab_MothWings_Potion);
			} else if (itemType == Inv_ItemType.Apple) {
				if (invPrefab_Apple != null)
					obj = (GameObject) Instantiate (invPrefab_Apple);
			} else if (itemType == Inv_ItemType.Key) {
				if (invPrefab_Key != null)
					obj = (GameObject) Instantiate (invPrefab_Key);
			} else if (itemType == Inv_ItemType.Griffin_Key) {
				if (invPrefab_Griffin_Key != null)
					obj = (GameObject) Instantiate (invPrefab_Griffin_Key);
			} else if (itemType == Inv_ItemType.EvilJarLid) {
				if (invPrefab_EvilJarLid != null)
					obj = (GameObject) Instantiate (invPrefab_EvilJarLid);
			} else if (itemType == Inv_ItemType.Sword) {
				if (invPrefab_Sword != null)
					obj = (GameObject) Instantiate (invPrefab_Sword);
			} else if (itemType == Inv_ItemType.Bow) {
				if (invPrefab_Bow != null)
					obj = (GameObject) Instantiate (invPrefab_Bow);
			} else if (itemType == Inv_ItemType.Bomb) {
				if (invPrefab_Bomb != null)
					obj = (GameObject) Instantiate (invPrefab_Bomb);
			}
			
			if (obj != null) {
				// Parenting comes first, so the localPosition and localScale below are relative to
				// gameplayInv.
				obj.transform.parent = gameplayInv;
				obj.transform.localPosition = gpSlot_LocalPos[i];
				// Multiplies whatever local scale the object has after reparenting; with 0.25, a
				// local scale of 1 becomes 0.25.
				obj.transform.localScale = obj.transform.localScale * gpItem_ScaleMultiply;
			}
			
			gpSlot_ItemInstance[i] = obj;
		}
	}

	/// <summary>
	/// Called when the overlay closes. A held object that is not an inventory item gets Slip when
	/// handItem is not Empty. A held inventory item is destroyed and dropped. Then the gameplay
	/// prefab for handItem is spawned at the character's position and picked up.
	/// </summary>
	public void SetHandItemOnPlayer () {
		GameObject obj = null;
		if (handItem != Inv_ItemType.Empty && !hasInvItem && playerPickUp.isPickingUp) {
			playerPickUp.pickedObject.Slip ();
		}
		
		if (hasInvItem) {
			// Deactivating first hides the object at once, because Destroy only takes effect at
			// the end of the frame.
			playerPickUp.pickedObject.character.gameObject.SetActive (false);
			Destroy (playerPickUp.pickedObject.character.gameObject);
			playerPickUp.Drop ();
		}
		
		Inv_ItemType itemType = handItem;
		// Empty and Poison spawn nothing here, so hasInvItem stays as it was
		// set above.
		if (itemType == Inv_ItemType.Empty) {
			return;
		} else if (itemType == Inv_ItemType.Health_Potion) {
			if (gamePlay_Potion != null) {
				obj = (GameObject) Instantiate (gamePlay_Potion);
				obj.transform.position = playerPickUp.character.position;
				// The three potion types share one prefab; potionType tells them apart.
				obj.GetComponent <Potion> ().potionType = PotionType.HealthPotion;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		} else if (itemType == Inv_ItemType.Poison) {
			return;
		} else if (itemType == Inv_ItemType.Fireball_Potion) {
			if (gamePlay_Potion != null) {
				obj = (GameObject) Instantiate (gamePlay_Potion);
				obj.transform.position = playerPickUp.character.position;
				obj.GetComponent <Potion> ().potionType = PotionType.Fireball;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		} else if (itemType == Inv_ItemType.MothWings_Potion) {
			if (gamePlay_Potion != null) {
				obj = (GameObject) Instantiate (gamePlay_Potion);
				obj.transform.position = playerPickUp.character.position;
				obj.GetComponent <Potion> ().potionType = PotionType.Wings;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		} else if (itemType == Inv_ItemType.Apple) {
			if (gamePlay_Apple != null) {
				obj = (GameObject) Instantiate (gamePlay_Apple);
				obj.transform.position = playerPickUp.character.position;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		} else if (itemType == Inv_ItemType.Key) {
			if (gamePlay_Key != null) {
				obj = (GameObject) Instantiate (gamePlay_Key);
				// Instantiate has already woken these sources, so they are stopped and playOnAwake
				// is cleared.
				AudioSource[] sounds = obj.GetComponentsInChildren <AudioSource>();
				for (int i = 0; i < sounds.Length; i++) {
					sounds[i].playOnAwake = false;
					sounds[i].Stop ();
				}
				obj.transform.position = playerPickUp.character.position;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		} else if (itemType == Inv_ItemType.Griffin_Key) {
			if (gamePlay_Griffin_Key != null) {
				obj = (GameObject) Instantiate (gamePlay_Griffin_Key);
				obj.transform.position = playerPickUp.character.position;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		} else if (itemType == Inv_ItemType.EvilJarLid) {
			if (gamePlay_EvilJarLid != null) {
				obj = (GameObject) Instantiate (gamePlay_EvilJarLid);
				obj.transform.position = playerPickUp.character.position;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		} else if (itemType == Inv_ItemType.Sword) {
			if (gamePlay_Sword != null) {
				obj = (GameObject) Instantiate (gamePlay_Sword);
				obj.transform.position = playerPickUp.character.position;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		} else if (itemType == Inv_ItemType.Bow) {
			if (gamePlay_Bow != null) {
				obj = (GameObject) Instantiate (gamePlay_Bow);
				obj.transform.position = playerPickUp.character.position;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		} else if (itemType == Inv_ItemType.Bomb) {
			if (gamePlay_Bomb != null) {
				obj = (GameObject) Instantiate (gamePlay_Bomb);
				obj.transform.position = playerPickUp.character.position;
				playerPickUp.Pick (obj.GetComponentInChildren <PickableRigidbody>());
				hasInvItem = true;
			}
		}
	}

	public void GetInput() {
		// If no object has the tag, input and playerPickUp keep their old references.
		GameObject playerGo = GameObject.FindWithTag (playerTag);
		if (playerGo != null) {
			input = playerGo.GetComponentInChildren <ControllerInput>();
			playerPickUp = playerGo.GetComponentInChildren <PickUpRigidbody>();
		}
	}

	public void Start () {
		if (getTimer.every == 0)
			getTimer.every = 0.5f;
		
		// FixedUpdate only sets switchInv when pause was found.
		pause = FindObjectOfType (typeof (Pause)) as Pause;
		
		// Hides disableObjs at the end of the first frame.
		StartCoroutine (SetObjsActive (false));
	}

	/// <summary>
	/// Returns the overlay display prefab for a type; Empty, or any type not listed, returns null,
	/// and callers then spawn nothing.
	/// </summary>
	public GameObject GetItemPrefab (Inv_ItemType itemType) {
		Inv_ItemType itt = itemType;
		if (itt == Inv_ItemType.Health_Potion)
			return invPrefab_HealthPotion;
		else if (itt == Inv_ItemType.Poison)
			return invPrefab_Poison;
		else if (itt == Inv_ItemType.Fireball_Potion)
			return invPrefab_Fireball_Potion;
		else if (itt == Inv_ItemType.MothWings_Potion)
			return invPrefab_MothWings_Potion;
		else if (itt == Inv_ItemType.Apple)
			return invPrefab_Apple;
		else if (itt == Inv_ItemType.Key)
			return invPrefab_Key;
		else if (itt == Inv_ItemType.Griffin_Key)
			return invPrefab_Griffin_Key;
		else if (itt == Inv_ItemType.EvilJarLid)
			return invPrefab_EvilJarLid;
		else if (itt == Inv_ItemType.Sword)
			return invPrefab_Sword;
		else if (itt == Inv_ItemType.Bow)
			return invPrefab_Bow;
		else if (itt == Inv_ItemType.Bomb)
			return invPrefab_Bomb;
		return null;
	}

	public void FixedUpdate () {
		if (show.current) {
				// A swap happens on A or B, on a vertical tilt past ±0.5 while not latched, or on
				// swapNow from a touch handler.
				if (input.inputButtonA.down ||
				input.inputButtonB.down ||
				(!lockInputAxis_FixedUpdate && (input.inputAxis.current.y > 0.5f || input.inputAxis.current.y < -0.5f)) ||
				swapNow) {
				// Latching makes a held vertical tilt swap only once; the latch is released
				// further down when the absolute y drops below 0.1.
				lockInputAxis_FixedUpdate = true;
				
				// Swaps the types: a hand holding Sword with Apple in the slot becomes a hand
				// holding Apple with Sword in the slot.
				Inv_ItemType handItem_Pre = handItem;
				handItem = slotItem [currentSlot];
				slotItem [currentSlot] = handItem_Pre;
				
				// Swaps the display copies along with their current position and tilt. pos.target
				// and tgt stay with their holder, so each copy starts from its old place under its
				// new holder.
				GameObject instantiatedObj = handItemInstance.obj;
				Vector3 handItemInstance_Pos_Pre = handItemInstance.pos.current;
				float handItemInstance_angleTilt_current_Pre = handItemInstance.angleTilt.current;
				float handItemInstance_angleTilt_target_Pre = handItemInstance.angleTilt.target;
				
				handItemInstance.obj = slotItemInstance[currentSlot].obj;
				handItemInstance.pos.current = slotItemInstance[currentSlot].pos.current;
				handItemInstance.angleTilt.current = slotItemInstance[currentSlot].angleTilt.current;
				handItemInstance.angleTilt.target = slotItemInstance[currentSlot].angleTilt.target;
				
				slotItemInstance[currentSlot].obj = instantiatedObj;
				slotItemInstance[currentSlot].pos.current = handItemInstance_Pos_Pre;
				slotItemInstance[currentSlot].angleTilt.current = handItemInstance_angleTilt_current_Pre;
				slotItemInstance[currentSlot].angleTilt.target = handItemInstance_angleTilt_target_Pre;
				
				// Swapping Empty with Empty plays no sound.
				if (handItem != Inv_ItemType.Empty || slotItem[currentSlot] != Inv_ItemType.Empty)
					swapAudio.Play ();
				
				swapNow = false;
			}
		}
			
		if (input != null) {
			if (Mathf.Abs (input.inputAxis.current.y) < 0.1f) {
				lockInputAxis_FixedUpdate = false;
			}
		}
		
		if (input != null) {
			// If the overlay toggled at 10.0 with disableDuration 1, select counts only after
			// 11.0.
			if (Time.time > show.toggledTime + disableDuration) {
				if (input.selectButton.down) {
					// While the game is stopped by something else, select can only close an open
					// overlay. With no pause, select does nothing.
					if (pause != null) {
						if (!pause.stop)
							switchInv = true;
						else if (show.current)
							switchInv = true;
					}
				}
			}
		}
	}

	public void LateUpdate () {
		// With the default offset, slot 0 gives 0.7, slot 1 gives 0 and slot 2 gives -0.7.
		hand_XPos.target = -currentSlot * slotXOffset + slotXOffset;
		hand_XPos.SmoothDamp ();
		if (hand != null) {
			float xPos = hand_XPos.current;
			Vector3 handPos = hand.localPosition;
			handPos.x = xPos;
			hand.localPosition = handPos;
		}
	}

	public void Update () {
		if (switchInv) {
			switchInv = false;
			if (!show.current) {
				showAnim.play = true;
				show.current = true;
				pause.StopGame ();
				
				// The touch handlers use toggledTrueTime; disableDelay and clearItemInstancesDelay
				// count from toggledFalseTime.
				show.toggledTrueTime = Time.time;
			} else {
				hideAnim.play = true;
				show.current = false;
				pause.UnStopGame ();
				
				show.toggledFalseTime = Time.time;
			}
			show.toggledTime = Time.time;
		}
		
		show.Update ();
		
		if (!show.current) {
			// Once the overlay has been closed longer than disableDelay, this starts a hiding
			// coroutine on every frame.
			if (Time.time > show.toggledFalseTime + disableDelay) {
				StartCoroutine (SetObjsActive (false));
			}
		}
		
		InventoryItem invItem = null;
		// hasInvItem is cleared when the hand is empty, and set when a just-picked object's parent
		// has an InventoryItem.
		if (playerPickUp != null) {
			if (playerPickUp.pickedObject == null) {
				hasInvItem = false;
			} else if (playerPickUp.justPickedUp && playerPickUp.pickedObject.transform.parent != null) {
				invItem = playerPickUp.pickedObject.transform.parent.GetComponent <InventoryItem> ();
				if (invItem != null)
					hasInvItem = true;
			}
		}
		
		getTimer.Update ();
		if (getTimer.current == true)
			GetInput ();
		
		handItemInstance.Update ();
		handItemInstance.angleTilt.damp = angleTilt_Damp;
		handItemInstance.angleTilt.springForce = angleTilt_Spring;
		// The tilt target is the horizontal velocity, so copies lean while they move. Rotation is
		// reset to defRot each frame and then turned current × angleTilt_Mul degrees about z, so
		// the tilt does not build up.
		handItemInstance.angleTilt.target = handItemInstance.pos.velocity.x;
		handItemInstance.angleTilt.Spring ();
		if (handItemInstance.obj != null) {
			handItemInstance.obj.transform.rotation = handItemInstance.defRot;
			handItemInstance.obj.transform.RotateAround (
				handItemInstance.obj.transform.position,
				Vector3.forward,
				handItemInstance.angleTilt.current * angleTilt_Mul);
		}
		
		for (int i = 0; i < slotItemInstance.Length; i++) {
			slotItemInstance[i].Update ();
			slotItemInstance[i].angleTilt.damp = angleTilt_Damp;
			slotItemInstance[i].angleTilt.springForce = angleTilt_Spring;
			slotItemInstance[i].angleTilt.target = slotItemInstance[i].pos.velocity.x;
			slotItemInstance[i].angleTilt.Spring ();
			if (slotItemInstance[i].obj != null) {
				slotItemInstance[i].obj.transform.rotation = slotItemInstance[i].defRot;
				slotItemInstance[i].obj.transform.RotateAround (
					slotItemInstance[i].obj.transform.position,
					Vector3.forward,
					slotItemInstance[i].angleTilt.current * angleTilt_Mul);
			}
		}
		
		// Cleared every frame; the close timer further down sets it again.
		clearItemInstances.current = false;
		
		if (show.toggledTrue) {
			
			StartCoroutine (SetObjsActive (true));
			
			if (playerPickUp != null) {
				if (playerPickUp.pickedObject != null) {
					// A held object with no parent leaves handItem and hasInvItem unchanged.
					if (playerPickUp.pickedObject.transform.parent != null) {
						invItem = playerPickUp.pickedObject.transform.parent.GetComponent <InventoryItem> ();
						if (invItem == null) {
							handItem = Inv_ItemType.Empty;
							hasInvItem = false;
						} else {
							hasInvItem = true;
							handItem = invItem.itemType;
						}
					}
				} else {
					hasInvItem = false;
					handItem = Inv_ItemType.Empty;
				}
			}
			
			RenderQueue[] rQueues = null;
			
			// Spawns display copies and snaps their spring position and target onto the anchors,
			// so they start in place.
			GameObject handItemPrefab = GetItemPrefab (handItem);
			if (handItemPrefab != null) {
				handItemInstance.obj = (GameObject) Instantiate (handItemPrefab);
				handItemInstance.obj.transform.position = hand.position;
				rQueues = handItemInstance.obj.GetComponentsInChildren <RenderQueue>();
				for (int j = 0; j < rQueues.Length; j++) {
					rQueues [j].queue += insideInventory_AddRenderQueue;
				}
			}
			handItemInstance.pos.current = hand.position;
			handItemInstance.pos.target = hand.position;
			handItemInstance.tgt = hand;
			for (int i = 0; i < slotItemInstance.Length; i++) {
				GameObject slotItemPrefab = GetItemPrefab (slotItem[i]);
				if (slotItemPrefab != null) {
					slotItemInstance[i].obj = (GameObject) Instantiate (slotItemPrefab);
					slotItemInstance[i].obj.transform.position = slots[i].position;
					rQueues = slotItemInstance[i].obj.GetComponentsInChildren <RenderQueue>();
					for (int j = 0; j < rQueues.Length; j++) {
						rQueues [j].queue += insideInventory_AddRenderQueue;
					}
				}
				slotItemInstance[i].pos.current = slots[i].position;
				slotItemInstance[i].pos.target = slots[i].position;
				slotItemInstance[i].tgt = slots[i];
			}
		}
		
		if (show.current) {
			
			// Switches the frame when the hand moves faster than blurSpeed.
			if (Mathf.Abs (hand_XPos.velocity) > blurSpeed) {
				inventoryFrame.SetFrame (0, 1);
			} else {
				inventoryFrame.SetFrame (0, 0);
			}
			
			if (input != null && !lockInputAxis) {
				
				if (input.inputAxis.current.x < -0.5f) {
					if (currentSlot > 0) {
						currentSlot--;
						handSounds.Play ();
					}
					lockInputAxis = true;
				}
				
				if (input.inputAxis.current.x > 0.5f) {
					// The upper bound of 2 gives three slots: 0, 1 and 2.
					if (currentSlot < 2) {
						currentSlot++;
						handSounds.Play ();
					}
					lockInputAxis = true;
				}
				
			} else {
				// The horizontal latch is released once the stick is near the centre.
				if (Mathf.Abs (input.inputAxis.current.x) < 0.1f) {
					lockInputAxis = false;
				}
			}
			
			// The squash follows the hand's speed through a spring.
			handSquashSpring.target = Mathf.Abs (hand_XPos.velocity);
			handSquashSpring.Spring ();
			handSquash.squashAmount = handSquashSpring.current * squashMultiplier;
		}
		
		if (show.toggledFalse) {
			SetHandItemOnPlayer ();
			SetGPItemInstance ();
		}
		
		if (!show.current) {
			// If the overlay closed at 20.0 with a delay of 0.5, the copies are destroyed on the
			// first frame after 20.5.
			if (Time.time > show.toggledFalseTime + clearItemInstancesDelay) {
				clearItemInstances.current = true;
			}
		}
		clearItemInstances.Update ();
		
		if (clearItemInstances.toggledTrue) {
			if (handItemInstance.obj != null)
				Destroy (handItemInstance.obj);
			
			for (int i = 0; i < slotItemInstance.Length; i++) {
				if (slotItemInstance[i].obj != null)
					Destroy (slotItemInstance[i].obj);
			}
		}
	}

	/// <summary>
	/// Does nothing until touchEnableDelay after opening. Tapping the slot already selected sets
	/// swapNow for FixedUpdate; tapping another slot selects it.
	/// </summary>
	public void TouchLeft () {
		if (show.current && Time.time > show.toggledTrueTime + touchEnableDelay) {
			if (currentSlot == 0) {
				swapNow = true;
			} else {
				handSounds.Play ();
				currentSlot = 0;
			}
		}
	}

	public void TouchCenter () {
		if (show.current && Time.time > show.toggledTrueTime + touchEnableDelay) {
			if (currentSlot == 1) {
				swapNow = true;
			} else {
				currentSlot = 1;
				handSounds.Play ();
			}
		}
	}

	public void TouchRight () {
		if (show.current && Time.time > show.toggledTrueTime + touchEnableDelay) {
			if (currentSlot == 2) {
				swapNow = true;
			} else {
				currentSlot = 2;
				handSounds.Play ();
			}
		}
	}
}
