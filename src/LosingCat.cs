/*
 * Keeps an on-screen sign pointing at a target that may be off camera, and removes the target if
 * it stays away too long. Each LateUpdate projects the target into viewport space, clamps that
 * point inside the margins, and places the sign there at a fixed distance from the camera. It also
 * turns the direction bones toward the target and runs a countdown while enableDestroy is set and
 * the target is off screen. Edges of the criticalTime and catIsGone toggles retarget the scale
 * lerps of the exclamation and cross bones. Renderer alpha follows off-screen and rescued state.
 * Once the countdown ends, the delay passes and the sign has faded, the sign, the target and any
 * picking character are destroyed.
 */
using UnityEngine;

[System.Serializable]
public class LosingCat : MonoBehaviour 
{
	public UVFrameGroups frameGroups;
	
	public float timeLeft;
	public float maxTime = 3;
	
	[Space(30)]
	public int currentDigit1;
	public int currentDigit2;
	public int currentDigit3;

	[Space(30)]
	public Transform target;
	public Health targetHealth;
	public Vector3 currentTargetScreenPos;
	public Vector3 currentScreenPos;
	public float startingZCameraDistance;
	public Vector2 posMargin = new Vector2(0.1f, 0.15f);
	public Vector3 screenOffset;
	
	[Header("-----------------Direction------------------")]
	public Transform directionBone;
	public Transform directionBoneDanger;
	public float currentAngle;
	public Quaternion defaultDBoneRot;
	public Quaternion defaultDBoneDangerRot;
	public Vector3Lerp directionBoneScaleControl;
	public Vector3Lerp directionBoneDangerScaleControl;

	[Space(30)]
	public ToggleBoolean targetIsOutOfScreen;
	
	public ToggleBoolean criticalTime;
	public float criticalTimeMark = 1.5f;

	[Header("-----------------Exclamation------------------")]
	public Transform exclamationBone;
	public Vector3Lerp exclamationBoneScaleControl;
	public Vector3 exclamationBoneShowScale = Vector3.one;
	public Vector3 exclamationBoneHideScale = Vector3.zero;
	public ToggleBoolean exclamationHideScale;
	
	[Header("----------------Cross------------------")]
	public Transform crossBone;
	public Vector3Lerp crossBoneScaleControl;
	public ToggleBoolean catIsGone;
	public Vector3 crossBoneShowScale = Vector3.one;
	public Vector3 crossBoneHideScale = Vector3.zero;
	public ToggleBoolean crossHideScale;

	[Space(30)]
	public FloatLerp currentAlpha;
	
	public SkinnedMeshRenderer meshRendererDirection;
	public SkinnedMeshRenderer meshRendererItems;
	public Renderer meshRendererFace;
	public FloatLerp itemsAlpha;
	public string colorPropertyName = "_Color";
	
	[Space(30)]
	public ToggleBoolean enableDestroy;
	
	public float destroyDelay = 1;
	
	public bool beginDestroy = true;

	[Space(30)]
	public PickableRigidbody pickableRb;

	[Space(30)]
	public Cats gCats;
	public int catsIconID;

	/// <summary>
	/// Start captures the camera distance used as the viewport z and the bones' rest rotations.
	/// LateUpdate depends on both.
	/// </summary>
	public virtual void Start () 
	{
		gCats = this.transform.parent.GetComponentInChildren<Cats>();
		
		//Get the distance of the sign on the camera and add Z at all times
		startingZCameraDistance = Vector3.Distance(this.transform.position, Camera.main.transform.position);
		
		if(target != null)
		{
			// Registers this sign on the target's PickableRigidbody so the link works both ways.
			pickableRb = target.GetComponentInChildren(typeof(PickableRigidbody)) as PickableRigidbody;
			
			if(pickableRb != null) pickableRb.losingCat = this;
		}
		
		defaultDBoneRot = directionBone.localRotation;
		defaultDBoneDangerRot = directionBoneDanger.localRotation;
	}
	
