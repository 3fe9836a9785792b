/*
 * Runs a rat boss as a state machine over RatBoss_Stages. In WaitingPlayer it holds a post, and
 * when the player comes near it plays an angry animation before attacking. In AttackingPlayer it
 * stands attackDistance from the player and presses the controller's A button after delayAttack.
 * After focusing on the player for focusOnPlayerDuration, it may switch to StealingCat, where it
 * grabs the nearest reachable cat by pulsing A, eats it after a delay and then enters a cooldown.
 * changedStage is true on the first frame of a new stage. Components come from the parent
 * hierarchy, and the player is found by tag, with retries on a timer.
 */
using UnityEngine;

[System.Serializable]
public class RatBoss:MonoBehaviour {
    public bool getPlayerByTag = true;
    public string playerTag = "Player";
    public Transform player;
    public Health playerHealth;
    public RatBoss_Stages currentStage;
	public RatBoss_Stages previousStage;
	public bool changedStage;
	
	public bool autoFindComponents = true;
	public ControllerInput controller;
    public MovementAI movementAI;
	public SideMovement sideMovement;
	public JumpSwim jumpSwim;
	public Rigidbody ratRigidbody;
	public PickUpRigidbody pickUpRB;
	public MeleeAttackSimple meleeAttack;
	public Hurt characterHurt;
	
	public float maxVerticalDistance = 3;
	public Transform waitingPlayerPosition;
	public bool waitingPlayerPosition_Lock;
	public float playerAttackRange = 5.0f;
	public float stopVelocity = 0.1f;
	public float defaultSide = -1;//left default
	public float delayAttack = 0;//delay before attack
	public float attackTimeLeft;
	public bool playerInFront;
	public float playerDistance;//distance with player
	public float playerSide;
	public float attackDistance;//attack distance while still remain in front of the player
	public float playerEscapeRange = 6.0f;
	
	public bool playerFirstDetected;
	public float playerFirstDetectTime;
	public float focusOnPlayerDuration = 3;//stop focusing on player, start looking for cat after X seconds
	public float detectRange = 5;
	public bool receivedFirstHit;
	
	public Transform[] allCats;
	public string catTag = "Cat";
	public Transform closestCat;
	public float closestCatDistance;
	public float closestCatSide;
	public float catEscapeRange = 6.0f;
	public float pickUpDistance = 1;
	public ToggleBoolean hasTheCat;

	public Transform[] escapeLocation;
	public  int currentEscapeLocation;//current location(index)
	public float waitDuration = 0.5f;//wait X seconds after arriving a new escape position
	public string cageTag = "Cage";
	public int escapeLocationSide;
	public float tooLongOnTargetDuration = 1.5f;//time left to sit on the target before going to next escape location
	public float forceFleeDistance = 1.0f;
	public bool gotAngry;
	public float gotAngryRestoreDelay = 5; //time before remove the angry state
	public PlayStillAnimation angryAnim;
	public PlayStillAnimation eatCatAnim;
	public float eatCatDelay = 1;//delay before starting eating cat
	public float holdingCatCounter;
	public bool eatingCat;//use this to delay the eating process
	public float catEatDestroyDelay = 0.6f;
	public float disableEatingCatUntil;
	public float disableEatingDuration = 2;
	public GameObject eatCatPrefab;
	
	public bool raiseBackDoor;
	public bool debug;
	public Timer getTimer;
	
	public virtual void  SetDefaultSide (int newSide  ){
		defaultSide = newSide;
	}
	
	public virtual void  LockWaitPlayerPos (){
		waitingPlayerPosition_Lock = true;
	}
	
	public virtual void  GetCats (){
		GameObject[] objectList  = GameObject.FindGameObjectsWithTag(catTag) as GameObject[];
		allCats  = new Transform[objectList.Length];
		for( int i = 0 ; i < objectList.Length ; i++) allCats[i] = objectList[i].transform;
	}

