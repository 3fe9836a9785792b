/*
 * Runs a pickable potion whose type sets its liquid colour, its UV frame, its inventory item type
 * and what happens when it is absorbed. Init caches the child components, and both Start and
 * SetType call it first if it has not run yet. Each LateUpdate spawns an info label when a pick
 * starts, steps the liquid UV animation, swings the liquid bone from rigidbody motion, and decides
 * when to absorb. AbsorbPotion applies the type's effect and makes the picker drop the potion. It
 * then unparents the face and sounds so they outlive the potion, and destroys the potion.
 */
using UnityEngine;

[System.Serializable]
public class Potion : MonoBehaviour {

	/// <summary>
	/// Guards Init so its component lookups run once, even though Start and SetType may each call
	/// it and SetType can run before Start.
	/// </summary>
	public bool init;
	
	public PotionType potionType;
	public Color fireballPotionLiquid;
	public Color wingsPotionLiquid;
	public Color healthPotionLiquid;
	public GameObject wizardHatPrefab;
	public GameObject mothWingsPrefab;

	[Space(30)] public bool animateLiquid = true;
	public UVFrameGroups frames;
	public int frameCount = 4;
	/// <summary>
	/// Cycles 0 to 3 and is passed as the frame of UV group 0.
	/// </summary>
	public int currentFrame = 0;
	/// <summary>
	/// Used as a modulus of Time.frameCount, so it must be nonzero. With 3, the liquid advances one
	/// frame every third rendered frame.
	/// </summary>
	public int holdFrame = 3;
	
	[Space(30)] public CustomBone liquidCustomBone;
	public bool boneSet;
	/// <summary>
	/// Its target is the bone's world euler angles captured in Init, so the liquid springs back to
	/// its rest tilt after rigidbody motion pushes its z velocity.
	/// </summary>
	public Vector3Spring boneGlobalRot;
	public Rigidbody rb;
	public float liquidShake = 1;
	
	[Space(30)] public PickableRigidbody pickableRB;
	/// <summary>
	/// One-shot request: the next LateUpdate absorbs the potion and clears this flag.
	/// </summary>
	public bool absorbNow;
	public bool autoAbsorb;
	public float absrobDelay = 0.7f;
	/// <summary>
	/// True only while held, and it is updated after the absorb check, so auto-absorb cannot fire
	/// on the first held frame.
	/// </summary>
	public bool canDrop;
	public GameObject destroyPrefab;
	public float destroyPrefabSize = 2.8f;
	public GameObject face;
	public AudioSource puffSound;
	public AudioSource magicSound;

	[Space(30)] public Vector3 hatTopSpeed;

	[Space(30)] public ControllerInput pickerController;

	[Space(30)] public InventoryItem invItem;

	[Space(30)] public GameObject absorbEffectPrefab;
	public string effectApplyBoneName;

	[Space(30)] public GameObject potionInfoPrefab;
	/// <summary>
	/// Holds the spawned label; while it is non-null no further label is spawned.
	/// </summary>
	public GameObject potionInfo;


	public string firePotionName = "fire potion";
	public string wingsPotionName = "wings potion";
	public string healthPotionName = "health potion";

	public virtual void PotionInfoUpdate ()
	{
		// Fires only on the frame a pick begins, and only if no label exists yet. The label's own
		// Potion gets this type so its visuals match. Types other than the three listed leave the
		// text as the prefab has it.
		if(pickableRB != null && pickableRB.beingPicked.toggledTrue && potionInfo == null)
		{
			potionInfo = (GameObject)Instantiate(potionInfoPrefab);
			Potion potionInfoSpawnedPotion = potionInfo.GetComponentInChildren<Potion>();
			potionInfoSpawnedPotion.potionType  = potionType;
			FontMeshArrange fontMeshText = potionInfo.GetComponentInChildren<FontMeshArrange>();
			switch(potionType) 
			{
				case PotionType.Fireball:
					fontMeshText.text = new string[1]{firePotionName};
					break;
				case PotionType.Wings:
					fontMeshText.text = new string[1]{wingsPotionName};
					break;
				case PotionType.HealthPotion:
					fontMeshText.text = new string[1]{healthPotionName};
					break;
			}
		}
	}


	
	public virtual void Start () 
	{
		if(!init)
			Init();
		
		invItem = GetComponent<InventoryItem>();
		
		SetType(potionType);

	}
	
