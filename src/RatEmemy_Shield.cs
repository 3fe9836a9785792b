/*
 * Drives a rat enemy that guards a hold point on one side, steering its movement AI toward that
 * point and pressing virtual controller buttons to jump or attack the player. Start finds sibling
 * components under the parent and records where the hold point began. Update refreshes the
 * player's side and distance, ticks three timers, then acts only in the HoldPosition stage. The
 * hold point is moved through its IsWorldPosition component: it trails the player who crosses to
 * the shield side, is clamped to an x range, or returns to its start when the goBack timer is
 * current.
 */
using UnityEngine;

[System.Serializable]
public class RatEmemy_Shield : MonoBehaviour
{
	//Player
	public bool getPlayerByTag = true;
	public string playerTag = "Player";
	public Transform player;
	public Health playerHealth;
	public JumpSwim playerJumpSwim;
	public p playerIsGrounded; //Check if player can be attacked by rats
	//Stages
	public RatShield_Stages currentStage;
	public RatShield_Stages previousStage;
	public bool changedStage;
	//Components
	public bool autoFindComponents = true;
	public ControllerInput controller;
	public MovementAI movementAI;
	public SideMovement sideMovement;
	public JumpSwim jumpSwim;
	public Rigidbody ratRigidbody;
	public PickUpRigidbody pickUpRB;
	public MeleeAttackSimple meleeAttack;
	public Hurt characterHurt;
	public float stopVelocity = 0.1f;
	public float maxVerticalDistance = 3f;
	//Shielding
	//Hold Position
	public Vector3 holdPositionDefaultLocation;
	public Transform holdPositionLocation;
	public IsWorldPosition holdPositionLocationWPos;
	public float holdPosLocationDistance;
	public float maintainDirectionDistanceToHoldPos = 1.5f;
	public int shieldDirection = -1; //1 = Left Side, -1 = Right Side
	public float adjustHoldPosDistance = 1.5f;
	/// <summary>
	/// These bounds are in reverse order (-80 below -65); the clamp uses Mathf.Min and Mathf.Max,
	/// so it still yields the range -80 to -65.
	/// </summary>
	public float maxHoldPosX = -80;
	public float minHoldPosX = -65;
		//Jump
		public Timer jumpTimer;
		public float maxJumpDistance = 3.5f;
		public int playerSide;
	//Detection
	public float detectionRange = 5;
		//Go Back the Hold Position
		public Timer goBack;
		public float playerDistance;
	//Attack Player
	public float attackRange = 1.5f;
		public Timer attackTimer;
		public float minAttackVelocity = 1f;
	//Start
	public virtual void  Start (){
		if(getPlayerByTag)
			GetPlayer();
		if(autoFindComponents){
			// The search starts at the parent, so this script must sit on a child of the rat's
			// object; with no parent these lookups throw.
			controller = transform.parent.GetComponentInChildren(typeof(ControllerInput)) as ControllerInput;
			movementAI = transform.parent.GetComponentInChildren(typeof(MovementAI)) as MovementAI;
			sideMovement = transform.parent.GetComponentInChildren(typeof(SideMovement)) as SideMovement;
			jumpSwim = transform.parent.GetComponentInChildren(typeof(JumpSwim)) as JumpSwim;
			ratRigidbody = transform.parent.GetComponentInChildren(typeof(Rigidbody)) as Rigidbody;
			pickUpRB = transform.parent.GetComponentInChildren(typeof(PickUpRigidbody)) as PickUpRigidbody;
			meleeAttack = transform.parent.GetComponentInChildren(typeof(MeleeAttackSimple)) as MeleeAttackSimple;
			characterHurt = transform.parent.GetComponentInChildren(typeof(Hurt)) as Hurt;
		} //end autoFindComponents
		// holdPositionLocation must be assigned and carry IsWorldPosition; the position copied
		// here is what the goBack timer restores.
		holdPositionLocationWPos = holdPositionLocation.GetComponent(typeof(IsWorldPosition)) as IsWorldPosition;
		holdPositionDefaultLocation = holdPositionLocation.position;
	}
	public virtual void  GetPlayer (){
		GameObject playerObject = GameObject.FindGameObjectWithTag(playerTag);
		if(playerObject != null){
			player = playerObject.transform;
			playerHealth = playerObject.GetComponentInChildren(typeof(Health)) as Health;
			playerJumpSwim = playerObject.GetComponentInChildren(typeof(JumpSwim)) as JumpSwim;
			playerIsGrounded = playerObject.GetComponentInChildren(typeof(p)) as p;
		}
	}
	//Update
	public virtual void  Update (){
		if(player == null)
			GetPlayer();
		// Since previousStage is only written at the end of Update, changedStage is true for just
		// the one frame after currentStage is changed from outside.
		if(currentStage != previousStage)
			changedStage = true;
		else
			changedStage = false;
		if(player != null){
			// +1 when the rat is right of the player, -1 when left; e.g. rat x -70, player x -72
			// gives +1. Mathf.Sign returns 1 when the two are level.
			playerSide = (int)Mathf.Sign((transform.position.x - player.position.x));
			playerDistance = Vector3.Distance(transform.position,player.position);
		}
		holdPosLocationDistance = Vector3.Distance(transform.position,holdPositionLocation.position);
		jumpTimer.Update();
		goBack.Update();
		attackTimer.Update();
		switch(currentStage){
			case RatShield_Stages.HoldPosition:
				movementAI.target = null;
				movementAI.targetPosition = holdPositionLocation.position;
				movementAI.enableMovement = true;
				// Within this distance of the hold point the rat's facing is not forced, so later
				// steps can turn it.
				if(holdPosLocationDistance >= maintainDirectionDistanceToHoldPos)
					sideMovement.currentSide = shieldDirection;
				if(player != null){
					if((player.position.x < minHoldPosX && shieldDirection == -1) || (player.position.x > maxHoldPosX && shieldDirection == 1))
						sideMovement.currentSide = playerSide;
				}
				// Jumps only when the timer is ready and the airborne player is on the shield side
				// within maxJumpDistance.
				if(playerIsGrounded != null && jumpTimer.current && playerSide == shieldDirection && !playerIsGrounded.isGrounded && playerDistance < maxJumpDistance)
					controller.inputButtonB.pressed = true;
				if(player != null){
					if((shieldDirection == -1 && player.position.x < transform.position.x) || (shieldDirection == 1 && player.position.x > transform.position.x))
						holdPositionLocationWPos.worldPosition = player.position + Vector3.right * shieldDirection * adjustHoldPosDistance;
				}
				// Example with shieldDirection -1: a point at x -90 is below -65 and clamps to
				// -80, while -70 stays -70. The goBack reset is only reached when this check
				// fails.
				if((shieldDirection == -1 && holdPositionLocationWPos.worldPosition.x < minHoldPosX) || (shieldDirection == 1 && holdPositionLocationWPos.worldPosition.x > maxHoldPosX))
					holdPositionLocationWPos.worldPosition.x = Mathf.Clamp(holdPositionLocationWPos.worldPosition.x, Mathf.Min(minHoldPosX,maxHoldPosX),Mathf.Max(minHoldPosX,maxHoldPosX));
				else if(goBack.current)
					holdPositionLocationWPos.worldPosition = holdPositionDefaultLocation;
				//Attack Player
				if(playerDistance < attackRange){
					// The rat attacks only when nearly stopped; it turns toward the player first,
					// then presses A if the player is grounded and the attack timer is ready.
					if(ratRigidbody.velocity.magnitude < minAttackVelocity){
						sideMovement.currentSide = playerSide;
						if(playerIsGrounded != null && playerSide == sideMovement.currentSide && attackTimer.current && playerIsGrounded.isGrounded)
							controller.inputButtonA.pressed = true;
					} //end velocity of the attack
				} //end attack player
			break;
			case RatShield_Stages.DisableAI:
				//No actions
			break;
		} //end stages
		// Stored so the next frame can detect a stage change.
		previousStage = currentStage;
	}
}
