using UnityEngine;

[System.Serializable]
public class BatAI : MonoBehaviour
{
	public GameObject player;
	public string playerTag = "Player";
	
	public ControllerInput controller;
	public Health health;
	public float unPressWaitDuration = 0.3f;
	
	public p isGrounded;
	
	public GameObject[] cats;
	public string catTag = "Cat";
	public Timer getCatsTimer;
	public float detectRange = 4;
	public float pickRange = 1.3f;
	public bool catInPickRange;
	public float pickTimeLeft = 0.5f;
	public float pickDelay = 0.5f;
	
	public Transform closestCatInRange;
	public float closestZerkyDistance;
	public PickUpRigidbody legGrab;
	public PatrolAI patrolAI;
	public WingedFlightAI wingedFlightAI;
	public FlyAwayAI flyAwayAI;
	public Vector3 flyOverPickedZerkyOffset = new Vector3(0,2,0);
	
	public float getBombRange = 2;
	public bool hasBomb;
	public float dropBombHDist = 1;
	public Vector3 dropBombOffset = new Vector3(0,3.5f,0);
	public float minDropBombHeight = 1;
	public float dropBombRunAwayDuration = 3;
	public float dropBombRunAwayUntil;

	public void Start ()
	{
		if (getCatsTimer.every == 0)
			getCatsTimer.every = 3;
			
		// All sibling behaviours are found under the parent, so this component must sit one level
		// below the creature root.
		controller = transform.parent.GetComponentInChildren< ControllerInput >();
		flyAwayAI = transform.parent.GetComponentInChildren< FlyAwayAI >();
		patrolAI = transform.parent.GetComponentInChildren< PatrolAI >();
		wingedFlightAI = transform.parent.GetComponentInChildren< WingedFlightAI >();
		legGrab = transform.parent.GetComponentInChildren< PickUpRigidbody >();
		isGrounded = transform.parent.GetComponentInChildren< p >();
		
		// Get Bomb to drop
		foreach (Fuse f in FindObjectsOfType(typeof(Fuse)) as Fuse[] )
		{
			// Grabs any droppable bomb within getBombRange at spawn; if several qualify, each Pick
			// call runs and the last one wins.
			if (f.turnOnByDropping != null)
			if (Vector3.Distance (transform.position, f.transform.position) < getBombRange)
			{
				legGrab.Pick(f.turnOnByDropping);
				hasBomb = true;
				
				// Releases the button so the grab is not read as an immediate drop.
				controller.inputButtonA.pressed = false;
			}
		}
	}
	public void GetCats()
	{
		cats = GameObject.FindGameObjectsWithTag(catTag);
	}
	
	// Get the player
	public void GetPlayer()
	{
		player = GameObject.FindGameObjectWithTag (playerTag);
	}
	
