/*
 * Shows the player's health as four hearts that follow the camera at a fixed screen spot, each
 * heart split into quarter frames. Start finds the frame groups and the Shakiness children and
 * gives each child a FloatLerp pair for shake amount and speed. Update looks up the player's
 * Health while it is missing, reads mount health when riding, and smooths the value. It then picks
 * frames for hearts 3 down to 0 from thresholds in sixteenths of maxHealth. Hearts with health
 * left beat, empty ones rest, and a true result from SetFrame jolts a heart with the hurt shake.
 */
using UnityEngine;

[System.Serializable]
public class HealthGUI : MonoBehaviour
{
	#region Variables
	
	//Auto
	public bool autoFindComponents = true;
	
	//UVChange
	public UVFrameGroups frameGroups;
	
	public FloatLerp healthSmooth;
	public float healthSmoothSpeed = 5;
	
	//Shakiness
	public Shakiness[] shakyHearts;
	public FloatLerp[] shakeAmount;
	public FloatLerp[] shakeSpeed;
	public float shakeAmountSpeed = 2;
	public float beatingShakeAmount = 0.5f;
	public float beatingShakeSpeed = 6;
	public float hurtShakeAmount = 1;
	public float hurtShakeSpeed = 30;
	
	public Health health;
	public string playerTag = "Player";
	
	public Vector2 screenPosition;
	
	public float cameraDistance;
	
	public float maxHealth;
	
	#endregion

	// Use this for initialization
	public virtual void Start () {
		
		if(autoFindComponents){
			
			//UVChange
			frameGroups = GetComponentInChildren(typeof(UVFrameGroups)) as UVFrameGroups;
			
			//Health
			GetPlayerHealth();
			
			//Shakiness
			shakyHearts = GetComponentsInChildren<Shakiness>();
			
			// Update indexes entries 0 through 3 directly, so at least four Shakiness children are
			// needed.
			shakeAmount = new FloatLerp[(shakyHearts as Shakiness[]).Length];
			for(int i = 0; i < (shakeAmount as FloatLerp[]).Length; i++)
				shakeAmount[i] = new FloatLerp();
			shakeSpeed = new FloatLerp[(shakyHearts as Shakiness[]).Length];
			for(int j = 0; j < (shakeAmount as FloatLerp[]).Length; j++)
				shakeSpeed[j] = new FloatLerp();
		}
	}
	
