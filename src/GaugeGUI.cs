/*
 * Draws a health or stamina gauge as a row of icons, reading the value from the object tagged
 * gaugeTargetTag. Start finds the frame groups and the Shakiness children and builds a FloatLerp
 * pair for each child. Update polls for the target on a timer, reads the chosen value and its
 * maximum, smooths it, and maps it onto a frame for each icon. Filled icons beat, empty ones rest
 * and turn around, and an optional head object shrinks away once health is gone.
 */
using UnityEngine;

[System.Serializable]
public class GaugeGUI : MonoBehaviour
{
	#region Variables
	
	//Auto
	public bool autoFindComponents = true;
	
	//UVChange
	public UVFrameGroups frameGroups;
	public int gaugeIcons = 3;
	public int iconFrames = 4;
	
	public FloatLerp gaugeValSmooth;
	public float gaugeValSmoothSpeed = 5;
	
	//Shakiness
	public Shakiness[] shakyHearts;
	public FloatLerp[] shakeAmount;
	public FloatLerp[] shakeSpeed;
	public float shakeAmountSpeed = 4;
	
	public AnimationCurve beatingShakeAmount;
	public float beatingShakeTimeOffset = 0.08f;
	public float beatingShakeSpeed = 5;
	
	public float hurtShakeAmount = 1;
	public float hurtShakeSpeed = 20;
	
	//Health
	public GaugeType type;
	public Health health;
	public Stamina stamina;
	public string gaugeTargetTag = "Player";
	public float maxValue;
	public Timer getTimer;
	
	public Transform showGUIHead;
	public Renderer showGUIHeadRend;
	public Vector3Lerp gHead_Scale;
	public Vector3 guiHeadDefScale;
	
	#endregion

	// Use this for initialization
	public virtual void Start (){
		
		if(showGUIHead != null)
			guiHeadDefScale = showGUIHead.localScale;
		if(gHead_Scale.speed == 0)
			gHead_Scale.speed = 5;	
		
		if(autoFindComponents){
			
			//UVChange
			frameGroups = GetComponentInChildren(typeof(UVFrameGroups)) as UVFrameGroups;
			
			//Health
			GetTargetGaugeValue();
			
			//Shakiness
			shakyHearts = GetComponentsInChildren<Shakiness>();
			
			// The Update loop indexes these arrays by icon group, so there must be at least
			// gaugeIcons Shakiness children.
			shakeAmount = new FloatLerp[(shakyHearts as Shakiness[]).Length];
			shakeSpeed = new FloatLerp[(shakyHearts as Shakiness[]).Length];
			
			for(int i = 0; i < (shakyHearts as Shakiness[]).Length; i++){
				shakeAmount[i] = new FloatLerp();
				shakeSpeed[i] = new FloatLerp();
			}
		}
		
		if(getTimer.every == 0)
			getTimer.every = 1;
	}
	
	public virtual void  GetTargetGaugeValue (){
		
		GameObject player = GameObject.FindGameObjectWithTag(gaugeTargetTag);
		
		if(player != null){
			health = player.GetComponentInChildren(typeof(Health)) as Health;
			stamina = player.GetComponentInChildren(typeof(Stamina)) as Stamina;
		}
	}
	
	// Update is called once per frame
	public virtual void  Update (){
	
		// The head grows to the scale recorded in Start while health is above zero and shrinks to
		// zero otherwise. Its renderer is hidden once its x scale drops to 0.05 or below.
		if(showGUIHead != null){
			if(health != null && health.health > 0)
				gHead_Scale.target = guiHeadDefScale;
			else
				gHead_Scale.target = Vector3.zero;
			
			gHead_Scale.Lerp();
			showGUIHead.localScale = gHead_Scale.current;
			
			if(showGUIHeadRend == null)
				showGUIHeadRend = showGUIHead.GetComponent<Renderer>();
			
			showGUIHeadRend.enabled = gHead_Scale.current.x > 0.05f;
		}
			
		getTimer.Update();
		
		// The lookup is retried on each timer tick only while health is null, whichever gauge type
		// is shown.
		if(getTimer.current && health == null)
			GetTargetGaugeValue();
		
		bool subFrame = false;
		float currentValue = 0;
		
		if(type == GaugeType.Health){
			if(health != null){
				currentValue = health.health;
				maxValue = health.maxHealth;
			}
			else
				currentValue = 0;
		}
		else if(type == GaugeType.Stamina){
			if(stamina != null){
				currentValue = stamina.stamina;
				maxValue = stamina.maxStamina;
			}
			else
				currentValue = 0;
		}
		
		gaugeValSmooth.target = currentValue - 5;
		gaugeValSmooth.speed = gaugeValSmoothSpeed;
		gaugeValSmooth.Lerp();
		
		// Icon i is drawn as group j, counted from the far end. Its frames run from 0, the
		// fullest, upward, and its thresholds are maxValue times k over gaugeIcons times
		// iconFrames. Example: with 3 icons, 4 frames, maxValue 12 and a smoothed value of 10.5, i
		// = 0 gives j = 2 and k = 11, 10, 9, 8. The value first beats 10 at f = 1, so group 2
		// shows frame 1.
		for(int i = 0; i < gaugeIcons; i++){
			
			subFrame = false;
			
			int subFrames = gaugeIcons * iconFrames;
			float c = (1 / (float)subFrames);
			int j = gaugeIcons - i - 1;
			int k = 0;
			
			for(int f = 0; f < iconFrames; f++){
				
				k = subFrames - (i * iconFrames) - f - 1;
				
				// When no threshold is passed, no frame is set and k is left at the lowest value
				// tried.
				if(gaugeValSmooth.current > maxValue * c * k){
					subFrame = frameGroups.SetFrame(j, f);
					break;
				}
			}
			
			// A true result from SetFrame snaps the shake to the hurt values, which the easing
			// below then pulls back toward the target.
			if(subFrame){
				shakeAmount[j].current = hurtShakeAmount;
				shakeSpeed[j].current = hurtShakeSpeed;
			}
			
			// After a match, currentMaxValue equals the threshold that was passed. So any icon
			// that found a frame with a positive value beats and faces forward; otherwise it stops
			// and is turned 180 degrees about y.
			float currentMaxValue = (float)maxValue * (c * k);
			
			if(gaugeValSmooth.current > currentMaxValue && gaugeValSmooth.current > 0){
				
				// Offsetting the curve time by j times beatingShakeTimeOffset staggers the beat
				// across icons.
				shakeAmount[j].target = beatingShakeAmount.Evaluate( Time.time + (j * beatingShakeTimeOffset) );
				shakeSpeed[j].target = beatingShakeSpeed;
				
				shakyHearts[j].defaultLocalRotation = Quaternion.Euler(0, 0, 0);
			}
			else {
				shakeAmount[j].target = 0;
				shakeSpeed[j].target = 0;
				
				shakyHearts[j].defaultLocalRotation = Quaternion.Euler(0, 180, 0);
			}
		}
		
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