	public virtual void  Start (){
		// A zero interval falls back to 2 so the player lookup timer can fire.
		if(getTimer.every == 0) getTimer.every = 2;
		if(getPlayerByTag) GetPlayer();
		if(autoFindComponents){
			controller = (ControllerInput) this.transform.parent.GetComponentInChildren(typeof(ControllerInput));
			movementAI = (MovementAI) this.transform.parent.GetComponentInChildren(typeof(MovementAI));
			sideMovement = (SideMovement) this.transform.parent.GetComponentInChildren(typeof(SideMovement));
			jumpSwim = (JumpSwim) this.transform.parent.GetComponentInChildren(typeof(JumpSwim));
		 ratRigidbody  = (Rigidbody) this.transform.parent.GetComponentInChildren(typeof(Rigidbody));
			pickUpRB = (PickUpRigidbody) this.transform.parent.GetComponentInChildren(typeof(PickUpRigidbody));
			meleeAttack = (MeleeAttackSimple) this.transform.parent.GetComponentInChildren(typeof(MeleeAttackSimple));
			characterHurt = (Hurt) this.transform.parent.GetComponentInChildren(typeof(Hurt));
		}
		
		// The nearest RaiseBackObject gets this boss's Health as its raiseBackOnDeath value.
		if(raiseBackDoor){
			 var raiseBackObjects  = FindObjectsOfType<RaiseBackObject>();
			 RaiseBackObject closestRaiseBackObject = null;
			 float closestRaiseBackObjectDist= Mathf.Infinity;
			for( int i = 0 ; i < raiseBackObjects.Length ; i++){
				float currentRaiseBackObjDist  = Vector3.Distance(this.transform.position, raiseBackObjects[i].transform.position);
				if(currentRaiseBackObjDist < closestRaiseBackObjectDist){
					closestRaiseBackObject = raiseBackObjects[i];
					closestRaiseBackObjectDist = currentRaiseBackObjDist;
				}
			}
			if(closestRaiseBackObject != null)  closestRaiseBackObject.raiseBackOnDeath = this.transform.parent.GetComponentInChildren(typeof(Health)) as Health;
		}
		// Cats are cached here and re-fetched on entering the attack or steal stages.
		GetCats();
	}

	public virtual void  GetPlayer (){
		GameObject playerSearchResult  = GameObject.FindGameObjectWithTag(playerTag);
		if(playerSearchResult != null ) {
			player = playerSearchResult.transform;
			playerHealth = playerSearchResult.GetComponentInChildren(typeof(Health)) as Health;
		}
	}
	
