/*
 * Shows and dismisses the level-one tutorial hint balloons by polling the game state each frame.
 * Each hint is created only when the game is not paused, its field is empty and its condition
 * holds. It is dismissed by handing the balloon to its TriggerAnimation's
 * timer_NextPlayDeletesObject. The player and the potion are found by searching once getTimer
 * fires, while the chest, bat and cats are handed in through the Get methods. GetChest sets the
 * chest to message GetPotion on this object. While paused, every balloon is destroyed outright.
 */
using UnityEngine;

[System.Serializable]
public class TutorialControl_LVL1 : MonoBehaviour
{
	
	public GameObject player;
	public string playerTag = "Player";

	public Timer getTimer;
	public float startTime;

	[Space(30)]
	public Pause pause;
	[Space(30)]
	public ProsperoWakeUp wakeUp;
	public GameObject baloon_WakeUp_Prefab;
	public GameObject baloon_WakeUp;
	public float wakeUpHintDelay = 3.0f;
	public bool baloon_wakeUp_Created;
	public Transform baloon_wakeUp_Pos;
	
	[Space(30)]
	public GameObject chestObj;
	public Chest chest;
	public float chestHintDelay = 1.5f;
	public Collider chest_RequiredPlayerArea;
	public GameObject baloon_OpenChest_Prefab;
	public GameObject baloon_OpenChest;
	public Transform baloon_OpenChest_Pos;

	[Space(30)]
	public GameObject baloon_Drink_Prefab;
	public GameObject baloon_Drink;
	public GameObject potionObj;
	public PickableRigidbody potionPickableRB;
	public float drinkBaloonDelay = 1.0f;
	[Space(15)]
	public GameObject baloon_PickUp_Prefab; // waits until potion is picked up after opening the chest
	public GameObject baloon_PickUp;
		
	[Space(30)]
	public GameObject baloon_Attack_Prefab;
	public GameObject baloon_Attack;
	public GameObject fatBat;
	public float maxPlayerFromBatDist = 5.0f;

	[Space(30)]
	public Collider catWaitArea;
	public GameObject baloon_CatWaitPrefab;

	[Space(10)]
	public Collider beforeBridgeCatsArea;
	public bool catA_BeforeBridge;
	public bool catB_BeforeBridge;
	public bool catC_BeforeBridge;

	[Space(10)]
	public GameObject baloon_CatWait_A;
	public GameObject catA;
	public PickableRigidbody baloon_CatPickableRB_A;

	[Space(10)]
	public GameObject baloon_CatWait_B;
	public GameObject catB;
	public PickableRigidbody baloon_CatPickableRB_B;

	[Space(10)]
	public GameObject baloon_CatWait_C;
	public GameObject catC;
	public PickableRigidbody baloon_CatPickableRB_C;

	[Space(30)]
	public GameObject chestPostion;
	public bool gotChestPotion;
	public GameObject baloon_Inventory_Prefab;
	public GameObject baloon_Inventory;

	[Space(30)]
	public Collider saveArea;
	public CheckpointMachine checkPoint;
	[Space(10)]
	public GameObject baloon_Save_Prefab;
	public GameObject baloon_Save;
	public Transform baloon_Save_Pos;

	[Space(30)]
	public Transform waitForCatsPos;
	public Collider waitForCatsArea;
	public GameObject waitForCatsBaloonPrefab;
	public GameObject waitForCatsBaloon;

	public void Start()
	{
		getTimer.next = Time.timeSinceLevelLoad + 0.05f; // Time.time starts at around 0.03 at the start of a level. this makes sure it's not 0 to start.
		// startTime is the reference point for the wake-up hint delay.
		startTime = Time.time;
		pause = ((Pause)FindObjectOfType(typeof(Pause)));
	}