	public virtual void GetPlayerHealth (){
		
		GameObject player = GameObject.FindGameObjectWithTag(playerTag);
	
		if(player != null)
			health = GameObject.FindGameObjectWithTag(playerTag).GetComponentInChildren(typeof(Health)) as Health;		
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
		// The search repeats every frame until a Health is found.
		if(health == null)
			GetPlayerHealth();
		
		// screenPosition is a fraction of the screen size, and cameraDistance is the depth in
		// front of Camera.main. For example, (0.1, 0.9) on a 1920 by 1080 screen maps to pixel
		// (192, 972).
		transform.position = Camera.main.ScreenToWorldPoint( new Vector3(Screen.width * screenPosition.x, Screen.height * screenPosition.y, cameraDistance ));
		
		bool subFrame = false;
		
		float currentHealth = 0;
		
		// Without a Health the target is zero and maxHealth keeps its last value, so the hearts
		// drain toward empty.
		if(health != null){
			if(health.riding)
				currentHealth = (float)health.mountHealth;
			else
				currentHealth = (float)health.health;
		}
		
		// Aims at the real value so the gauge settles on the current health.
		healthSmooth.target = currentHealth;
		healthSmooth.speed = healthSmoothSpeed;
		healthSmooth.Lerp();
		
		if(health != null)
			maxHealth = health.maxHealth;
		
		subFrame = false;
		
		// Heart 3 covers the top quarter: frame 0 above 15/16 of maxHealth, then frames 1 to 3
		// above 14/16, 13/16 and 12/16, and frame 4 otherwise. With maxHealth 16 and a smoothed
		// value of 13.5, the first threshold passed is 13, giving frame 2.
		if(healthSmooth.current > maxHealth * 0.9375f)
			subFrame = frameGroups.SetFrame(3, 0);
		else if(healthSmooth.current > maxHealth * 0.875f)
			subFrame = frameGroups.SetFrame(3, 1);
		else if(healthSmooth.current > maxHealth * 0.8125f)
			subFrame = frameGroups.SetFrame(3, 2);
		else if(healthSmooth.current > maxHealth * 0.75f)
			subFrame = frameGroups.SetFrame(3, 3);
		else
			subFrame = frameGroups.SetFrame(3, 4);
		
		if(subFrame){
			shakeAmount[3].current = hurtShakeAmount;
			shakeSpeed[3].current = hurtShakeSpeed;
		}
		
		// The heart beats while the value is above the bottom of its quarter and rests once the
		// heart is empty.
		if(healthSmooth.current > maxHealth * 0.75f){
			shakeAmount[3].target = beatingShakeAmount;
			shakeSpeed[3].target = beatingShakeSpeed;
		}
		else {
			shakeAmount[3].target = 0;
			shakeSpeed[3].target = 0;
		}
			
		subFrame = false;
		
		// Heart 2 repeats the pattern between 8/16 and 12/16, and heart 1 between 4/16 and 8/16.
		if(healthSmooth.current	 > maxHealth * 0.6875f)
			subFrame = frameGroups.SetFrame(2, 0);
		else if(healthSmooth.current > maxHealth * 0.625f)
			subFrame = frameGroups.SetFrame(2, 1);
		else if(healthSmooth.current > maxHealth * 0.5625f)
			subFrame = frameGroups.SetFrame(2, 2);
		else if(healthSmooth.current > maxHealth * 0.5f)
			subFrame = frameGroups.SetFrame(2, 3);
		else
			subFrame = frameGroups.SetFrame(2, 4);
			
		if(subFrame){
			shakeAmount[2].current = hurtShakeAmount;
			shakeSpeed[2].current = hurtShakeSpeed;
		}
		
		if(healthSmooth.current > maxHealth * 0.5f){
			shakeAmount[2].target = beatingShakeAmount;
			shakeSpeed[2].target = beatingShakeSpeed;
		}
		else {
			shakeAmount[2].target = 0;
			shakeSpeed[2].target = 0;
		}
			
		subFrame = false;
		
		if(healthSmooth.current > maxHealth * 0.4375f)
			subFrame = frameGroups.SetFrame(1, 0);
		else if(healthSmooth.current > maxHealth * 0.375f)
			subFrame = frameGroups.SetFrame(1, 1);
		else if(healthSmooth.current > maxHealth * 0.3125f)
			subFrame = frameGroups.SetFrame(1, 2);
		else if(healthSmooth.current > maxHealth * 0.25f)
			subFrame = frameGroups.SetFrame(1, 3);
		else
			subFrame = frameGroups.SetFrame(1, 4);
		
		if(subFrame){
			shakeAmount[1].current = hurtShakeAmount;
			shakeSpeed[1].current = hurtShakeSpeed;
		}
		
		if(healthSmooth.current > maxHealth * 0.25f){
			shakeAmount[1].target = beatingShakeAmount;
			shakeSpeed[1].target = beatingShakeSpeed;
		}
		else {
			shakeAmount[1].target = 0;
			shakeSpeed[1].target = 0;
		}
		
		subFrame = false;
		
		// Heart 0 has a lower bound of zero, so any positive health keeps it on frame 3 or fuller
		// and beating. Frame 4 needs zero or less.
		if(healthSmooth.current > maxHealth * 0.1875f)
			subFrame = frameGroups.SetFrame(0, 0);
		else if(healthSmooth.current > maxHealth * 0.125f)
			subFrame = frameGroups.SetFrame(0, 1);
		else if(healthSmooth.current > maxHealth * 0.0625f)
			subFrame = frameGroups.SetFrame(0, 2);
		else if(healthSmooth.current > maxHealth * 0)
			subFrame = frameGroups.SetFrame(0, 3);
		else
			subFrame = frameGroups.SetFrame(0, 4);
		
		if(subFrame){
			shakeAmount[0].current = hurtShakeAmount;
			shakeSpeed[0].current = hurtShakeSpeed;
		}
		
		if(healthSmooth.current > maxHealth * 0){
			shakeAmount[0].target = beatingShakeAmount;
			shakeSpeed[0].target = beatingShakeSpeed;
		}
		else {
			shakeAmount[0].target = 0;
			shakeSpeed[0].target = 0;
		}
		
		// The shake pairs ease at shakeAmountSpeed and are copied to every Shakiness child, so the
		// hurt jolts set above decay back to the beat or to rest.
		for(int s = 0; s < (shakyHearts as Shakiness[]).Length; s++){
			
			shakeAmount[s].speed = shakeAmountSpeed;
			shakeSpeed[s].speed = shakeAmountSpeed;
			
			shakeAmount[s].Lerp();
			shakeSpeed[s].Lerp();
			
			shakyHearts[s].multiplier = shakeAmount[s].current;
			shakyHearts[s].changeSpeed = shakeSpeed[s].current;
		}
	}
}