	public virtual void Init () 
	{
		// The flag is set before the lookups, so a re-entrant SetType call does not run Init
		// again.
		init = true;
		
		pickableRB = GetComponentInChildren<PickableRigidbody>();
		
		frames = GetComponentInChildren<UVFrameGroups>();

		liquidCustomBone = GetComponentInChildren<CustomBone>();
		if(liquidCustomBone != null)
		{
			// The rest pose is recorded before any shaking. The bone is bound to the vertices of
			// scroll group 0, the same vertices SetType recolours, so frames must be found
			// whenever a bone is.
			boneGlobalRot.target = liquidCustomBone.transform.eulerAngles;
			liquidCustomBone.SetVertexArray(frames.offsetUV.scrollGroups[0].vertices);
		}
		rb = GetComponent<Rigidbody>();
	}
	
	/// <summary>
	/// The argument is unboxed to PotionType. Each branch selects that type's frame in the "Potion
	/// Type" group, copies the mesh colours, paints every vertex of scroll group 0, writes the mesh
	/// back and sets the inventory item type. invItem is still null if this runs before Start;
	/// Start then calls SetType again once invItem is cached.
	/// </summary>
	public virtual void SetType(object newPotionType) 
	{
		if(!init)
			Init();

		potionType = (PotionType) newPotionType;

		if(potionType == PotionType.Fireball)
		{
			frames.SetFrame("Potion Type", "Fireball");
			Mesh tempMesh = frames.offsetUV.GetMesh();
			Color[] colors = tempMesh.colors;

			for(int i=0; i < frames.offsetUV.scrollGroups[0].vertices.Length; i++)
			{
				colors[frames.offsetUV.scrollGroups[0].vertices[i]] = fireballPotionLiquid;
			}
			tempMesh.colors = colors;
			frames.offsetUV.SetMesh(tempMesh);

			if(invItem != null)
				invItem.itemType = Inv_ItemType.Fireball_Potion;
		}
		if(potionType == PotionType.Wings)
		{
			frames.SetFrame("Potion Type", "Wings");
			Mesh tempMesh = frames.offsetUV.GetMesh();
			Color[] colors = tempMesh.colors;
			
			for(int i=0; i < frames.offsetUV.scrollGroups[0].vertices.Length; i++)
			{
				colors[frames.offsetUV.scrollGroups[0].vertices[i]] = wingsPotionLiquid;
			}
			tempMesh.colors = colors;
			frames.offsetUV.SetMesh(tempMesh);

			if(invItem != null)
				invItem.itemType = Inv_ItemType.MothWings_Potion;
		}

		if (potionType == PotionType.HealthPotion)
		{
			frames.SetFrame("Potion Type", "Simple");
			Mesh tempMesh = frames.offsetUV.GetMesh();
			Color[] colors = tempMesh.colors;
			
			for(int i=0; i < frames.offsetUV.scrollGroups[0].vertices.Length; i++)
			{
				colors[frames.offsetUV.scrollGroups[0].vertices[i]] = healthPotionLiquid;
			}
			tempMesh.colors = colors;
			frames.offsetUV.SetMesh(tempMesh);

			if(invItem != null)
				invItem.itemType = Inv_ItemType.Health_Potion;
		}
	}
	
	
	public virtual void LateUpdate () 
	{
		PotionInfoUpdate();


		//Animation of potion liquid
		if(animateLiquid && Time.frameCount%holdFrame == 0)
		{ 
			// Wraps at 4, so the sequence is 0, 1, 2, 3, 0.
			currentFrame ++;

			if(currentFrame >= 4)
				currentFrame = 0;

			frames.SetFrame(0, currentFrame);
		}

		//Waving of liquid
		if(liquidCustomBone != null && rb != null)
		{
			// The spring steps before the new impulses are added, so this frame's motion shows on
			// the next frame. Moving right tilts the liquid one way, while moving up and spinning
			// tilt it the other way.
			boneGlobalRot.Spring();
			liquidCustomBone.transform.eulerAngles = boneGlobalRot.current;
			boneGlobalRot.velocity.z += rb.angularVelocity.z * liquidShake * Time.deltaTime;
			boneGlobalRot.velocity.z -= rb.velocity.x * liquidShake * Time.deltaTime;
			boneGlobalRot.velocity.z += rb.velocity.y * liquidShake * Time.deltaTime;

		}

		if(pickableRB != null)
		{
			// Example: a pick starting at t=10 with absrobDelay 0.7 absorbs on the first frame
			// after t=10.7, provided autoAbsorb is on and canDrop was set by the previous held
			// frame.
			if((autoAbsorb && canDrop && pickableRB.beingPicked.current && Time.time > pickableRB.beingPicked.toggledTrueTime + absrobDelay) || absorbNow)
			{
				absorbNow = false;
				AbsorbPotion();
			}

			if(pickableRB.beingPicked.current)
			{
				canDrop = true;
				//Auto drop when pulled down
				if(pickerController != null && pickerController.inputAxis.current.y < -0.5f)
					AbsorbPotion();
			}
			if(!pickableRB.beingPicked.current)
				canDrop = false;

			// The controller is cached from the picking character on the first held frame and is
			// kept after release.
			if(pickableRB.beingPicked.current && pickerController == null && pickableRB.pickingObject != null)
				pickerController = pickableRB.pickingObject.character.GetComponentInChildren<ControllerInput>();
		}
	}

