using UnityEngine;
using UnityEngine.SceneManagement;

// Ends the player's life: when its Health reaches zero, or when endLevel is set (Ride does
// that when a bound mount dies), it closes the screen spiral optionsDelayAfterDeath seconds
// later and loads the island backToIslandDelay seconds later, as Pause and EndLevelMachine do.
[System.Serializable]
public class Death : MonoBehaviour {
	public Health health;
	public ToggleBoolean endLevel = new ToggleBoolean();
	public float optionsDelayAfterDeath = 1.5f;
	public float backToIslandDelay = 3.5f;
	public string islandLevelName = "Island";
	public string globalValuesName = "Hold Global Values";
	public bool loading;

	public virtual void Start () {
		if(health == null) health = (Health) GetComponentInChildren(typeof(Health));
	}

	public virtual void Update () {
		if(health != null && health.health <= 0) endLevel.current = true;
		endLevel.Update();
		if(!endLevel.current || loading) return;
		if(Time.time > endLevel.toggledTrueTime + optionsDelayAfterDeath) {
			ScreenSpiral spiral = (ScreenSpiral) FindObjectOfType(typeof(ScreenSpiral));
			if(spiral != null && spiral.open) {
				spiral.enabled = true;
				spiral.offsetMaterial.enabled = true;
				spiral.open = false;
			}
		}
		if(Time.time > endLevel.toggledTrueTime + backToIslandDelay) {
			loading = true;
			GameObject global = GameObject.Find(globalValuesName);
			if(global != null) ((HoldGlobalValues) global.GetComponent(typeof(HoldGlobalValues))).setPlayerIslandPos = true;
			SceneManager.LoadScene(islandLevelName);
		}
	}
}