	public virtual void LateUpdate ()
	{
		if(target != null)
		{
			//Find health compoent in the cat if it hasnt found
			if(targetHealth == null) targetHealth = target.GetComponentInChildren<Health>();
		
			//Set Current Digites
			currentDigit1 = (Mathf.FloorToInt(timeLeft));
			// Splits timeLeft into whole seconds, tenths and hundredths. For example, 1.25 gives
			// 1, then floor(12.5 % 10) = 2, then floor(125 % 10) = 5.
			currentDigit2 = (Mathf.FloorToInt(timeLeft*10 % 10));
			currentDigit3 = (Mathf.FloorToInt(timeLeft*100 % 10));
			
			//Set the digit frames
			if(frameGroups != null)
			{
				frameGroups.SetFrame(0, currentDigit1);
				frameGroups.SetFrame(1, currentDigit2);
				frameGroups.SetFrame(2, currentDigit3);
			}
			
			// The unclamped viewport point is kept separately because the off-screen test below
			// needs it.
			currentTargetScreenPos = Camera.main.WorldToViewportPoint(target.position);
			
			//Set Current Screen Position of our sign
			currentScreenPos = currentTargetScreenPos;
			currentScreenPos += screenOffset;
			
			//Clamp it to be inside the screen
			currentScreenPos.x = Mathf.Clamp(currentScreenPos.x, posMargin.x, 1-posMargin.x);
			currentScreenPos.y = Mathf.Clamp(currentScreenPos.y, posMargin.y, 1-posMargin.y);
			
			//Set object in the clamped screen position
			this.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(currentScreenPos.x, currentScreenPos.y, startingZCameraDistance));

			// Rad2Deg turns radians into degrees. The angle is measured from the screen centre,
			// so a sign on the right edge gives 0 and one on the top edge gives 90.
			currentAngle = Mathf.Rad2Deg*Mathf.Atan2((currentScreenPos.y)-0.5f, (currentScreenPos.x)-0.5f);
			
			// Restores the rest rotation before rotating, so the turn does not build up from frame
			// to frame.
			directionBone.localRotation = defaultDBoneRot;
			directionBone.RotateAround(directionBone.position, Vector3.forward, -currentAngle);
			
			directionBoneDanger.localRotation = defaultDBoneDangerRot;
			directionBoneDanger.RotateAround(directionBoneDanger.position, Vector3.forward, -currentAngle);
			
			if(enableDestroy.current)
			{
				directionBoneScaleControl.target = Vector3.zero;
				
				directionBoneDangerScaleControl.target = Vector3.one;
				
				itemsAlpha.target = 1 * currentAlpha.current;
			}
			else
			{
				directionBoneScaleControl.target = Vector3.one;
				
				directionBoneDangerScaleControl.target = Vector3.zero;
				
				itemsAlpha.target = 0;
			}
			
			directionBoneScaleControl.Lerp();
			
			directionBoneDangerScaleControl.Lerp();
			
			directionBone.localScale = directionBoneScaleControl.current;
			
			directionBoneDanger.localScale = directionBoneDangerScaleControl.current;
			
			// This tests the raw target point, not the clamped sign position, which always lies
			// inside the margins.
			if(currentTargetScreenPos.x < 0 || currentTargetScreenPos.x > 1 || currentTargetScreenPos.y < 0 || currentTargetScreenPos.y > 1)
				targetIsOutOfScreen.current = true;
			else
				targetIsOutOfScreen.current = false;
			
			targetIsOutOfScreen.Update();
			
			// MoveTowards stops exactly at 0 and never overshoots, which makes the timeLeft == 0
			// checks below reliable. For example, 0.01 minus a 0.016 step gives 0.
			if(enableDestroy.current && targetIsOutOfScreen.current)
				timeLeft = Mathf.MoveTowards(timeLeft, 0, Time.deltaTime);
			else
				timeLeft = maxTime;
			
			if(timeLeft < criticalTimeMark)
				criticalTime.current = true;
			else
				criticalTime.current = false;
			
			criticalTime.Update();
			
			// The scale targets change only on toggle edges, so each lerp keeps heading to the
			// last target it was given.
			if(criticalTime.toggledTrue)
				exclamationBoneScaleControl.target = exclamationBoneShowScale;
			
			if(criticalTime.toggledFalse || catIsGone.toggledTrue)
				exclamationBoneScaleControl.target = exclamationBoneHideScale;
			
			exclamationBoneScaleControl.Lerp ();
			
			exclamationBone.localScale = exclamationBoneScaleControl.current;
			
			if(exclamationBone.localScale.magnitude < 0.1f)
				exclamationHideScale.current = true;
			else
				exclamationHideScale.current = false;;
			
			exclamationHideScale.Update();
			
			// This relies on the exact 0 that MoveTowards reaches.
			if(timeLeft == 0)
				catIsGone.current = true;
			else 
				catIsGone.current = false;
			
			catIsGone.Update();
			
			if(catIsGone.toggledTrue)
				crossBoneScaleControl.target = crossBoneShowScale;
			
			if(catIsGone.toggledFalse)
				crossBoneScaleControl.target = crossBoneHideScale;
			
			crossBoneScaleControl.Lerp ();
			
			crossBone.localScale = crossBoneScaleControl.current;
			
			if(crossBone.localScale.magnitude < 0.1f)
				crossHideScale.current = true;
			else
				crossHideScale.current = false;;
			
			crossHideScale.Update();
		}

