/*
 * Tracks a character's hit points each frame and drives everything that reacts to them:
 * regeneration, poison damage with a green tint and bubbles, low-health sounds and dizzy stars,
 * floating damage numbers, hurt reactions and death handling. Start gathers sibling components
 * from the parent object and must run before Update, which reads them. Update compares health with
 * previousHealth to find the damage taken since the last frame, so other scripts only need to
 * lower health. Death either destroys detroyObject or, with fakeDestroy, hides it and turns off
 * its physics, right away or after delayDestroyDuration.
 */
using UnityEngine;

[System.Serializable]
public class Health : MonoBehaviour {
	public bool loadFromResources = true;
	


	[Space(20)]
	public float health;
	/// <summary>
	/// Health as it stood at the end of the last Update. The gap between it and health is the
	/// damage the current frame reacts to.
	/// </summary>
	public float previousHealth;
	
	public bool storeMaxHealth = true;
	public float maxHealth;
	
	public float regenRate;
	/// <summary>
	/// Fraction of maxHealth at which passive regeneration stops, so 0.8 with maxHealth 100
	/// regenerates only up to 80.
	/// </summary>
	public float regenUpToPercent = 1;
	
	[Space(10)]
	public PickableRigidbody pickableRB;
	public float pickedRegenRate;
	
	
	[Space(20)]
	public bool godMode;
	public KeyCode godModeKey;
	
	[Space(20)]
	public bool riding;
	public float mountHealth;
	public bool boundHealth;			//Makes the rider stay mounted

	//Other components please apply a hurt component (preferably on the child so that it doesn't turn the model a different colour if the rigidbody rotates!)
	[Space(20)]
	public bool hurt;
	/// <summary>
	/// The loss within one frame must be strictly more than this before the hurt reaction plays.
	/// </summary>
	public float minDamageHurt = 15;
	public Hurt hurtComp;
	public PlayStillAnimation hurtAnim;
	public AudioSource[] hurtSounds;
	public float hurtSoundDisableDuration = 0;
	/// <summary>
	/// Time before which no further hurt sound starts. Each hurt sound that plays pushes it forward
	/// by hurtSoundDisableDuration.
	/// </summary>
	public float disableSoundUntil;
	
	[Space(20)]
	public bool destroyObjectIsParent = true;
	public bool destroyOnDeath;
	public bool fakeDestroy;
	public GameObject detroyObject;
	
	[Space(20)]
	public bool delayDestroy;
	public bool destroyNow;
	public float delayDestroyDuration = 0;
	/// <summary>
	/// Time at which a delayed destruction was scheduled. The object goes once delayDestroyDuration
	/// has passed after it.
	/// </summary>
	public float destroyTime;
	
	public bool createPrefabOnDestroy;
	public GameObject deathPrefab;
	public Vector3 deathPrefabPosition;
	
	public bool deathQuake;
	
	
	public AudioSource deathSound;
	
	public bool destroyComplete;
	public bool applicationQuit;
	
	public bool deathAnimPlayed;
	public bool playAnimOnDeath;
	public Animation animComp;
	public AnimationClip deathAnim;
	
	
	[Space(20)]
	public Shadow shadow;
	public KeyCode testKillKey;				// Use with Debug Game script, to kill the character when pressed. Useful for testing animations
	public bool immuneToFallingWeight;
	public Shakiness cameraShakiness;
	public p isGrounded;

	[Space(20)]
	public SquashPhysics squashDamage;
	public float squashDamageMultiply = 11;
	public float maxSquashEffect = 500f;
	
	
	[Space(20)]
	public UnderWater underwater;
	public bool noUnderwaterRegen;
	
	[Header("-------Sick/Poison-------")]
	public ToggleBoolean sick;
	public Timer sickTimer;
	public float sickAmount;
	public float sickDuration;
	
	[Space(20)]
	public bool alterGreenColor;
	public Color defaultColor;
	public Vector2 greenRange;
	public float greenWaveSpeed = 2;
	public Renderer characterRenderer;
	public string colorPropertyName = "_Color";
	
	public float ColorBlendSpeed = 10;
	
	[Space(20)]
	public GameObject greenBubblePrefab;
	public Timer greenBubbleTimer;

	public Transform greenBubbleBoneEmit; 
	public Vector3 bubbleOffset; 					//Normally the bubble appears inside the mouth. Offset it a bit lower
	
