using UnityEngine;

// A chest that holds one item. Punched open (its Health reaches zero), it drops the item once
// and hands it to msg_Tgt with the message send_ItemObj_Msg (the tutorials' GetPotion/GetKey).
[System.Serializable]
public class Chest : MonoBehaviour {
	public GameObject itemPrefab;
	public Vector3 dropOffset = Vector3.up;
	public Vector3 dropVelocity = new Vector3(0f, 4f, 0f);
	public string send_ItemObj_Msg;
	public GameObject msg_Tgt;
	public bool itemDropped;
	public Health health;

	public virtual void Start () {
		if(health == null) health = (Health) GetComponentInChildren(typeof(Health));
	}

	public virtual void Update () {
		if(!itemDropped && health != null && health.health <= 0) DropItem();
	}

	public virtual void DropItem () {
		itemDropped = true;
		if(itemPrefab == null) return;
		GameObject item = (GameObject) Instantiate(itemPrefab, transform.position + dropOffset, Quaternion.identity);
		Rigidbody rb = (Rigidbody) item.GetComponentInChildren(typeof(Rigidbody));
		if(rb != null) rb.velocity = dropVelocity;
		if(msg_Tgt != null && !string.IsNullOrEmpty(send_ItemObj_Msg)) msg_Tgt.SendMessage(send_ItemObj_Msg, item, SendMessageOptions.DontRequireReceiver);
	}
}
