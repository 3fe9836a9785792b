/*
 * Drives a cat NPC through a per-frame stage machine that is meant to guide the player. It finds
 * the nearest object tagged catTag, parents itself to it and caches the cat's components. The cat
 * then waits asking for help, leads the player toward lower x, and finally follows the player
 * before going idle. Start loads the balloon prefabs. Update finds the player and the cat lazily
 * and returns early until both exist. Every later step reads prosperoDistance and the cached
 * components, so a cat that lacks any of them fails at its first use.
 */
using System;
using UnityEngine;

[Serializable]
public class CatNPCLevel1 : MonoBehaviour
{
	public CatLVL1NPC_Stages currentStage;
	public CatLVL1NPC_Stages previousStage;
	public Transform character;
	public Animation characterAnimation;
	public string catTag = "Cat";
	public SideMovement sideMovement;
	public MovementAI movementAI;
	public UVFrameGroups frameGroups;
	public PickableRigidbody pickableRB;
	public CharacterParty party;
	public FaceAnim faceAnim;
	public WaitForProspero wProspero;
	public Transform prospero;
	public string playerTag = "Player";
	public float prosperoDistance;
	public AnimationClip idleAnim;
	public AnimationClip askHelpAnimation;
	public float blendSpeed;
	public int askHelpAnimationLayer;
	public bool mouthOpen;
	public float mouthOpenTime;
	public float mouthCloseTime;
	public float startLeadingDistance;
	public float leadDistance;
	public float comeBackDistance;
	public float standingStillStartTime;
	public float askHelpWaitTime;
	public bool waitingForProspero;
	public float leadUntilXPosition;
	public float followProsperoDistance;
	[Space(20)]
	public GameObject baloonCreatePrefab;
	public GameObject baloonCreate;
	public PrefabGenerator pGen;
	public GameObject baloon_FollowMe;
	public Bounds endOfLevelBounds;
	public bool debug;
	public virtual void GetPlayer()
	{
		GameObject player = GameObject.FindGameObjectWithTag(playerTag);
		if(player != null)
		prospero = player.transform;
	}

	public virtual void GetCat()
	{
		GameObject[] cats = GameObject.FindGameObjectsWithTag(catTag);
		var closest = FindUtility.GetClosest(transform.position,cats);
		// If no tagged cat is found, character stays null and Update keeps retrying each frame.
		if(closest != null)
		character = closest.transform;
		if(character != null)
		{
			// Snapping to the cat and parenting to it makes transform.position track the cat,
			// which the distance and x checks in Update rely on.
			transform.position = character.position;
			transform.parent = character;
			characterAnimation = character.GetComponent<Animation>();
			sideMovement = (SideMovement)character.GetComponentInChildren(typeof(SideMovement));
			movementAI = (MovementAI)character.GetComponentInChildren(typeof(MovementAI));
			frameGroups = (UVFrameGroups)character.GetComponentInChildren(typeof(UVFrameGroups));
			pickableRB = (PickableRigidbody)character.GetComponentInChildren(typeof(PickableRigidbody));
			party = (CharacterParty)character.GetComponentInChildren(typeof(CharacterParty));
			wProspero = (WaitForProspero)character.GetComponentInChildren(typeof(WaitForProspero));
			// WaitForProspero stays off while this script leads and is only re-enabled when
			// leading ends or the level-end party starts.
			wProspero.enabled = false;
			faceAnim = (FaceAnim)character.GetComponentInChildren(typeof(FaceAnim));
			movementAI.useDisableAnim = false;
		}
	}

	public virtual void Start()
	{
		baloonCreatePrefab = (GameObject)Resources.Load("Prefabs/GUI/Baloons/For Cat/Baloon Help Create_Cat",typeof(GameObject));
		if(baloonCreatePrefab != null)
		{
			baloonCreate = (GameObject)Instantiate(baloonCreatePrefab);
			// pGen is set only when the prefab loads, yet the stage logic uses it without a check.
			pGen = (PrefabGenerator)baloonCreate.GetComponent(typeof(PrefabGenerator));
		}
		baloon_FollowMe = (GameObject)Resources.Load("Prefabs/GUI/Baloons/For Cat/Follow Me Baloon_Cat",typeof(GameObject));
		GetPlayer();
	}

