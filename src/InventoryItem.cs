/*
 * Marks an object's item type; Inventory reads itemType from the held object's parent.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem : MonoBehaviour {
	
	public Inv_ItemType itemType;
	
	public void Start () {
		
	}

	public void Update () {
		
	}
}