	// Update is called once per frame
	public void Update ()
	{
		// Cats and player are refreshed only every getCatsTimer.every seconds (3 if unset), so new
		// cats are seen with that delay.
		getCatsTimer.Update();
		if (getCatsTimer.current)
		{
			GetCats();
			GetPlayer();
		}
	
		closestCatInRange = null;
		// Caged cats and destroyed entries are skipped; only cats within detectRange count.
		for (var i = 0; i < cats.Length; i+=1)
		{
			if (cats[i] == null)
				continue;
				
			if (cats[i].GetComponent<Caged>())
			if (cats[i].GetComponent<Caged>().isCaged)
				continue;

			var distance = Vector3.Distance (cats[i].transform.position, transform.position);
			if (distance < detectRange)
			if (closestCatInRange == null)
				closestCatInRange = cats[i].transform;
			else
			if (distance < Vector3.Distance (closestCatInRange.position, transform.position))
				closestCatInRange = cats[i].transform;
		}
		
		// Breaker to unpress from holding down button
		if (controller.inputButtonA.pressed)
		if (Time.time > controller.inputButtonA.lastDownTime + unPressWaitDuration)
			controller.inputButtonA.pressed = false;
	
		// Update my closest cat distance
		var closestZerkyDistance = Mathf.Infinity;
		if (closestCatInRange != null)
			closestZerkyDistance = Vector3.Distance (transform.position, closestCatInRange.position);
		
		var playerDist = Mathf.Infinity;
		// Player distance is horizontal only, so height does not stop a bomb run.
		if (player != null)
			playerDist = Mathf.Abs(transform.position.x - player.transform.position.x);
			
		catInPickRange = false;
		
		// Bomb dropped --> run away for a while
		if (hasBomb && !legGrab.isPickingUp)
		{
			hasBomb = false;
			dropBombRunAwayUntil = Time.time + dropBombRunAwayDuration;
		}
		
		if (hasBomb)
		{
			patrolAI.enablePatrol = false;
			flyAwayAI.enableFlyAway = false;

			// Always want to fly higher 
			wingedFlightAI.useExtraHeight = true;
			wingedFlightAI.addOffset = dropBombOffset;
			
			// Fly higher to clear setTrigger
			var flyTowardPlayer = false;
			
			// Fly to target but donot get too close to cat
			if (closestCatInRange != null)
			{
				// With a cat targeted, the drop still triggers on player distance, not cat
				// distance.
				if (closestZerkyDistance != 0)
				if (playerDist < dropBombHDist)
					flyTowardPlayer = true;
				wingedFlightAI.targetTransform = closestCatInRange;
			}
			else
			// if no cat, go to player, do not get too close
			if (playerDist < detectRange)
			{
				// player is not null here: with no player, playerDist stays infinite and this
				// branch is skipped.
				wingedFlightAI.targetTransform = player.transform;
				
				if (playerDist < dropBombHDist)
					flyTowardPlayer = true;
			}
			else
			{
				// Idle --> back to patrol
				wingedFlightAI.addOffset = Vector3.zero;
				patrolAI.enablePatrol = true;
			}

			if (flyTowardPlayer)
			if (isGrounded.avgGroundDistance >= minDropBombHeight)
			{
				legGrab.pickedObject.forceVerticalDrop = true;
				// Toggles pressed on and off every 0.1 s, giving fresh presses while the condition
				// holds.
				controller.inputButtonA.pressed = Time.time % 0.2f < 0.1f;
			}
		}
		else
		if (Time.time < dropBombRunAwayUntil)
		{
			wingedFlightAI.targetTransform = null;
			flyAwayAI.enableFlyAway = true;
			patrolAI.enablePatrol = false;
		}
		else
		{
			// If closest cat (zerky) in range --> PickUp Behaviour
			if (closestCatInRange != null)
			{
				// Disable patrol behaviour
				patrolAI.enablePatrol = false;
				
				// If not yet picked up zerky
				if (legGrab.isPickingUp == false)
				{
					flyAwayAI.enableFlyAway = false;
					
					// Target Cat
					wingedFlightAI.targetTransform = closestCatInRange;
					wingedFlightAI.useExtraHeight = true;
					
					if (closestZerkyDistance < pickRange)
					{
						catInPickRange = true;
					}
				}
				else
				{
					wingedFlightAI.targetTransform = null;
					flyAwayAI.enableFlyAway = true;
					
					// Getting hurt while carrying a cat presses the button, letting go of the cat.
					if (health.hurt)
						controller.inputButtonA.pressed = true;
				}
				
				// If Picking up, rise upwards
				if (legGrab.isPickingUp == false)
					wingedFlightAI.addOffset = new Vector3 (0,0,0);
				else
					wingedFlightAI.addOffset = flyOverPickedZerkyOffset;
			}
			else
			{
				// else, back to patrol
				flyAwayAI.enableFlyAway = false;
				patrolAI.enablePatrol = true;
								
				closestZerkyDistance = Mathf.Infinity;
			}
			
			// Update catInRange Time Left
			if (catInPickRange == true)
				pickTimeLeft -= Time.deltaTime;
			else
				pickTimeLeft = pickDelay;
				
			// Apply pick zerky after pickDelay
			if (pickTimeLeft <= 0)
			if (legGrab.isPickingUp == false)
				controller.inputButtonA.pressed = Time.time % 0.2f < 0.1f;
		}
	}

} // AI for the flying bat enemy: follows the closest cat, tries to pick it up and rises higher while carrying it.