	[Space(20)]
	public ColorControl colorControl;
	public bool addColorControl = true;
	public float flashingDuration = 0.2f;
	public ToggleBoolean flash;
	
	[Space(30)]
	public float healthLossText_LastTime;
	public float healthLossText_DisableDuration = 0.5f;
	
	public GameObject healthLossText_L_Preafab;
	public GameObject healthLossText_R_Preafab;
	public Vector3 healthLossText_OffsetPos = new Vector3(0.2f, 1, 1); 
	public bool healthLossText_ManualSide;
	public int healthLossText_Side = 0;				//1 = Right, -1 = Left
	public float healthLossText__minimumHealth = -50;			//Less than this number and its health will not be displayed
	
	[Space(30)]
	public GameObject dizzyStarsPrefab;
	public GameObject dizzyStar;
	public GameObject dizzyStarsBone;
	public string dizzyStarBone_FindName = "Head";
	/// <summary>
	/// Set in world axes in the inspector, then converted in Start into the head bone's local axes
	/// so the stars follow the bone's rotation.
	/// </summary>
	public Vector3 dizzyStarBone_OffsetPosition = new Vector3(0, 0.5f, 0); 
	/// <summary>
	/// Stars show while health is below this fraction of maxHealth, e.g. under 35 with maxHealth
	/// 100.
	/// </summary>
	public float dizzyStarBone_UnderHealthPerc = 0.35f;
	
	public float dizzyStar_LerpSpeed = 20;
	public Renderer dizzyStar_Rend;
	
	
	[Space(30)]
	public HealthAudio[] healthAudio;
	public UnityScript.Lang.Array healthAudio_DelayedP;	// Prefabs that are instantiated after a delay
	
	/// <summary>
	/// Spawns each queued prefab at this object's position once its onTime has passed. The loop
	/// runs backwards so that RemoveAt does not shift an unvisited entry into the index just
	/// handled.
	/// </summary>
	public virtual void HealthAudio_DelayedPref () {
		if(healthAudio_DelayedP != null) {
		for (int i=healthAudio_DelayedP.length-1; i>=0; i--) {
		    HealthAudio_DelayedPrefab tempPref = (HealthAudio_DelayedPrefab) healthAudio_DelayedP[i];
		    if(Time.time > tempPref.onTime) {
		        GameObject item = (GameObject) Object.Instantiate(tempPref.prefab);
				item.transform.position = transform.position;
				healthAudio_DelayedP.RemoveAt(i);
		    }
		}
		}
	}
	
	/// <summary>
	/// Fires each HealthAudio entry once when health falls below onHealthPct of maxHealth. With
	/// onHealthPct 0.5 and maxHealth 100 the entry plays at health 49. If playMoreThanOnce is set,
	/// it re-arms only after health climbs above 50, so health sitting exactly at 50 neither plays
	/// nor re-arms it.
	/// </summary>
	public virtual void HealthAudio () {
		for (int i = 0; i < healthAudio.Length; i++) {				
			if(health < healthAudio[i].onHealthPct * maxHealth) {
				if(!healthAudio[i].played) {
					healthAudio[i].played = true;							//So that the sound plays only once
					
					if(healthAudio[i].audio != null)
						healthAudio[i].audio.Play();

						
					//Mostly Squeaks
					if( healthAudio[i].baloon != null && Random.value < healthAudio[i].baloonChance) {
						// A useDelay of zero spawns the prefab now. Any other value queues it for
						// HealthAudio_DelayedPref to spawn useDelay seconds later.
						if(healthAudio[i].useDelay == 0) {
						GameObject newBaloon = (GameObject) Object.Instantiate(healthAudio[i].baloon);
						newBaloon.transform.position = transform.position;		
						} else {
							// The queue is created lazily, which is why HealthAudio_DelayedPref
							// checks it for null.
							if(healthAudio_DelayedP == null)
								healthAudio_DelayedP = new UnityScript.Lang.Array();
								
							HealthAudio_DelayedPrefab hAudio_DPrefab = new HealthAudio_DelayedPrefab();
									hAudio_DPrefab.prefab = healthAudio[i].baloon;
									hAudio_DPrefab.onTime = Time.time + healthAudio[i].useDelay;
							
							healthAudio_DelayedP.Add(hAudio_DPrefab);
							
						}
					}
				}
			}
			
			if(healthAudio[i].playMoreThanOnce) {
				if(health > healthAudio[i].onHealthPct * maxHealth) {
					healthAudio[i].played = false;
				}
			}

		}
	}
	