	public virtual void Update()
	{
		if(prospero == null)
		GetPlayer();
		if(prospero == null)
		return;
		if(character == null)
		GetCat();
		if(character == null)
		return;
		bool stageJustChanged = default(bool);
		if(previousStage != currentStage)
		{
			stageJustChanged = true;
			previousStage = currentStage;
		}
		// Since this object rides on the cat, this checks whether the cat is inside
		// endOfLevelBounds when partying toggles on; if so, this script stops acting.
		if(party.partying.toggledTrue && endOfLevelBounds.Contains(transform.position))
		{
			currentStage = CatLVL1NPC_Stages.NoAction;
			wProspero.enabled = true;
		}
		if(prospero != null)
		prosperoDistance = Vector3.Distance(transform.position,prospero.position);
		switch(currentStage)
		{
			case CatLVL1NPC_Stages.WaitingProspero:
			if(baloonCreate != null)
			baloonCreate.transform.position = transform.position;
			sideMovement.currentSide = -1;
			characterAnimation[askHelpAnimation.name].enabled = true;
			characterAnimation[askHelpAnimation.name].weight = 1f;
			characterAnimation[askHelpAnimation.name].layer = askHelpAnimationLayer;
			characterAnimation[idleAnim.name].weight = (float)0;
			MouthUVAnimation();
			movementAI.targetPosition = transform.position;
			// Leading starts when the player comes within startLeadingDistance or has a smaller x
			// than the cat.
			if(prosperoDistance < startLeadingDistance || (prospero != null && !(prospero.position.x >= transform.position.x)))
			{
				currentStage = CatLVL1NPC_Stages.LeadingProspero;
				frameGroups.SetFrame("Mouth","Normal");
				movementAI.enableMovement = true;
				movementAI.useDisableAnim = true;
				if(baloon_FollowMe != null)
				pGen.prefab = baloon_FollowMe;
			}
			if(wProspero != null)
			wProspero.enabled = false;
			break;
			case CatLVL1NPC_Stages.LeadingProspero:
			if(baloonCreate != null)
			baloonCreate.transform.position = transform.position;
			if(prospero != null)
			{
				// Keeps the target at least leadDistance below the player's x. For example, with
				// the player at x=10 and leadDistance=3, any target above 7 is clamped to 7.
				if(!(movementAI.targetPosition.x <= prospero.position.x - leadDistance))
				movementAI.targetPosition.x = prospero.position.x - leadDistance;
				// If the player falls behind, the cat comes back. With the cat at x=4 and
				// comeBackDistance=5, a player at x=10 exceeds 9, so the target becomes 10.
				if(!(prospero.position.x <= transform.position.x + comeBackDistance))
				movementAI.targetPosition.x = prospero.position.x;
			}
			if(movementAI.onTarget.toggledTrue)
			{
				standingStillStartTime = Time.time;
				waitingForProspero = true;
				wProspero.enabled = false;
			}
			// The help pose plays only after the cat has stood on target for askHelpWaitTime and
			// is not being picked up. Otherwise its weight fades toward 0. With blendSpeed 5 at 60
			// fps, each frame closes about 8% of the gap.
			if(Time.time <= standingStillStartTime + askHelpWaitTime || !waitingForProspero || pickableRB.beingPicked.current)
			{
				characterAnimation[askHelpAnimation.name].weight = Mathf.Lerp(characterAnimation[askHelpAnimation.name].weight,0,Time.deltaTime * blendSpeed);
				pGen.enabled = false;
			} else
			{
				characterAnimation[askHelpAnimation.name].enabled = true;
				characterAnimation[askHelpAnimation.name].weight = Mathf.Lerp(characterAnimation[askHelpAnimation.name].weight,1f,Time.deltaTime * blendSpeed);
				sideMovement.currentSide = -1;
				movementAI.enableMovement = false;
				movementAI.useDisableAnim = false;
				MouthUVAnimation();
				pGen.enabled = true;
			}
			// When the cat leaves its target, movement resumes and the ask-help timer is disarmed.
			if(movementAI.onTarget.toggledFalse)
			{
				frameGroups.SetFrame("Mouth","Normal");
				movementAI.enableMovement = true;
				movementAI.useDisableAnim = true;
				waitingForProspero = false;
			}
			// Once the cat passes below leadUntilXPosition, the help balloon is destroyed and the
			// cat switches to following the player.
			if(!(transform.position.x >= leadUntilXPosition))
			{
				currentStage = CatLVL1NPC_Stages.CatBehaviour;
				if(baloonCreate != null)
				Destroy(baloonCreate);
				frameGroups.SetFrame("Mouth","Normal");
				wProspero.enabled = true;
			}
			break;
			case CatLVL1NPC_Stages.CatBehaviour:
			if(prospero != null)
			movementAI.targetPosition.x = prospero.position.x;
			movementAI.moveTowardsTargetDistance = followProsperoDistance;
			// The stop distance is half the move distance, giving a gap between the two. A
			// followProsperoDistance of 4 gives 2.
			movementAI.stopMovingDistance = followProsperoDistance * 0.5f;
			characterAnimation[askHelpAnimation.name].weight = Mathf.Lerp(characterAnimation[askHelpAnimation.name].weight,0,Time.deltaTime * blendSpeed);
			// Lerp only nears 0, so a weight under 0.1 is snapped to 0 and the cat goes idle.
			if(!(characterAnimation[askHelpAnimation.name].weight >= 0.1f))
			{
				characterAnimation[askHelpAnimation.name].weight = (float)0;
				currentStage = CatLVL1NPC_Stages.NoAction;
			}
			break;
			case CatLVL1NPC_Stages.NoAction:
			break;
		}
		if(pickableRB.beingPicked.toggledTrue)
		frameGroups.SetFrame("Mouth","Normal");
	}

	public virtual void MouthUVAnimation()
	{
		if(faceAnim != null)
		faceAnim.MouthUVAnimation();
	}

	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}
}
