/*
 * Hands a set of scene objects to the scene's SetActiveManager one frame after start, so the
 * manager can switch them on and off by their distance from the player. Entries in objList keep
 * their given centre and distance and are registered as never removable. Entries in movingObjList
 * use the manager's default distance and may be destroyed after staying out of range.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ActiveMng_RegisterEnv {

	public GameObject obj;
	public Transform center;
	/// <summary>
	/// A value of 0 or less makes the manager substitute its own group default.
	/// </summary>
	public float disableOnDist;

}

[System.Serializable]
public class SetActiveManagerRegister : MonoBehaviour {

	public bool allChildrenAsEnv;
	public ActiveMng_RegisterEnv[] objList;

	public GameObject[] movingObjList;
	public float disableOnDist;

	public void Start () {

		StartCoroutine( RegisterArray() );

	}

	public IEnumerator RegisterArray () {

		yield return new WaitForEndOfFrame();


		if(allChildrenAsEnv) {
			// The result includes this object's own transform, so the parent is registered too,
			// and every generated entry uses this transform as its centre.
			Transform[] allChildrenObjs = GetComponentsInChildren<Transform>();
			objList = new ActiveMng_RegisterEnv[allChildrenObjs.Length];
			
			for(int i=0 ; i<allChildrenObjs.Length ; i++) {

				objList[i] = new ActiveMng_RegisterEnv();
				objList[i].obj = allChildrenObjs[i].gameObject;
				objList[i].center = this.transform;
				objList[i].disableOnDist = disableOnDist;

			}
		}



		//REG GAME OBJS... *WAIT FOR END OF FRAME TO MAKE SURE INIT DOESN'T REMOVE THEM
		SetActiveManager actManager = (SetActiveManager)FindObjectOfType(typeof(SetActiveManager));
		// If no manager exists in the scene, nothing is registered.
		if(actManager != null) {
			for(int i=0 ; i<objList.Length ; i++) {
				
				actManager.RegisterObj(objList[i].obj, objList[i].center, false, objList[i].disableOnDist);
				
			}
			
			for(int i=0 ; i<movingObjList.Length ; i++) {
				
				actManager.RegisterObj(movingObjList[i]);
				
			}
		}

	}

	public void Update (){}

}