	/// <summary>
	/// Fills only prefab slots left empty in the inspector, so assigned prefabs take priority over
	/// the Resources paths.
	/// </summary>
	public virtual void LoadResources () {
		if(healthLossText_L_Preafab == null)
			healthLossText_L_Preafab = (GameObject) Resources.Load("Prefabs/GUI/Health Loss Indicator L", typeof(GameObject));
		
		if(healthLossText_R_Preafab == null)
			healthLossText_R_Preafab = (GameObject) Resources.Load("Prefabs/GUI/Health Loss Indicator R", typeof(GameObject));
		
		if(dizzyStarsPrefab == null)
			dizzyStarsPrefab = (GameObject) Resources.Load("Prefabs/Effects/Dizzy Stars", typeof(GameObject));
	}
	
	/// <summary>
	/// Sets current, previous and maximum health to the same value, so the next Update sees no
	/// health change and shows no damage number, flash or hurt reaction.
	/// </summary>
	public virtual void ChangeHealth (float newHealth) {
		health = newHealth;
		previousHealth = newHealth;
		maxHealth = newHealth;
	}
	
	/// <summary>
	/// Sets getTargets.current on every KillZone in the scene. Start calls this once.
	/// </summary>
	public virtual void RegisterOnKillZones () {
		KillZone[] killZones = FindObjectsOfType<KillZone>();
		for (int i = 0; i < killZones.Length; i++) {
			killZones[i].getTargets.current = true;
		}
	}
	
	// Other components send this this component the animation component it finds. More versatility and less laggy to not have to find it every frame!
	public virtual void SetAnimComp(Animation newAnimComp) {
		animComp = newAnimComp;
	}
	