	public virtual void  Update (){
		//-------------------------------------------
		//autoget player
		if(player == null || playerHealth == null){
			getTimer.Update();
			if(getTimer.current) GetPlayer();
		}
		//-------------------------------------------
		//store last stage
		if(currentStage != previousStage){
			changedStage = true;
			previousStage = currentStage;
		}else{
			changedStage = false;
		}
		
		if(player != null){
			playerDistance = Vector3.Distance(this.transform.position, player.position);
			// playerSide is 1 when the boss is right of the player or level with it, and -1 when
			// it is left.
			playerSide = Mathf.Sign(this.transform.position.x - player.position.x);
		}
		
		// This reads escapeLocation every frame, so the array must be non-empty and the index must
		// be valid.
		escapeLocationSide = (int)Mathf.Sign(this.transform.position.x - escapeLocation[currentEscapeLocation].position.x);
		
		//-------------------------------------------
		//eating the cat
		if(characterHurt.hurt.current) eatingCat = false;
		
		//stage logic
		if (playerHealth == null) currentStage = RatBoss_Stages.WaitingPlayer;
		switch(currentStage){
			case RatBoss_Stages.WaitingPlayer:
				//remove angry state
				if(Time.time > angryAnim.animationPlay.toggledTrueTime + gotAngryRestoreDelay) gotAngry = false;
				 
				movementAI.target = null;
				// With the lock on, the boss waits wherever it currently stands.
				if(waitingPlayerPosition_Lock) waitingPlayerPosition.position = this.transform.position;
				movementAI.targetPosition = waitingPlayerPosition.position;
				movementAI.enableMovement = true;
				// It turns to defaultSide only after arriving and nearly stopping.
				if(movementAI.onTarget.current) if(ratRigidbody.velocity.magnitude < stopVelocity) sideMovement.currentSide = (int)defaultSide;
				
				if(playerHealth != null && playerHealth.health > 0 &&  playerDistance < detectRange){
					// On the first detection the angry animation starts, and the attack begins
					// once that animation is no longer playing.
					if(!gotAngry){
						angryAnim.animationPlay.current = true;
						gotAngry = true;
					}else{
						if(! angryAnim.animationPlay.current) currentStage = RatBoss_Stages.AttackingPlayer;
					}
				}
				break;
				
			case RatBoss_Stages.AttackingPlayer:
				if(changedStage){
					GetCats();
					movementAI.target = null;
					movementAI.enableMovement = true;
					attackTimeLeft = delayAttack;
				}
				
				
				// Example: with the player at x=10, the boss at x=14 and attackDistance 2, the
				// boss aims for x=12 on its own side.
				if(player != null) movementAI.targetPosition = player.position + new Vector3(playerSide * attackDistance, 0, 0);
				
				if(movementAI.onTarget.current) if(ratRigidbody.velocity.magnitude < stopVelocity) sideMovement.currentSide = (int)playerSide;
				
				playerInFront = false;
				// The player counts as in front only when the boss faces the player's side within
				// playerAttackRange. The first such frame also records the detection time.
				if(playerSide == sideMovement.currentSide && playerDistance < playerAttackRange){
					if(!playerFirstDetected) {
						playerFirstDetected = true;
						playerFirstDetectTime = Time.time;//just detected the player
					}
					if(!meleeAttack.attacking.current) playerInFront = true;
				}
				
				// The countdown runs while the player is in front. Otherwise it drifts back toward
				// delayAttack at one unit per second.
				if(playerInFront) { attackTimeLeft -= Time.deltaTime;
				}else{
					//do damp
					attackTimeLeft = Mathf.MoveTowards(attackTimeLeft, delayAttack, Time.deltaTime);
				}
				
				// With delayAttack 0, the first in-front frame already presses A.
				if(attackTimeLeft < 0){
					attackTimeLeft = delayAttack;
					controller.inputButtonA.pressed = true;
				}
				
				if(characterHurt.hurt.toggledTrue) receivedFirstHit = true;
				// Once the focus time has passed, the boss steals only a cat that is within
				// detectRange and closer than the player.
				if(playerFirstDetected && Time.time > playerFirstDetectTime + focusOnPlayerDuration){
					GetClosestCat();
					if(closestCat != null && closestCatDistance < detectRange && closestCatDistance < playerDistance)  currentStage = RatBoss_Stages.StealingCat;
				}
				// If the player gets past playerEscapeRange or dies, the boss returns to waiting.
				if(playerDistance > playerEscapeRange || playerHealth.health <= 0)  currentStage = RatBoss_Stages.WaitingPlayer;
			break;
			
			case RatBoss_Stages.StealingCat:
				if(changedStage){
					movementAI.target = null;
					movementAI.enableMovement = true;
					GetCats();
					
				}
				// During the cooldown after eating, the boss goes straight back to attacking.
				if(Time.time < disableEatingCatUntil){
					currentStage = RatBoss_Stages.AttackingPlayer;
				}else{
					// The search runs only while empty-handed, so a held cat stays the target.
					if(!hasTheCat.current)  GetClosestCat();
					if(closestCat != null){
						closestCatSide = Mathf.Sign(this.transform.position.x - closestCat.position.x);
						if(closestCatDistance > catEscapeRange)  currentStage = RatBoss_Stages.WaitingPlayer;
						
						hasTheCat.current = false;
						// The cat counts as held only if the picked object's parent is the closest
						// cat's transform.
						if(pickUpRB.isPickingUp && pickUpRB.pickedObject != null && pickUpRB.pickedObject.transform.parent != null && pickUpRB.pickedObject.transform.parent == closestCat ) hasTheCat.current = true; 
						
						//if has cat but one deady clickes. pick up the dead cage and throw it to the oppsite sode
						if(pickUpRB.isPickingUp && pickUpRB.pickedObject != null && pickUpRB.pickedObject.transform.tag == cageTag){
							// Holding a cage-tagged object, the boss faces away from the cat and
							// pulses A for 0.2 of every 0.4 seconds.
							sideMovement.currentSide = (int)(-closestCatSide);
							jumpSwim.disableJumpUntil = Time.time + 0.5f;
							if(sideMovement.currentSide != closestCatSide) PressButton( controller.inputButtonA, 0.4f, 0.2f); 
						} 
						
						if(!hasTheCat.current){
							movementAI.targetPosition = closestCat.position;
							// Within pickUpDistance and facing the cat, the boss pulses A for 0.3
							// of every second to grab it.
							if(closestCatDistance < pickUpDistance && sideMovement.currentSide == closestCatSide) PressButton( controller.inputButtonA, 1.0f, 0.3f);
							holdingCatCounter = 0;
							// If the player is closer than the cat, the boss switches back to
							// fighting the player.
							if(playerDistance < closestCatDistance) currentStage = RatBoss_Stages.AttackingPlayer;
						}else{
							// eating(or kicking is you want) the cat
							//destroy the cat after animation
							if(eatingCat && eatCatAnim.animationPlay.current && Time.time > eatCatAnim.animationPlay.toggledTrueTime + catEatDestroyDelay){
								Destroy(pickUpRB.pickedObject.character.gameObject);
								eatingCat = false;
								if(eatCatPrefab != null) {
									 GameObject newCatEat  = (GameObject) Instantiate(eatCatPrefab); 
									newCatEat.transform.position = pickUpRB.pickedObject.character.position;
								}
								disableEatingCatUntil = Time.time + disableEatingDuration;
							}
							
							holdingCatCounter += Time.deltaTime;
							// Eating starts after eatCatDelay seconds of holding, and only outside
							// the cooldown.
							if(holdingCatCounter >= eatCatDelay && !eatingCat){
								if(!eatingCat && !(Time.time <= disableEatingCatUntil)){
									eatCatAnim.animationPlay.current = true;
									eatingCat = true;
								}
							}
						}
					}else{
						currentStage = RatBoss_Stages.WaitingPlayer;
					}
					
					hasTheCat.Update();
					// On a grab, movement, jumping and pickup are all frozen for waitDuration
					// seconds.
					if(hasTheCat.toggledTrue || pickUpRB.justPickedUp){
						sideMovement.disableMovementUntil = Time.time + waitDuration;
						jumpSwim.disableJumpUntil = Time.time + waitDuration;
						pickUpRB.disableUntil = Time.time + waitDuration;
						
						
					}
				}
			break;
			
			case RatBoss_Stages.DisableAI:
			
			break;
			
		}
    }

