/*
 * Sends msg once to tgtObj when checkObj enters bounds measured relative to this object's
 * position. If checkObj is unassigned, it is looked up by searchTag. The sent flag then blocks any
 * further sends.
 */
using UnityEngine;

[System.Serializable]
public class BoundsSendMsg : MonoBehaviour
{	
	public Bounds bounds;
	public GameObject checkObj;
	public string searchTag = "Player";
	
	[Space(30)]
	public GameObject tgtObj;
	
	[Space(30)]
	public string msg;
	
	public bool sent;

	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		if(checkObj == null) checkObj = GameObject.FindWithTag(searchTag);
		if
		(
			checkObj != null
			&& bounds.Contains(checkObj.transform.position - transform.position)
			&& !sent
			&& tgtObj != null
		)
		{
			sent = true;
			tgtObj.SendMessage(msg);	
		}
	}
	
	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}

}