	/// <summary>
	/// Fades and moves the dizzy stars each frame. Below the threshold the stars object is created
	/// once, placed at the head bone plus the offset turned back into world axes, and its alpha
	/// lerps toward 1. Above the threshold the alpha lerps toward 0, and the object is deactivated
	/// once alpha drops under 0.05, so it can be reused later.
	/// </summary>
	public virtual void DizzyStar () {
		if(dizzyStarsPrefab != null && dizzyStarsBone != null) {
			if(health < maxHealth * dizzyStarBone_UnderHealthPerc) {
				
				if(dizzyStar == null) {
					dizzyStar = (GameObject) Instantiate(dizzyStarsPrefab);
					
					dizzyStar.name = this.transform.parent.name + " - Dizzy Stars";
					dizzyStar_Rend = dizzyStar.GetComponentInChildren(typeof(Renderer)) as Renderer;
					
					dizzyStar.transform.position = dizzyStarsBone.transform.position + dizzyStarsBone.transform.TransformDirection(dizzyStarBone_OffsetPosition); 
					
					LinkedDestroy linkedDes = dizzyStar.GetComponent(typeof(LinkedDestroy)) as LinkedDestroy;
					if(linkedDes != null)
						linkedDes.otherObject = this.gameObject;
				}
				
				// A reactivated star jumps straight to the bone instead of lerping from where it
				// was hidden.
				if(!dizzyStar.activeSelf) {
					dizzyStar.SetActive(true);
					dizzyStar.transform.position = dizzyStarsBone.transform.position + dizzyStarsBone.transform.TransformDirection(dizzyStarBone_OffsetPosition); 
				}
				
				// The lerp factor is deltaTime times dizzyStar_LerpSpeed times 0.1. With the
				// default speed of 20, alpha covers 2 times deltaTime of the remaining gap each
				// frame.
				float alpha = Mathf.Lerp(dizzyStar_Rend.material.color.a, 1, Time.deltaTime * dizzyStar_LerpSpeed * 0.1f);
				
				Color tempColor = dizzyStar_Rend.material.color;
				     tempColor.a = alpha;
				
				dizzyStar_Rend.material.color = tempColor;
				
				dizzyStar.transform.position = Vector3.Lerp(dizzyStar.transform.position, dizzyStarsBone.transform.position + dizzyStarsBone.transform.TransformDirection(dizzyStarBone_OffsetPosition), Time.deltaTime * dizzyStar_LerpSpeed);
				
			} else {
				if(dizzyStar != null)
				if(dizzyStar.activeSelf) {
					dizzyStar.transform.position = Vector3.Lerp(dizzyStar.transform.position, dizzyStarsBone.transform.position + dizzyStarsBone.transform.TransformDirection(dizzyStarBone_OffsetPosition), Time.deltaTime * dizzyStar_LerpSpeed);
				
					float alpha = Mathf.Lerp(dizzyStar_Rend.material.color.a, 0, Time.deltaTime * dizzyStar_LerpSpeed * 0.1f);
				
					Color tempColor = dizzyStar_Rend.material.color;
					     tempColor.a = alpha;
				
					dizzyStar_Rend.material.color = tempColor;
				
					if(dizzyStar_Rend.material.color.a < 0.05f)
						dizzyStar.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Most lookups here use transform.parent directly, so the component expects to sit on a child
	/// of the character object whose other children hold the animation, shadow, renderer and
	/// similar parts.
	/// </summary>
	public virtual void Start () {
		dizzyStarsBone = FindUtility.FindWithNameInObjChildren_Contains(transform.parent.gameObject ,dizzyStarBone_FindName);
		// Converts the inspector offset into the bone's local axes once. DizzyStar turns it back
		// with TransformDirection each frame.
		if(dizzyStarsBone!=null)
			dizzyStarBone_OffsetPosition = dizzyStarsBone.transform.InverseTransformDirection(dizzyStarBone_OffsetPosition);
			
		
			
		if(loadFromResources)
			LoadResources ();
				
		RegisterOnKillZones ();
		
		if(transform.parent != null) {
			animComp = transform.parent.GetComponentInChildren(typeof(Animation)) as Animation;
			isGrounded = transform.parent.GetComponentInChildren(typeof(p)) as p;
			
			squashDamage = transform.parent.GetComponentInChildren(typeof(SquashPhysics)) as SquashPhysics;
			underwater = transform.parent.GetComponentInChildren(typeof(UnderWater)) as UnderWater;
		
		}

		if(destroyObjectIsParent)
			detroyObject = transform.parent.gameObject;		//Will not work if NOT parent!
		
		// The inspector value of health becomes the maximum, so health must hold the full value
		// before play starts.
		if(storeMaxHealth)
			maxHealth = health;
		
		shadow = transform.parent.GetComponentInChildren(typeof(Shadow)) as Shadow;
		hurtComp = transform.parent.GetComponentInChildren(typeof(Hurt)) as Hurt;
		
		if(alterGreenColor) {
			characterRenderer = transform.parent.GetComponentInChildren(typeof(Renderer)) as Renderer;
			defaultColor = characterRenderer.material.GetColor(colorPropertyName);  
		}
		
		// Falls back to the first transform under the parent whose name contains "Head" as the
		// emission point for poison bubbles.
		if(greenBubbleBoneEmit == null) {
			Transform[] trans;
			trans = transform.parent.GetComponentsInChildren<Transform>();
			for(int i = 0; i < trans.Length; i++)
				if(trans[i].name.Contains("Head")) {
					greenBubbleBoneEmit = trans[i];
					break;
				}
		}			
			
		if(Camera.main.transform.parent != null)
			cameraShakiness = Camera.main.transform.parent.GetComponent(typeof(Shakiness)) as Shakiness;
			
		pickableRB = transform.parent.GetComponentInChildren(typeof(PickableRigidbody)) as PickableRigidbody;
		// Runs after this character's components are gathered and asks every MeleeAttack in the
		// scene to call GetAllEnemies.
		MeleeAttack[] allMelees = FindObjectsOfType<MeleeAttack>();
		for (int i = 0; i < allMelees.Length; i++) 
			allMelees[i].GetAllEnemies();

		colorControl = transform.parent.GetComponentInChildren(typeof(ColorControl)) as ColorControl;
		// When no ColorControl exists and addColorControl is set, one is added to the first
		// renderer under the parent. Without a ColorControl, damage flashes are skipped.
		if(colorControl == null && addColorControl) {
			Renderer rend = transform.parent.GetComponentInChildren(typeof(Renderer))as Renderer;
			if(rend != null)
				colorControl = rend.gameObject.AddComponent(typeof(ColorControl)) as ColorControl;
		}
		

	}
	
	/// <summary>
	/// Order matters. Regeneration, poison and the health clamp all change health before the damage
	/// check compares it with previousHealth. previousHealth is overwritten only after the hurt
	/// flag is computed. Death handling and the hurt reaction run last, on the final value.
	/// </summary>
	public virtual void Update () {
		HealthAudio();
		HealthAudio_DelayedPref ();
		DizzyStar ();
		
		// Refills health before the damage check, so damage dealt by other scripts since the last
		// frame is never reported. Poison applied later in this same Update still is.
		if(godMode)
			health = maxHealth;
			
		// Regeneration stops at zero health, so a dead character stays dead. Example: with
		// maxHealth 100, regenUpToPercent 0.8 and regenRate 5, health 70 climbs 5 per second and
		// stops at 80, because MoveTowards never overshoots its target.
		if(health > 0)
		//If the character is not dead, regen unless underwater regen is disabled and it is underwater
		if(health < maxHealth * regenUpToPercent)
		if(underwater == null || noUnderwaterRegen == false || underwater.isUnderwater.current == false)
				health = Mathf.MoveTowards(health, maxHealth * regenUpToPercent, Time.deltaTime * regenRate);		//Regain health near the end. Mostly for food / traps
		
		// Regeneration while picked up targets full maxHealth rather than the regenUpToPercent
		// cap, and it runs even at zero health.
		if(pickableRB != null && pickableRB.beingPicked.current) {
			health = Mathf.MoveTowards(health, maxHealth, Time.deltaTime * pickedRegenRate);  // Regen health when being thrown/picked.
		}
		
		sick.Update();
		Color oldColor = new Color();
		
		// While poisoned, the character loses sickAmount and the Hurt component is triggered each
		// time sickTimer reports current. Poison ends sickDuration seconds after sick was set
		// true.
		if(sick.current) {
			sickTimer.Update ();
			if(sickTimer.current) {
				health -= sickAmount;
				
				if(hurtComp != null)
					hurtComp.hurt.current = true;
			}
			
			if(Time.time > sick.toggledTrueTime + sickDuration) {
				sick.current = false;
			}
			if(alterGreenColor) {
		        
				// sin*0.5+0.5 maps the wave into 0..1, so with greenRange (0.2, 0.6) the value
				// swings between 0.2 and 0.6. That value becomes the alpha of the dark green
				// target color the material blends toward.
				float newGreenAmount  = greenRange.x + (Mathf.Sin(Time.time * greenWaveSpeed) *0.5f + 0.5f) * (greenRange.y - greenRange.x);
				oldColor = characterRenderer.material.GetColor(colorPropertyName);
				Color newColor = Color.Lerp(oldColor, new Color(0, 0.3f, 0, newGreenAmount), Time.deltaTime * ColorBlendSpeed);
				characterRenderer.material.SetColor(colorPropertyName, newColor);
			}
			
			if(greenBubblePrefab != null) {
			greenBubbleTimer.Update();
				if(greenBubbleTimer.current) {
					GameObject greenBubble = (GameObject) Instantiate(greenBubblePrefab);
						greenBubble.transform.position = greenBubbleBoneEmit.position;
						greenBubble.transform.position = greenBubble.transform.position + bubbleOffset;
				}
			}
		}
		
		// After poison ends, the color keeps blending back to defaultColor for 1/ColorBlendSpeed +
		// 1 seconds past sick.toggledFalseTime. With the default speed of 10, that is 1.1 seconds.
		if(alterGreenColor)
		if(Time.time < sick.toggledFalseTime + 1/ColorBlendSpeed + 1) {
			oldColor = characterRenderer.material.GetColor(colorPropertyName);
			characterRenderer.material.SetColor(colorPropertyName, 
				Color.Lerp(oldColor, defaultColor, Time.deltaTime * ColorBlendSpeed)	);
		}

		// The clamp runs after all healing, so health never exceeds maxHealth at the damage check.
		if(health > maxHealth)
			health = maxHealth;
		
		if(health < previousHealth) {
			// Squash input grows with the loss but is capped. With the defaults, a loss of 10 adds
			// 110, while a loss of 100 adds 500 instead of 1100.
			if(squashDamage != null)
				squashDamage.externalSquashInput+= Mathf.Min(maxSquashEffect, (previousHealth - health) * squashDamageMultiply); 
				
				
			if(colorControl != null)
				flash.current = true;

			// A number appears only when more than 1 point was lost, health is still above
			// healthLossText__minimumHealth, and no number was spawned in the last
			// healthLossText_DisableDuration seconds.
			if(previousHealth - health > 1 && health > healthLossText__minimumHealth)
			if(Time.time > healthLossText_LastTime + healthLossText_DisableDuration) {
				healthLossText_LastTime = Time.time;
				
				GameObject healthNewGUI = null;
				
				int side = 0;
				
				 // A manual side is used for one number and then cleared. Otherwise the side
				 // follows the sign of the parent's x scale, and the x offset is mirrored by it.
				 if(healthLossText_ManualSide) {
					healthLossText_ManualSide = false;
					side = healthLossText_Side;
				} else
					side = (int) Mathf.Sign(this.transform.parent.localScale.x);
					
				Vector3 newPosOffset = new Vector3(healthLossText_OffsetPos.x * side, healthLossText_OffsetPos.y, healthLossText_OffsetPos.z);	
				
				if(side > 0 && healthLossText_L_Preafab != null)
					healthNewGUI = (GameObject) Object.Instantiate(healthLossText_L_Preafab);
				if(side < 0 && healthLossText_R_Preafab != null)
					healthNewGUI = (GameObject) Object.Instantiate(healthLossText_R_Preafab);
				
				
				if(healthNewGUI != null) {
				healthNewGUI.transform.position = transform.position + newPosOffset;
				
				FontMeshArrange meshArrange = healthNewGUI.GetComponent(typeof(FontMeshArrange)) as FontMeshArrange;
					meshArrange.text = new string[1];
				
				// Keeps at most three characters before the decimal point and drops the fraction.
				// A loss of 12.75 shows "-12", 1234.5 shows "-123", and 5 (no dot, so dotPoint1 is
				// the length 1) shows "-5".
				string stringNum = (previousHealth - health).ToString();
				int dotPoint1 = stringNum.Length;
				for (int i = 0; i < stringNum.Length; i++) {
					if(stringNum.Substring(i, 1) == ".") {
						dotPoint1 = i;
						break;
					}
				}
				meshArrange.text[0] = "-" + stringNum.Substring(0, Mathf.Min(Mathf.Min(3,dotPoint1), stringNum.Length));
				}
				
			}
		}	

		// Example: with previousHealth 100 and minDamageHurt 15, health 80 is below 85 so hurt is
		// set, while health 90 clears it.
		if(health >= previousHealth - minDamageHurt)
			hurt = false;
		else
			hurt = true;
			
			
		previousHealth = health;
		
		//Colour control components
		flash.Update();
		// Damage raises flash, and it is lowered flashingDuration seconds after
		// flash.toggledTrueTime. ColorControl only mirrors its value.
		if(colorControl != null) {
			colorControl.flash = flash.current;
			if(flash.current)
			if(Time.time > flash.toggledTrueTime + flashingDuration)
				flash.current = false;
		}
			
		// Runs on every frame where health is at or below zero. destroyComplete and
		// deathAnimPlayed keep destruction and the death animation from repeating.
		if(health <= 0) {
			if(dizzyStar != null)
				Destroy(dizzyStar);
			
			if(deathSound != null) {
				deathSound.Play();
				// Detaching the sound keeps it out of the hierarchy that gets destroyed. It is
				// then given a TimedDestroy with destroyTriggerTime 2.
				deathSound.transform.parent = null;
				TimedDestroy timedDes = deathSound.gameObject.AddComponent(typeof(TimedDestroy)) as TimedDestroy;
				timedDes.destroyTriggerTime = 2;
			}
			
			if(deathQuake && cameraShakiness != null)
				cameraShakiness.highQuake = true;
							
			if(!deathAnimPlayed && playAnimOnDeath && animComp != null) {
				deathAnimPlayed = true;
				animComp.Play (deathAnim.name);
			}
			

			if(destroyOnDeath &&  !destroyComplete) {
					
					// Without delayDestroy the character is removed in this same frame. With it,
					// only the start time is recorded, once, and the delayed block below does the
					// removal.
					if(!delayDestroy) {
			
						if(fakeDestroy) {
							Renderer desRend = detroyObject.GetComponent<Renderer>();
							if(desRend != null)
								desRend.enabled = false;
							if(shadow != null)
								shadow.GetComponent<Renderer>().enabled = false;
						} else {
							// BroadcastMessage reaches every component in the parent's hierarchy
							// before it is destroyed. DontRequireReceiver lets the call pass when
							// none handles CharacterDestroy.
							if(transform.parent != null)
								transform.parent.BroadcastMessage("CharacterDestroy", SendMessageOptions.DontRequireReceiver);
							Object.Destroy(detroyObject);
						}
						
						if(deathPrefab != null)
							Object.Instantiate(deathPrefab, transform.TransformPoint(deathPrefabPosition), Quaternion.identity);
						
						destroyComplete = true;
					} else {
						if(destroyNow == false) {
							destroyNow = true;
							destroyTime = Time.time;
						}
					}
				} 
			}  
			
			// Delayed destruction runs delayDestroyDuration seconds after destroyTime and is
			// checked every frame regardless of health. Unlike the immediate path, the fake
			// variant here also makes the parent's Rigidbody kinematic and disables every collider
			// under it, and this path also calls DropCollectibles.Drop.
			if(destroyComplete == false && destroyNow)
			if(Time.time > destroyTime + delayDestroyDuration) {
				
				if(fakeDestroy) {
					Renderer rend = detroyObject.GetComponentInChildren(typeof(Renderer)) as Renderer;
					if(rend != null)
						rend.enabled = false;
						
					if(shadow != null)
						shadow.GetComponent<Renderer>().enabled = false;
					
					if(transform.parent != null) {
						transform.parent.GetComponent<Rigidbody>().isKinematic = true;
						
						Collider[] cols = transform.parent.GetComponentsInChildren<Collider>();
						for(int i = 0; i < cols.Length; i++)
							cols[i].enabled = false;
					}
				} else {
					if(transform.parent != null)
						transform.parent.BroadcastMessage("CharacterDestroy", SendMessageOptions.DontRequireReceiver);
					
					Object.Destroy(detroyObject);
				}
					
					if(deathPrefab != null)
						Object.Instantiate(deathPrefab, transform.TransformPoint(deathPrefabPosition), Quaternion.identity);
						
					DropCollectibles drop = transform.parent.GetComponentInChildren(typeof(DropCollectibles)) as DropCollectibles;
					if(drop != null)
						drop.Drop();							//Drop the items

				destroyComplete = true;
			}
			
			// After a fake destruction, the start color of each GlowItem under the parent is set
			// to black, repeated every frame.
			if(destroyComplete && fakeDestroy) {
			GlowItem[] glowItems = transform.parent.GetComponentsInChildren<GlowItem>();
			
				for (int i = 0; i < glowItems.Length; i++) {
					glowItems[i].startColor = Color.black;
				}
			
			}
			
			// Plays the hurt reaction only for a large single-frame loss that left the character
			// alive.
			if(hurt && health > 0) {
				if(hurtComp != null) 
					hurtComp.hurt.current = true;
							
				if(hurtAnim != null) 
					hurtAnim.animationPlay.current = true;
				
				if(hurtSounds != null && hurtSounds.Length > 0) {
					if(Time.time > disableSoundUntil) {
						disableSoundUntil = Time.time + hurtSoundDisableDuration;
						// Picks a random entry. A null entry logs a message naming the parent
						// instead of playing a sound.
						int soundIndex = (int) (Random.value * hurtSounds.Length);
						
						if(hurtSounds[soundIndex] != null) {
							if(hurtSounds[soundIndex].enabled)
								hurtSounds[soundIndex].Play();
						} else if(transform.parent != null)
							Debug.Log(transform.parent.name + "'s Health script is missing a hurt audio source");
					}
				}
			}
						
	}
	
	public virtual void OnApplicationQuit () {
		applicationQuit = true;
	}
	
	// Use when you want the object to just DISAPPEAR with a fade but NOT destroy it! This is needed for respawning to work!
	public virtual void FakeDestroy () {
		// Zero health makes the next Update take the death path. delayDestroy with 0.15 seconds
		// routes it through the delayed fake branch, which hides the character and disables its
		// physics instead of destroying it.
		health = 0;
		fakeDestroy = true;
		destroyOnDeath = true;
		
		delayDestroy = true;
		delayDestroyDuration = 0.15f;
	}
	
	public virtual void DestroyOnDeath () {
		destroyOnDeath = true;
	}

	public virtual void Main (){}
}