	public void Update()
	{
		TriggerAnimation ta = null;
		Parent p = null;
		getTimer.Update();
		if(getTimer.current) // for some reason, the start function is called before the scene is loaded
		{
			// Until the player and the potion are found, the search repeats on every Update once
			// getTimer reports current.
			if(player == null) GetPlayer();
			if(potionObj == null)
			{
				Potion lookForPotion = (Potion)FindObjectOfType(typeof(Potion));
				if(lookForPotion != null) GetPotion(lookForPotion.gameObject);
			}
		}

		if(!pause.stop && waitForCatsBaloon == null && player != null) // make the baloon for before Mrs Skull
		{
			// Collider.bounds is an axis-aligned world box, so the containment tests below check
			// against a box, not the collider's exact shape.
			if(waitForCatsArea.bounds.Contains(player.transform.position))
			{
				waitForCatsBaloon = (GameObject)GameObject.Instantiate(waitForCatsBaloonPrefab);
				waitForCatsBaloon.transform.position = waitForCatsPos.position;
			}
		}
		if(waitForCatsBaloon != null) // remove the baloon for before mrs skull
		{
			// A dismissed balloon stays referenced until TriggerAnimation deletes it, which blocks
			// a duplicate from being created. After deletion the field compares equal to null, and
			// the balloon can appear again.
			if(player == null || !waitForCatsArea.bounds.Contains(player.transform.position))
			{
				ta = (TriggerAnimation)waitForCatsBaloon.GetComponentInChildren(typeof(TriggerAnimation));
				ta.timer_NextPlayDeletesObject = waitForCatsBaloon;
			}
		}

		// Once the checkpoint reports saved, the save hint is no longer created, and any existing
		// one is dismissed below.
		if(!pause.stop && baloon_Save == null && !checkPoint.saved && player != null) // make the baloon for save
		{
			if(saveArea.bounds.Contains(player.transform.position))
			{
				baloon_Save = (GameObject)GameObject.Instantiate(baloon_Save_Prefab);
				baloon_Save.transform.position = baloon_Save_Pos.position;
			}
		}
		if(player != null && baloon_Save != null) // remove the baloon for save
		{
			if(!saveArea.bounds.Contains(player.transform.position) || checkPoint.saved)
			{
				ta = (TriggerAnimation)baloon_Save.GetComponentInChildren(typeof(TriggerAnimation));
				ta.timer_NextPlayDeletesObject = baloon_Save;
			}
		}
		
		// The inventory hint is shown only while the potion that came from the chest still exists
		// and is being held.
		if(!pause.stop && chestPostion != null && baloon_Inventory == null && potionPickableRB.beingPicked.current) baloon_Inventory = (GameObject)GameObject.Instantiate(baloon_Inventory_Prefab);
		if(chestPostion == null || !potionPickableRB.beingPicked.current) if(baloon_Inventory != null)
		{
			ta = (TriggerAnimation)baloon_Inventory.GetComponentInChildren(typeof(TriggerAnimation));
			ta.timer_NextPlayDeletesObject = baloon_Inventory;
		}

		// true if cats are in this area
		catA_BeforeBridge = catA != null ? beforeBridgeCatsArea.bounds.Contains(catA.transform.position) : false;
		catB_BeforeBridge = catB != null ? beforeBridgeCatsArea.bounds.Contains(catB.transform.position) : false;
		catC_BeforeBridge = catC != null ? beforeBridgeCatsArea.bounds.Contains(catC.transform.position) : false;

		// cats wait before mrs Skull
		if(!pause.stop && catA != null && baloon_CatWait_A == null && baloon_CatPickableRB_A.beingPicked.current)if(catWaitArea.bounds.Contains(catA.transform.position)) if(catB_BeforeBridge || catC_BeforeBridge) // if 1 cat is being picked up before mrsskull
		{
			baloon_CatWait_A = (GameObject)GameObject.Instantiate(baloon_CatWaitPrefab);
			p = (Parent)baloon_CatWait_A.GetComponent(typeof(Parent));
			// The Parent component makes the balloon follow the cat.
			p.target = catA.transform;
		}

		if(baloon_CatWait_A != null)if(catA == null || !baloon_CatPickableRB_A.beingPicked.current || (!catWaitArea.bounds.Contains(catA.transform.position) || (!catB_BeforeBridge && !catC_BeforeBridge)))
		{
			ta = (TriggerAnimation)baloon_CatWait_A.GetComponentInChildren(typeof(TriggerAnimation));
			ta.timer_NextPlayDeletesObject = baloon_CatWait_A;
		}

		if(!pause.stop && catB != null && baloon_CatWait_B == null && baloon_CatPickableRB_B.beingPicked.current)if(catWaitArea.bounds.Contains(catB.transform.position)) if(catA_BeforeBridge || catC_BeforeBridge) // if 1 cat is being picked up before mrsskull
		{
			baloon_CatWait_B = (GameObject)GameObject.Instantiate(baloon_CatWaitPrefab);
			p = (Parent)baloon_CatWait_B.GetComponent(typeof(Parent));
			p.target = catB.transform;
		}


		if(baloon_CatWait_B != null)if(catB == null || !baloon_CatPickableRB_B.beingPicked.current || (!catWaitArea.bounds.Contains(catB.transform.position) || (!catA_BeforeBridge && !catC_BeforeBridge)))
		{
			ta = (TriggerAnimation)baloon_CatWait_B.GetComponentInChildren(typeof(TriggerAnimation));
			ta.timer_NextPlayDeletesObject = baloon_CatWait_B;
		}
		

		if(!pause.stop && catC != null && baloon_CatWait_C == null && baloon_CatPickableRB_C.beingPicked.current)if(catWaitArea.bounds.Contains(catC.transform.position)) if(catB_BeforeBridge || catA_BeforeBridge) // if 1 cat is being picked up before mrsskull
		{
			baloon_CatWait_C = (GameObject)GameObject.Instantiate(baloon_CatWaitPrefab);
			p = (Parent)baloon_CatWait_C.GetComponent(typeof(Parent));
			p.target = catC.transform;
		}

		if(baloon_CatWait_C != null)if(catC == null || !baloon_CatPickableRB_C.beingPicked.current || (!catWaitArea.bounds.Contains(catC.transform.position) || (!catB_BeforeBridge && !catA_BeforeBridge)))
		{
			ta = (TriggerAnimation)baloon_CatWait_C.GetComponentInChildren(typeof(TriggerAnimation));
			ta.timer_NextPlayDeletesObject = baloon_CatWait_C;
		}

		//bats
		float playerFromBatDist = Mathf.Infinity;
		if(player != null && fatBat != null) playerFromBatDist = Vector3.Distance(player.transform.position, fatBat.transform.position);
		if(!pause.stop && fatBat != null && baloon_Attack == null && playerFromBatDist < maxPlayerFromBatDist)
		{
			baloon_Attack = (GameObject)GameObject.Instantiate(baloon_Attack_Prefab);
			p = (Parent)baloon_Attack.GetComponent(typeof(Parent));
			p.target = fatBat.transform;
		}

		if(fatBat == null || playerFromBatDist > maxPlayerFromBatDist)
		{
			if(baloon_Attack != null)
			{
				ta = (TriggerAnimation)baloon_Attack.GetComponentInChildren(typeof(TriggerAnimation));
				ta.timer_NextPlayDeletesObject = baloon_Attack;
			}
		}

		// baloon_wakeUp_Created limits the wake-up hint to one creation. It appears
		// wakeUpHintDelay seconds after Start, 3 by default, if the player is still asleep.
		if(!pause.stop && wakeUp != null && !wakeUp.wokenUp && Time.time > startTime + wakeUpHintDelay && !baloon_wakeUp_Created) // make the baloon for wakeup
		{
			baloon_wakeUp_Created = true;
			baloon_WakeUp = (GameObject)GameObject.Instantiate(baloon_WakeUp_Prefab);
			baloon_WakeUp.transform.position = baloon_wakeUp_Pos.transform.position;
		}
		if(baloon_WakeUp != null && wakeUp != null && wakeUp.wokenUp)
		{
			ta = (TriggerAnimation)baloon_WakeUp.GetComponentInChildren(typeof(TriggerAnimation));
			ta.timer_NextPlayDeletesObject = baloon_WakeUp;
		}

		
		// The open-chest hint waits chestHintDelay seconds after wakeUpTime and needs the player
		// inside chest_RequiredPlayerArea while the chest has not dropped its item.
		if(!pause.stop && wakeUp != null && wakeUp.wokenUp && baloon_OpenChest == null && chest != null && !chest.itemDropped) if(chest_RequiredPlayerArea.bounds.Contains(player.transform.position) && Time.time > wakeUp.wakeUpTime + chestHintDelay)
		{
			baloon_OpenChest = (GameObject)GameObject.Instantiate(baloon_OpenChest_Prefab);
			baloon_OpenChest.transform.position = baloon_OpenChest_Pos.transform.position;
		}

		if(baloon_OpenChest != null)
		if(!chest_RequiredPlayerArea.bounds.Contains(player.transform.position) || chest == null || chest.itemDropped)
		{
			ta = (TriggerAnimation)baloon_OpenChest.GetComponentInChildren(typeof(TriggerAnimation));
			ta.timer_NextPlayDeletesObject = baloon_OpenChest;
		}

		if(!pause.stop && potionObj != null)
		{
			// While held, the drink hint appears drinkBaloonDelay seconds after pickup. While not
			// held, the pick-up hint appears the same delay after the last release.
			if(potionPickableRB.beingPicked.current)
			{
				if(baloon_Drink == null && Time.time > potionPickableRB.beingPicked.toggledTrueTime + drinkBaloonDelay)
				{
					baloon_Drink = (GameObject)GameObject.Instantiate(baloon_Drink_Prefab);
					p = (Parent)baloon_Drink.GetComponent(typeof(Parent));
					p.target = potionObj.transform;
				}
			}
			else
			{
				if(baloon_PickUp == null && Time.time > potionPickableRB.beingPicked.toggledFalseTime + drinkBaloonDelay)
				{
					baloon_PickUp = (GameObject)GameObject.Instantiate(baloon_PickUp_Prefab);
					p = (Parent)baloon_PickUp.GetComponent(typeof(Parent));
					p.target = potionObj.transform;
				}
			}
		}

		if(baloon_Drink != null)
		if(potionObj == null || !potionPickableRB.beingPicked.current)
		{
			ta = (TriggerAnimation)baloon_Drink.GetComponentInChildren(typeof(TriggerAnimation));
			ta.timer_NextPlayDeletesObject = baloon_Drink;
		}

		if(baloon_PickUp != null)
		if(potionObj == null || potionPickableRB.beingPicked.current)
		{
			ta = (TriggerAnimation)baloon_PickUp.GetComponentInChildren(typeof(TriggerAnimation));
			ta.timer_NextPlayDeletesObject = baloon_PickUp;
		}

		// Pausing skips the dismissal animations and destroys every balloon at once, and the
		// !pause.stop checks above keep new ones from appearing until play resumes.
		if(pause.stop)
		{
			if(baloon_PickUp != null)			Destroy(baloon_PickUp);
			if(baloon_Drink != null)			Destroy(baloon_Drink);
			if(baloon_OpenChest != null)		Destroy(baloon_OpenChest);
			if(baloon_WakeUp != null)			Destroy(baloon_WakeUp);
			if(baloon_Attack != null)			Destroy(baloon_Attack);
			if(baloon_CatWait_A != null)		Destroy(baloon_CatWait_A);
			if(baloon_CatWait_B != null)		Destroy(baloon_CatWait_B);
			if(baloon_CatWait_C != null)		Destroy(baloon_CatWait_C);
			if(baloon_Inventory != null)		Destroy(baloon_Inventory);
			if(baloon_Save != null)				Destroy(baloon_Save);
		}
	}