		//SET THE ALPHA
		if(targetIsOutOfScreen.current && gCats.catIcons[catsIconID].rescued.current) currentAlpha.target = 1;
		if(!targetIsOutOfScreen.current || beginDestroy || target == null 
		   || !gCats.catIcons[catsIconID].rescued.current 
		   || (targetHealth != null && targetHealth.health <= 0)) 
			currentAlpha.target = 0;

		//LERP THE ALPHA
		currentAlpha.Lerp();
		itemsAlpha.Lerp();

		//SET THE ALPHA
		meshRendererDirection.material.color = new Color(1,1,1,currentAlpha.current);
		meshRendererItems.material.color = new Color(1,1,1,itemsAlpha.current);
		meshRendererFace.material.color = new Color(1,1,1,currentAlpha.current);

		//SET MESH ENABLED
		meshRendererDirection.enabled = currentAlpha.current > 0.1f;
		meshRendererItems.enabled = itemsAlpha.current > 0.1f;
		meshRendererFace.enabled = currentAlpha.current > 0.1f;
		
		enableDestroy.Update();
		
		// For example, if the cat went at t = 10 and destroyDelay is 1, destruction starts after t
		// = 11.
		if(enableDestroy.current && !beginDestroy && target != null //Check if target still exists
		   && timeLeft == 0 //The countdown has run out
		   && targetIsOutOfScreen.current					//The cat must be out of the screen
		   && Time.time > catIsGone.toggledTrueTime + destroyDelay) //Countdown since the cat has gone
		   {
				beginDestroy = true;
		   }

		// Any remaining time cancels a pending destruction. This also clears the initial true
		// value once a target exists.
		if((target != null) && timeLeft > 0) beginDestroy = false;

		// beginDestroy forces the alpha target to 0, so the sign fades below 0.1 before anything
		// is removed.
		if(beginDestroy && currentAlpha.current < 0.1f && timeLeft == 0 && target != null)
		{
			// Destroy is deferred until the end of the frame, so target.name and the later lines
			// still run after the sign is marked for removal.
			Debug.Log("Cat destroyed @ " + Time.time + "name: " + target.name);
		
			//Destroy the sign
			Destroy(this.gameObject);
		
			if(pickableRb != null && pickableRb.pickingObject != null && pickableRb.pickingObject.character != null)
				Destroy (pickableRb.pickingObject.character.gameObject);

			Destroy (target.gameObject);
		}
	}
	
}
