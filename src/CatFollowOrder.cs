using UnityEngine;

/// <summary>
/// Companion cat: follows a nearby other cat on its level, else the player, and steps aside from
/// nearby enemies.
/// </summary>
[System.Serializable]
public class CatFollowOrder : MonoBehaviour
{
	public string playerTag = "Player";
	public Transform player;
	public CatFollowOrder[] followList;
	public float selectDistance = 7;
	public float levelHeight = 2;
	
	public float levelHeightOffset = 1;
	
	public MovementAI movementAI;

	public bool avoidEnemy = true;
	public string[] enemyTags;
	public bool useEnemyChildTag;
	public GameObject[] allEnemies;
	public Health[] enemyHealth;
	public float enemyDetectRange = 4;
	public float stayBehindDistance = 1;
	public Transform enemyNearby;
		
    public static float arbitraryTimerVal = 2f;
    
	// Debug Show
	public Vector3 currentTargetPos;
	public bool disable;
	public bool debug;
	public int order;
	
	public bool dontFollowCat;
	public void DontFollowCat ()
	{
		dontFollowCat = true;
	}

	public void SetSelectDistance (float newDist)
	{
		this.selectDistance = newDist;
	}
	
	// Get Player
	virtual public void GetPlayer ()
	{
		GameObject go = GameObject.FindGameObjectWithTag (playerTag);
		
		if (go != null)
			player = go.transform;
	}
	
	public Timer getEnemyTimer;
	
	virtual public void GetFollowList ()
	{
		// get all followers in the scene
		CatFollowOrder[] all = FindObjectsOfType (typeof( CatFollowOrder )) as CatFollowOrder[];
		// order is the total follower count at Awake, this one included.
		order = all.Length;
		var followList = new UnityScript.Lang.Array();
		
		for (var i = 0; i < all.Length; i+=1)
		{
			if (all[i] == this)
				continue;
				
			
			var doNotAdd = false;
			// Cats that already list this one are left out, so two cats never list each other; the
			// earlier to Awake keeps the link.
			if (all[i].followList != null)
				for (var j = 0; j < all[i].followList.Length; j+=1) 
					if (all[i].followList[j] == this)
						doNotAdd = true;
			if (doNotAdd)
				continue;
			
			followList.Push (all[i]);
		}
		this.followList = followList.ToBuiltin( typeof( CatFollowOrder ) ) as CatFollowOrder[];
		
		if (getEnemyTimer.every == 0)
			getEnemyTimer.every = arbitraryTimerVal;
	}
	
	virtual public void Awake ()
	{
		movementAI = transform.parent.GetComponentInChildren< MovementAI >() as MovementAI;
		
		// Get all enemies in scene
		GetAllEnemies ();
		
		// Get Player
		GetPlayer();
		
		// Get Follow List
		GetFollowList();
	}
	
	// Update is called once per frame
	virtual public void Update ()
	{
		// Make Sure has player froma previous scene
		if (player == null)
		{
			GetPlayer();
			if (player == null)
				return;
		}
		
		getEnemyTimer.Update();
		if (getEnemyTimer.current)
			GetAllEnemies ();
		
		// Loop through list of followList
		CatFollowOrder target = null;
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator (followList, null)) 
		for (var i = followList.Length-1; i >= 0; i-=1) // Get Higher Priority First
		{
			// if null (just created)
			if (followList[i] == null) continue;
			
			// Movement Disabled
			if (!followList[i].movementAI.enableMovement) continue;
			
			// follow list near enough
			if (Vector3.Distance (player.position,followList[i].transform.position) < selectDistance)
				target = followList[i];
				
		} // Loop through Zerky to follow
		
		// Follow the cat in range on the same level, otherwise the player
		var followTarget = false;
		if (!dontFollowCat && target != null)
			followTarget = FollowThis(target.transform);
			
		// Falls back to the player when no cat is picked or the cat is on another level; out of
		// selectDistance, stands still.
		if (target == null || !followTarget)
		if (Vector3.Distance (player.position,transform.position) < selectDistance)
			FollowThis (player);
		else
			movementAI.targetPosition = transform.position;
			
		enemyNearby = null;
		for (var i = 0; i < allEnemies.Length; i+=1)
		{
			if (allEnemies[i] == null)
				continue;
				
			// Dead enemies are ignored; an enemy with no Health still counts.
			if (enemyHealth[i] != null)
			if (enemyHealth[i].health <= 0)
					continue;
				
			if (Vector3.Distance (allEnemies[i].transform.position,transform.position) < enemyDetectRange)
			{
				enemyNearby = allEnemies[i].transform;
				// Only the first enemy in range in list order is avoided, not the nearest.
				break;
			}
		}
			
		// If there exist an enemy, try to stay behind left/right of the player depending on the enemy
		if (enemyNearby != null && avoidEnemy)
		{
			// Stay behind right
			if (enemyNearby.position.x > transform.position.x)
			{
				DebugUtility.DrawArrow (transform.position + new Vector3(0,3,0), Vector3.down*2, Color.yellow);
				DebugUtility.DrawArrow (transform.position + new Vector3(0,3,0), Vector3.left*.5f, Color.yellow);
				
				// Shifts the target away from the enemy; if both share the same x, no shift is
				// made.
				movementAI.targetPosition.x -= stayBehindDistance;
			}
			
			// Stay behind left
			if (enemyNearby.position.x < transform.position.x)
			{
				DebugUtility.DrawArrow (transform.position + new Vector3(0,3,0), Vector3.down*2, Color.yellow);
				DebugUtility.DrawArrow (transform.position + new Vector3(0,3,0), Vector3.right*.5f, Color.yellow);
				
				movementAI.targetPosition.x += stayBehindDistance;
			}
		} // enemy nearby

	} // Update()
	
	// Follow if height difference < levelHeight
	virtual public bool FollowThis (Transform t)
	{		
		// The offset is added to this cat's height; with defaults a target counts as on the same
		// level for y gaps from -1 to 3.
		if (Mathf.Abs(transform.position.y + levelHeightOffset - t.position.y) < levelHeight)
		{
			movementAI.targetPosition = t.position;
			currentTargetPos = t.position;
			
			return true;
		}
		return false;
	}
	
	public void GetAllEnemies ()
	{
		// Tags are searched twice; the arrays assume both passes return the same counts.
		var total = 0;
		for (var i = 0; i < enemyTags.Length; i+=1)
			total += GameObject.FindGameObjectsWithTag( enemyTags[i] ).Length;
		allEnemies = new GameObject[total];
		enemyHealth = new Health[total];
		
		var c = 0;
		for (var i = 0; i < enemyTags.Length; i+=1)
		{
			var e = GameObject.FindGameObjectsWithTag( enemyTags[i] );
			for (var j = 0; j < e.Length; j+=1)
			{
				allEnemies[c] = e[j];
				
				enemyHealth[c] = allEnemies[c].transform.GetComponentInChildren(typeof(Health)) as Health;
				c += 1;
			} // for enemy
		} // for enemyTags		
	}
	
	// Draw gizmos on select
	virtual public void OnDrawGizmosSelected ()
	{
	} // OnDrawGizmosSelected()

} // allows a personal zerky to to follow the user
