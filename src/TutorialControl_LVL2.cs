/*
 * Shows an inventory hint while the key from the chest is held, and dismisses it through its
 * TriggerAnimation once the key is released or gone. GetChest sets the chest to message GetKey on
 * this object, which is how the key gets registered.
 */
using UnityEngine;

[System.Serializable]
public class TutorialControl_LVL2 : MonoBehaviour
{

	public Pause pause;

	[Space(30)]
	public GameObject chestObj;
	public Chest chest;
	[Space(10)]
	public GameObject key;
	public Rigidbody keyRB;
	public PickableRigidbody keyPickableRB;

	[Space(30)]
	public GameObject baloon_Inventory_Prefab;
	public GameObject baloon_Inventory;

	public void Start()
	{
		pause = ((Pause)FindObjectOfType(typeof(Pause)));
	}

	public void Update()
	{
		// keyRB stays null until GetKey runs, so no hint appears before a key exists.
		if(!pause.stop && baloon_Inventory == null && keyRB != null && keyPickableRB.beingPicked.current) baloon_Inventory = (GameObject)GameObject.Instantiate(baloon_Inventory_Prefab);

		TriggerAnimation ta = null;
		if(key == null || !keyPickableRB.beingPicked.current)
		if(baloon_Inventory != null)
		{
			ta = (TriggerAnimation)baloon_Inventory.GetComponentInChildren(typeof(TriggerAnimation));
			ta.timer_NextPlayDeletesObject = baloon_Inventory;
		}
		
	}

	public void GetKey(GameObject newKey)
	{
		key = newKey;
		keyRB = (Rigidbody)key.GetComponent("Rigidbody");
		keyPickableRB = ((PickableRigidbody)key.GetComponentInChildren(typeof(PickableRigidbody)));
	}

	public void GetChest(GameObject newChest)
	{
		chestObj = newChest;
		chest = (Chest) newChest.GetComponent(typeof(Chest));
		// The message name matches GetKey above.
		chest.send_ItemObj_Msg = "GetKey";
		chest.msg_Tgt = gameObject;
	}

}
