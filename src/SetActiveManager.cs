using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Distance-tracking state for one registered object.
/// </summary>
[System.Serializable]
public class SetActiveObj {

	public GameObject obj;
	public Renderer rend;
	public Transform center;
	public ToggleBoolean inRange;
	public bool firstFrame;
	public string name;
	public bool removeInactive;
	public float disableOnDist;
	public bool noRend;
	public bool seen;

}

/// <summary>
/// Activates and deactivates registered objects by their 2D distance from the player. Objects that
/// have been seen can be destroyed after staying out of range.
/// </summary>
[System.Serializable]
public class SetActiveManager : MonoBehaviour {

	public GameObject player;
	public float disableOnDist = 15;
	public string playerTag = "Player";
	public Array manageObjs;

	public bool debug = true;
	public Timer getTimer;
	public string[] objNames;

	public float removeInactiveDelay = 5;

	public string[] ignoreTags;
	public string[] doNotRemoveTags;



	public void Start () {
		
		GetPlayer();

		// An interval of 0 is replaced by 6, so the player lookup timer still fires.
		if(getTimer.every == 0) getTimer.every = 6;

		if(manageObjs == null) manageObjs = new Array();

	}
 
	public void GetPlayer () {

		player = GameObject.FindGameObjectWithTag(playerTag);

	}

	//REGISTER ONE AT A TIME
	public void RegisterObj (GameObject obj, Transform center, bool removeInactive, float disableOnDist) {

		// Objects whose tag is listed in ignoreTags are never registered.
		if(ignoreTags != null) {
			for(int i=0 ; i<ignoreTags.Length ; i++){
				if(obj.tag == ignoreTags[i]) return;
			}
		}

		SetActiveObj newObj = new SetActiveObj();
		
		newObj.obj = obj;
		newObj.rend = obj.GetComponentInChildren<Renderer>();
		newObj.name = obj.name;
		newObj.inRange = new ToggleBoolean();
		if(center != null) newObj.center = center;
		else newObj.center = obj.transform;
		newObj.removeInactive = removeInactive;

		if(manageObjs == null) manageObjs = new Array();

		manageObjs.Push(newObj);

		newObj.disableOnDist = disableOnDist;

	}

	//REGISTER ONE AT A TIME
	public void RegisterObj(GameObject obj) {
		// Moving objects use their own transform and can be removed. A distance of 0 means the
		// group default.
		RegisterObj(obj, obj.transform, true, 0);
	}

	//REGISTER ONE AT A TIME
	public void RegisterObj(GameObject obj, bool removeInactive) {
		RegisterObj(obj, obj.transform, removeInactive, 0);
	}

	public void LateUpdate () {

		//REGET PLAYER AT INTERVALS
		if(player == null) {
			
			getTimer.Update();
			if(getTimer.current) GetPlayer();
			
		}

		//MAIN...
		if(player != null && manageObjs != null) {

			//CHECK ALL ITEMS **from reverse to account for arrays size change
			for(int i=manageObjs.length-1 ; i>=0 ; i--){

				SetActiveObj managedObj = (SetActiveObj)manageObjs[i];
				
				//MAKE SURE THE OBJECT HASN'T DESTROYED ITSELF OR BEEN INACTIVE FOR TOO LONG
				if(managedObj.obj == null) {

					manageObjs.RemoveAt(i);

				} else {

					// Uses x and y only, so z depth never affects activation.
					float dist = Vector2.Distance(	new Vector2(managedObj.center.position.x, managedObj.center.position.y), 
					                              	new Vector2(player.transform.position.x, player.transform.position.y));
					
					//BODY...
					
					float activationDist;
					activationDist = 0;
					
					//CHECK FOR SEPARATE ACTIVATION DISTANCE
					if(managedObj.disableOnDist > 0){
						
						activationDist = managedObj.disableOnDist;
						
					} else { //OTHERWISE, GIVE BACK TO THE GROUP DEFAULT
						
						managedObj.disableOnDist = disableOnDist;
						activationDist = disableOnDist;
						
					}
					
					if(dist < activationDist) managedObj.inRange.current = true;
					else managedObj.inRange.current = false;
					
					managedObj.inRange.Update();

					
					//FIRST FRAME SETUP...
					if(managedObj.firstFrame == false) {

						managedObj.firstFrame = true;

						if(dist < activationDist) managedObj.obj.SetActive(true);
						else managedObj.obj.SetActive(false);

					}

					//NOW SEE IF IT'S TIME TO CHANGE...
					if(managedObj.inRange.toggledTrue) managedObj.obj.SetActive(true);
					
					if(managedObj.inRange.current){

						//MAKE A RENDERER IF ONE DOESN'T EXIST,
						//UNLESS IT WAS ALREADY ENABLED TO SEE NONE EXISTED
						if(managedObj.rend == null) managedObj.rend = managedObj.obj.GetComponentInChildren<Renderer>();

						if(managedObj.noRend == false){

							if(managedObj.rend != null) {

								if(managedObj.rend.isVisible) managedObj.seen = true;

							} else managedObj.noRend = true;
						}

					}
					
					if(managedObj.inRange.toggledFalse) managedObj.obj.SetActive(false);
					
					//CHECK TO REMOVE IF IT'S BEEN OUT OF RANGE
					//AND *MAYBE* IF IT'S BEEN SEEN OR HAS NO RENDERER
					if(managedObj.seen && managedObj.removeInactive && managedObj.inRange.current == false && 
					   Time.time > managedObj.inRange.toggledFalseTime + removeInactiveDelay){

						//CHEKC TO SEE IF OBJECT TAG ISN'T ON DO-NOT-REMOVE LIST
						bool doNotRemove = false;
						for(int t=0 ; t<doNotRemoveTags.Length ; t++){

							if(managedObj.obj.tag == doNotRemoveTags[t]) doNotRemove = true;

						}

						if(doNotRemove == false){

							Destroy(managedObj.obj);

							manageObjs.RemoveAt(i);

						}

					}

				} //IF IT DOES EXIST...

			}

		}

	}

}