	/// <summary>
	/// Moves toward the current escape location. The index advances when the boss arrives, or after
	/// it has sat on the point for tooLongOnTargetDuration, and wraps to 0 past the end.
	/// </summary>
	public virtual void  Escape (){
		movementAI.targetPosition = escapeLocation[currentEscapeLocation].position;
		//reach target or sit on the target too long
		if(movementAI.onTarget.toggledTrue || (movementAI.onTarget.current && Time.time > movementAI.onTarget.toggledTrueTime + tooLongOnTargetDuration)){
			sideMovement.disableMovementUntil = Time.time + waitDuration;
			jumpSwim.disableJumpUntil = Time.time + waitDuration;
			currentEscapeLocation++;
		}
		
		if(currentEscapeLocation >= escapeLocation.Length) currentEscapeLocation = 0;
	}
	
	/// <summary>
	/// The button is held for the first range seconds of each cycle of game time. Example: with
	/// cycle 1.0 and range 0.3, it is pressed at t=5.2 and released at t=5.5.
	/// </summary>
	public virtual void  PressButton ( Button button, float cycle, float range  ){
		if(Time.time % cycle < range)  button.pressed = true;
		else  button.pressed = false;
	}
	
	public virtual void  ChangeDetectRange ( float newVal  ){
		detectRange = newVal;
	}




	/// <summary>
	/// Keeps the current cat if it is within maxVerticalDistance and refreshes its distance. It
	/// then scans all cats for a nearer one, measuring by x only and skipping destroyed cats or
	/// cats outside the vertical band.
	/// </summary>
	public virtual void  GetClosestCat (){
		//check same cat
		if(closestCat != null) if(Mathf.Abs(this.transform.position.y - closestCat.position.y) > maxVerticalDistance) {
			closestCat = null;
		}else{
			closestCatDistance = Mathf.Abs(this.transform.position.x - closestCat.position.x);
		}
		// Infinity makes the first valid cat in the scan win.
		if(closestCat == null) closestCatDistance = Mathf.Infinity;
		
		for( int i = 0 ; i < allCats.Length ; i++){
			if(allCats[i] == null) continue;//previously destroyed
			//ignore cats that are too far away in y axis
			if(Mathf.Abs(this.transform.position.y - allCats[i].position.y) > maxVerticalDistance)continue;
			float currentCatDist  = Mathf.Abs(this.transform.position.x - allCats[i].position.x);
			if(closestCat == null ) { closestCat = allCats[i];
				closestCatDistance = currentCatDist;
			}else {
				if(currentCatDist < closestCatDistance){
					closestCat = allCats[i];
					closestCatDistance = currentCatDist;
				}
			}
		}
	}
}