	public void GetPlayer()
	{
		player = GameObject.FindWithTag(playerTag);
		// wakeUp is searched for among the player's children only after the player has been found.
		if(player != null) wakeUp = (ProsperoWakeUp) player.GetComponentInChildren(typeof(ProsperoWakeUp));
	}


	public void GetChest(GameObject newChest)
	{
		chestObj = newChest;
		chest = (Chest) newChest.GetComponent(typeof(Chest));
		// The message name matches GetPotion below, so the chest's dropped item comes back to this
		// object.
		chest.send_ItemObj_Msg = "GetPotion";
		chest.msg_Tgt = gameObject;
	}

	public void GetPotion(GameObject newPotion)
	{
		potionObj = newPotion;
		potionPickableRB = ((PickableRigidbody)potionObj.GetComponentInChildren(typeof(PickableRigidbody)));
		if(potionPickableRB != null)
		{
			// The hold state and its release time are reset, so the pick-up hint appears
			// drinkBaloonDelay seconds after the potion is registered.
			potionPickableRB.beingPicked.current = false;
			potionPickableRB.beingPicked.toggledFalseTime = Time.time;

			// Only the first potion registered with a PickableRigidbody becomes chestPostion,
			// which enables the inventory hint.
			if(!gotChestPotion)
			{
				chestPostion = newPotion;	//this is for making the " put the potion into your inventory" baloon. move up when the potion has no chest.
				gotChestPotion = true;
			}
		}
		else potionObj = null;
	}

	public void GetFatBat(GameObject newBat)
	{
		fatBat = newBat;
	}

	public void GetCatA(GameObject newCat)
	{
		catA = newCat;
		// The cat's PickableRigidbody supplies the held state that the wait hints poll.
		baloon_CatPickableRB_A = ((PickableRigidbody)catA.GetComponentInChildren(typeof(PickableRigidbody)));
	}

	public void GetCatB(GameObject newCat)
	{
		catB = newCat;
		baloon_CatPickableRB_B = ((PickableRigidbody)catB.GetComponentInChildren(typeof(PickableRigidbody)));
	}

	public void GetCatC(GameObject newCat)
	{
		catC = newCat;
		baloon_CatPickableRB_C = ((PickableRigidbody)catC.GetComponentInChildren(typeof(PickableRigidbody)));
	}
		

}