	/// <summary>
	/// Reads pickableRB.pickingObject for the Fireball and Wings spawns and for the final Drop, so
	/// it expects the potion to be held.
	/// </summary>
	public virtual void AbsorbPotion()
	{
		if(potionType == PotionType.Fireball)
		{
			//SpawnWizardHat
			GameObject spawnedWizardHat = (GameObject) Instantiate(wizardHatPrefab);
			spawnedWizardHat.transform.position = pickableRB.pickingObject.transform.position;
			SecondaryAnimation[] secondaryAnims = spawnedWizardHat.GetComponentsInChildren<SecondaryAnimation>();
			// The hat's first SecondaryAnimation gets a fifth of hatTopSpeed and the second gets
			// all of it, so the prefab needs at least two.
			secondaryAnims[0].AddShakeVelocity(hatTopSpeed * 0.2f);
			secondaryAnims[1].AddShakeVelocity(hatTopSpeed);

		}

		if (potionType == PotionType.Wings)
		{
			//SpawnMothWings
			GameObject spawnedMothWings = (GameObject) Instantiate(mothWingsPrefab);
			spawnedMothWings.transform.position = pickableRB.pickingObject.transform.position;
			SecondaryAnimation[] secondaryAnims = spawnedMothWings.GetComponentsInChildren<SecondaryAnimation>();

			// All four wing parts get the same push, -0.3 times hatTopSpeed, so the prefab needs
			// at least four SecondaryAnimation components.
			secondaryAnims[0].AddShakeVelocity(hatTopSpeed * -0.3f);
			secondaryAnims[1].AddShakeVelocity(hatTopSpeed * -0.3f);
			secondaryAnims[2].AddShakeVelocity(hatTopSpeed * -0.3f);
			secondaryAnims[3].AddShakeVelocity(hatTopSpeed * -0.3f);

		}

		if (potionType == PotionType.HealthPotion && pickableRB.pickingObject != null)
		{
			//Refill health
			Health finalPlayerHealth = (Health)pickableRB.pickingObject.character.GetComponentInChildren<Health>();
			// Refills to maxHealth rather than adding a fixed amount.
			if(finalPlayerHealth != null)
				finalPlayerHealth.health = finalPlayerHealth.maxHealth;

			if(absorbEffectPrefab != null)
			{
				GameObject spawnedObj01 = (GameObject) Instantiate(absorbEffectPrefab);
				spawnedObj01.transform.position = pickableRB.pickingObject.character.position;


				// Moves the effect to the first transform in the character's hierarchy whose name
				// contains effectApplyBoneName, ignoring case. If none matches, the effect stays
				// at the character's position.
				Transform[] bonesEffectTargets = pickableRB.pickingObject.character.GetComponentsInChildren<Transform>(); 
				for(int i=0; i < bonesEffectTargets.Length; i++)
				{
					if(bonesEffectTargets[i].name.ToLower().Contains(effectApplyBoneName.ToLower()))
					{
						spawnedObj01.transform.position = bonesEffectTargets[i].position;
						break;
					}
				}
			}
		}

		// The picker releases the potion before the object is destroyed.
		pickableRB.pickingObject.Drop();
		
		//Destroy
		GameObject spawnedFace = (GameObject) Instantiate(destroyPrefab);
		spawnedFace.transform.position = transform.position;
		// Scales uniformly, for example 2.8 gives (2.8, 2.8, 2.8).
		spawnedFace.transform.localScale = Vector3.one * destroyPrefabSize;
		
		face.SetActive(true);
		face.GetComponent<TimedDestroy>().startTime = Time.time;
		// Unparenting keeps the face alive past Destroy(gameObject); its TimedDestroy clock starts
		// now.
		face.transform.parent = null;
		
		puffSound.transform.parent = null;
		puffSound.Play();
		// The puff sound object removes itself 1.5 seconds from now. The magic sound is parented
		// to it, so it goes at the same time.
		TimedDestroy timedDestroy = puffSound.gameObject.AddComponent<TimedDestroy>();
		timedDestroy.startTime = Time.time;
		timedDestroy.destroyTriggerTime = 1.5f;
		magicSound.Play();
		magicSound.transform.parent = puffSound.transform;
		
		// Destroy takes effect at the end of the frame, so code after this call in the same
		// LateUpdate still runs.
		Destroy(gameObject);
		
	}
}
