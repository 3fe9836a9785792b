using UnityEngine;

//p is the name of this script so that calling it is faster. It replaces the obsoleted Ground script in the NPC_Movement pack but tries to keep things simple.
//It jitters sometimes when jumping on running water, and may jitter a bit more sometimes when falling from big heights.
//It requires at least the physic material for the selfCollider to have friction: 0, bounciness: 0 and both the
//friction combination and bounce combination set to minimum.
//Wall jump can actually work properly with this script. When you jump to a wall, the grounded status happens shortly
//so you can continue and do a second jump if you press once again to jump when your character is touching a wall.

//Condensed clean up | 2/8/2016
[System.Serializable] public class p : MonoBehaviour
{
  public bool useSingleRay;
  public int rays;
  
  public bool isGrounded;
  public bool isFullyGrounded;
  public int groundedCount;
  public int notGroundedCount; //distance <= groundDistance
  
  
  public bool mostlyGrounded;
  public bool wasGrounded;
  public bool touchedGround;
  
  public bool useParent = true;
  public Collider characterCollider;//The collider that's supposed to be ignored by the ray.
  public Collider[] otherCols; //Ignore collision with multiple colliders.
  public float rayOriginOffset; 

  public bool useWorldDirection; 
  public float secondaryRaysOffset = 0.1f;

  public float minFloorDistance = 0.1f; //|| The minimum distance for a ray to consider the objects as touching
  public bool minFloorDistanceScale; //|| Multiply minFloorDistance by the parent's scale
  public float minFloorDistanceScale_Mul = 1f; //|_| Multiply the scale by this value
  
  public float horizontalBias; //0 You can see this variable as the insensitivity, doesn't work if useWorldDirection is enabled.

  /////////////
  public Vector3 floorNormal; //The surface normal
  
  public float deltaAngle;
  
   //These are used to see the surface normal's angle, that is used to see how much off the surface is from the character's current rotation in relation to it.
   //They're arrays so each ray is a seperate indexed slot in the array. Now [0] is the usual ray that usually takes action, and the other slots are used for the other secondary rays.
  public float slopeAngle;
  public float[] groundDistance;  
  public float avgGroundDistance; //We take the average distance of every ray and set that as a new value to double check if we're really next to the ground


  public Collider[] currentGroundCollider;
  public Collider[] previousGroundCollider;
  public Vector3[] currentGroundPoint;

  
  //Automatically assigned
  public RaycastHit[] closestToGroundHit;
  public int currentRay = 0;
  public float[] slopeAverage;
  public Vector3[] normalAverage;
  
  public bool debug;

  public float forceGroundUntil;  
  public float forceNotGroundedUntil;

  public int[] ignoreLayers;  
  public bool onlyGroundCollider;
  public int groundLayer = 9;

  
  public Vector3 groundDeltaPosAvg;
  public UnityScript.Lang.Array groundColliders;
  public Vector3[] additionalRays;
  
  public int rnd;
  
  public virtual void Start()
  {
    // Result is 0, 1 or 2.
    rnd = Mathf.RoundToInt(Random.value * 2);
    if (useParent && transform.parent != null)
      characterCollider = (Collider) transform.parent.GetComponent(typeof(Collider));
    else
      characterCollider = GetComponent<Collider>();
      
    // Ray slot order is fixed: 0 main, 1 and 2 the side rays, then additionalRays from slot 3.
    rays = 1;
    if (!useSingleRay)
      rays += 2;
    // With useSingleRay and additionalRays present, extra rays land in slots 1.., and Update
    // averages every slot, so array sizes must stay as built here.
    rays += additionalRays.Length;

    groundDistance = new float[rays];
    slopeAverage = new float[rays];
    normalAverage = new Vector3[rays];
    
    currentGroundCollider = new Collider[rays];
    previousGroundCollider = new Collider[rays];
    currentGroundPoint = new Vector3[rays];
    closestToGroundHit = new RaycastHit[rays];
    groundColliders = new UnityScript.Lang.Array();
  }
  
  public int skip = 2;
  
  public virtual void Update () 
  {
    // Sensing runs only every skip-th frame; skip of zero throws on the modulo. touchedGround is
    // computed from the previous sensing pass, so it lags by one pass.
    if (Time.frameCount % skip != 0)
      return;
    if (isGrounded && !wasGrounded)
      touchedGround = true;
    else
      touchedGround = false;
      
    wasGrounded = isGrounded;
    isGrounded = false;
    isFullyGrounded = true;
    
    groundedCount = 0;
    notGroundedCount = 0;
    // CastRays writes into slot currentRay and then advances it, so cast order must match slot
    // order.
    currentRay = 0; //Go back to the main ray after the last update (which was the 2nd secondary ray)
    Vector3 rayDirection = new Vector3();
    if (useWorldDirection)
    {
      rayDirection = Vector3.down;
      CastRays(transform.position + new Vector3(0, rayOriginOffset, 0), rayDirection);
      if (!useSingleRay)
      {
        CastRays(transform.position + new Vector3(0, rayOriginOffset, 0) + new Vector3(secondaryRaysOffset, 0, 0), rayDirection);
        CastRays(transform.position + new Vector3(0, rayOriginOffset, 0) + new Vector3(-secondaryRaysOffset, 0, 0), rayDirection);
      }
      for (int i = 0; i < additionalRays.Length; i++)
        CastRays(transform.position + additionalRays[i], rayDirection);
    }
    else
    {
      // horizontalBias 0 casts straight along the object's down axis, 1 along world down, values
      // between blend them.
      rayDirection = Vector3.Lerp(transform.TransformDirection(0,-1,0), Vector3.down, horizontalBias);
      CastRays(transform.position + transform.TransformDirection(0, rayOriginOffset, 0), rayDirection);
      if (!useSingleRay)
      {
        CastRays(transform.position + transform.TransformDirection(secondaryRaysOffset, rayOriginOffset, 0), rayDirection);
        CastRays(transform.position + transform.TransformDirection(-secondaryRaysOffset, rayOriginOffset, 0), rayDirection);
      }
      for (int i = 0; i < additionalRays.Length; i++)
        CastRays(transform.position + transform.TransformDirection(additionalRays[i]), rayDirection);
    }
    
    if (groundedCount > notGroundedCount)
    {
      mostlyGrounded = true;
    }
    else
    {
      mostlyGrounded = false;
    }
    
    // Only rays that hit something count toward the averages; with none, avgGroundDistance is
    // Infinity and the normal and slope keep their last values.
    int hitRays = 0;
    Vector3 normalSum = Vector3.zero;
    float slopeSum = 0;
    float distanceSum = 0;
    for (int i = 0; i < rays; i++)
    {
      if (groundDistance[i] == Mathf.Infinity)
        continue;
      hitRays++;
      normalSum += normalAverage[i];
      slopeSum += slopeAverage[i];
      distanceSum += groundDistance[i];
    }
    avgGroundDistance = Mathf.Infinity;
    if (hitRays > 0)
    {
      floorNormal = normalSum / hitRays;
      slopeAngle = slopeSum / hitRays;
      avgGroundDistance = distanceSum / hitRays;
    }

    if (debug)
      DebugUtility.DrawArrow(transform.position, floorNormal*3, Color.green);

    // Same x,y atan2 as the per-ray slope, so both angles are measured in the XY plane and
    // deltaAngle is the tilt between body and surface, in -180..180.
    deltaAngle = Mathf.DeltaAngle(slopeAngle, Mathf.Atan2(transform.up.x, transform.up.y) * Mathf.Rad2Deg);
       
      
    
    if (Time.time < forceGroundUntil)
    {
      isGrounded = true;
      isFullyGrounded = true;
    }
    // Checked after the forced-ground window, so forcing not-grounded wins when both are active.
    if (Time.time < forceNotGroundedUntil)
    {
      isGrounded = false;
      isFullyGrounded = false;
    }
    
    GroundCol g = null;
    for (int i = 0; i < groundColliders.length; i++)
    {
      g = (GroundCol)groundColliders[i];
      if (g.collider == null)
      {
        continue;
      } 
      // Velocity of each surface from its position change; a surface added this pass has
      // previousPos equal to its current position, giving zero.
      g.deltaPos = ((g.collider.transform.position - g.previousPos)) / (Time.deltaTime * skip);
      g.previousPos = g.collider.transform.position;
    }
    
    // Walks backwards so RemoveAt does not skip the following entry. A surface stays tracked while
    // any ray hit it this pass or the pass before.
    for (int i = groundColliders.length-1; i >= 0; i--)
    {
      g = (GroundCol)groundColliders[i];
      if (g == null)
      {
        continue;
      } 
      bool found = false;
      for (int c = 0; c < currentGroundCollider.Length; c++)
      {
        if (currentGroundCollider[c] != null && g.collider == currentGroundCollider[c])
        {
          found = true;
          break;
        }
        
        if (previousGroundCollider[c] != null && g.collider == previousGroundCollider[c])
        {
          found = true;
          break;
        }
      }
      if (!found)
      {
        groundColliders.RemoveAt(i);
      }
    }
    
    
    groundDeltaPosAvg = Vector3.zero;
    for (int i = 0; i < groundColliders.length; i++)
    {
      g = (GroundCol)groundColliders[i];
      groundDeltaPosAvg += g.deltaPos;
    }
    if (groundColliders.length > 0)
      groundDeltaPosAvg /= groundColliders.length;
    else
      groundDeltaPosAvg = Vector3.zero;
    
    
    DebugUtility.DrawArrow(transform.position, groundDeltaPosAvg);
  }
  
  public virtual void CastRays(Vector3 origin, Vector3 direction) //This is the actual ray that returns if the character is grounded or not.
  {
		//This ray casts a beam from the origin to direction, and the closest valid hit is kept for this ray.
    groundDistance[currentRay] = Mathf.Infinity;
    
    RaycastHit[] hits = null;
    // Only the first 10 units along the ray are searched; RaycastAll returns hits unordered, hence
    // the closest search below.
    hits = Physics.RaycastAll(origin, direction, 10);

    // Taken before this ray's result overwrites the slot, giving a one-pass memory used when
    // pruning groundColliders.
    previousGroundCollider[currentRay] = currentGroundCollider[currentRay];
    for (int i = 0; i < hits.Length; i++)
    {
      RaycastHit h = hits[i];
      
      bool ignore = default(bool);
      if (h.collider == characterCollider)
        ignore = true;
      for (int c = 0; c < otherCols.Length; c++)
        if (h.collider == otherCols[c])
          ignore = true;
      for (int c = 0; c < ignoreLayers.Length; c++)
        if (h.transform.gameObject.layer == ignoreLayers[c])
          ignore = true;
        
      if (onlyGroundCollider && h.transform.gameObject.layer != groundLayer)
        ignore = true;
      
      if (ignore)
        continue;
      
      //Shortens the ray from the begginning, so that if the hit is closer to the ground than this ray,
      //mark it as grounded
      if (h.Equals(null) == false)
        if (h.distance - rayOriginOffset < groundDistance[currentRay])
        {
          // Distance is measured from rayOriginOffset, so a ray started above the feet reports
          // zero at foot level.
          groundDistance[currentRay] = h.distance - rayOriginOffset;
          closestToGroundHit[currentRay] = h;
          currentGroundPoint[currentRay] = h.point;
        }
    }

    float singleFramePosMin = minFloorDistance;
    if (minFloorDistanceScale && transform.parent != null)
      singleFramePosMin *= transform.parent.localScale.magnitude * minFloorDistanceScale_Mul;
      
    // A distance exactly equal to the threshold counts as neither grounded nor not-grounded.
    if (groundDistance[currentRay] < singleFramePosMin) // Verifies if this ray travelled less than the minimal distance
    {
      isGrounded = true;
      groundedCount += 1;
      currentGroundCollider[currentRay] = closestToGroundHit[currentRay].collider;
    } else
      currentGroundCollider[currentRay] = null;
      
      
    if (groundDistance[currentRay] > singleFramePosMin)
    {
      isFullyGrounded = false;
      notGroundedCount += 1;
    }

		//Sets the ground normal
    normalAverage[currentRay] = closestToGroundHit[currentRay].normal;
    
    //Offsets the ground normal by 90 degrees so it gets the slope and discards the roll.
    slopeAverage[currentRay] = Mathf.Atan2(normalAverage[currentRay].x, normalAverage[currentRay].y) * Mathf.Rad2Deg;

    Color debugRayColor = Color.cyan; 
    if (groundDistance[currentRay] < singleFramePosMin)
      debugRayColor = Color.red;
    if (debug)
			Debug.DrawRay(origin, direction, debugRayColor);
		
    bool has = false; 
    for (int i = 0; i < groundColliders.length; i++)
    {
      GroundCol g = (GroundCol)groundColliders[i];
      if (g.collider == currentGroundCollider[currentRay])
      {
        has = true;
        break;
      }
    }
    
    // Registers each newly touched surface once so its movement can be tracked from the next pass.
    if (!has && currentGroundCollider[currentRay] != null)
    {
      GroundCol g = new GroundCol();
      g.collider = currentGroundCollider[currentRay];
      g.previousPos = currentGroundCollider[currentRay].transform.position;
      g.deltaPos = Vector3.zero;
      groundColliders.Push(g);
    }
    
    
    currentRay += 1; //Calls next ray
  }
  
  public virtual bool IsGrounded()
  {
    return isGrounded;
  }
  
  public virtual float GetGroundDistance()
  {
    return avgGroundDistance;
  }
  
  public virtual float GetDeltaAngleRadians()
  {
    return deltaAngle * Mathf.Deg2Rad;
  }
}

[System.Serializable] public class GroundCol
{
  public Collider collider;
  public Vector3 deltaPos;
  public Vector3 previousPos;
}
