/*
 * Moves a butterfly model between child land points using its own velocity. Each LateUpdate
 * refreshes the rigidbodies of Affect Grass objects on a timer and measures ground distance with
 * CheckGround. It picks a new land point after a random wait, or when a rigidbody comes near the
 * current one, then integrates gravity, drag and flapping thrust. Nearby rigidbodies push it
 * sideways and force flapping; otherwise it steers toward the point in x, eases toward it in z and
 * holds a wavy target height. Facing, fly-animation weight and textures follow the result.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Butterfly : MonoBehaviour {
    public Transform[] landPoints;
    public Transform butterfly;
    public int currentLandPoint;
    public Vector2 changeLandPointEverySeconds = new Vector2(4, 8);
    float nextLandpointTime;
    public bool butterflyInLandPoint;
    public bool butterflyWasInLandPoint;
    public float landPointDistanceCheck = 0.3f;
    public AnimationClip idleAnimation;
    public AnimationClip flyAnimation;
    public float animationBlendTime;
    FloatSmoothDamp flyAnimationBlend;
    float takeOffTime;

    public bool fly;
    public bool isGrounded;
    public float groundDistance;
    public float groundCheckDistance = 0.1f;
    public float groundCheckRayOffset = 1f;
    public float landPointLength = 0.3f;
    Vector3 groundPoint;
    public float standHeight = 0.1f;

    public Vector3 velocity;

    public float flyPower = 12f;
    public float flyUpTargetSpeed = 1f;

    public float gravity = 5f;
    public float maxVerticalVelocity = 3f;
    public float cartoonGravity = 1f;
    public float flySideTargetSpeed = 2f;
    public float flyHeight = 2f;
    public float flyHeightWaveSize = 0.3f;
    public float flyHeightWaveSpeed = 2f;
    public float beginLandDistance = 1.2f;
    public float landDistance = 0.4f;
    public float sideDrag = 1f;
    public float friction = 10f;
    public float scareDistance = 1.5f;

    public float maxGroundDistance = 2f;

    public float maintainYPosition;
    public float flyVariationSpeed = 2.5f;
    public float flyVariationRange = 0.3f;
    public float flySpeedOffset = 0.2f;

    public int color;
    int currentColor;
    public Texture[] textures;
    public Texture[] texturesDOF;
    public Color[] colors;

    bool FG;
    bool currentFG;
    Vector3 defaultLocalScale;

    public bool debug;

    public Timer getRBTimer;
    Rigidbody[] rigidbodyList;

    public virtual void Start() {
        var landPointsList = new Array();
        // Land points and the model are found by child-name prefix; if no child starts with
        // "Butterfly", the inspector value of butterfly is kept.
        for (var i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).name.StartsWith("Land Point")) {
                landPointsList.push(transform.GetChild(i));
            }
            if (transform.GetChild(i).name.StartsWith("Butterfly")) {
                butterfly = transform.GetChild(i);
            }
        }
        landPoints = landPointsList.ToBuiltin(typeof(Transform)) as Transform[];
        flyAnimationBlend = new FloatSmoothDamp();
        // Idle on layer 0 and fly on layer 1, both enabled, so the fly weight set each LateUpdate
        // decides how much flying shows over idle.
        butterfly.GetComponent<Animation>()[idleAnimation.name].layer = 0;
        butterfly.GetComponent<Animation>()[flyAnimation.name].layer = 1;
        butterfly.GetComponent<Animation>()[idleAnimation.name].enabled = true;
        butterfly.GetComponent<Animation>()[flyAnimation.name].enabled = true;
        if (getRBTimer.every == 0) {
            getRBTimer.every = 2f;
        }
        // A random start phase keeps several butterflies from flapping in step.
        butterfly.GetComponent<Animation>()[flyAnimation.name].normalizedTime = Random.value;
        // Base scale for the 1.5× enlargement applied while z is above 1.
        defaultLocalScale = butterfly.localScale;
        GetRBs();
    }

    /// <summary>
    /// Takes the Rigidbody on the parent of every object tagged Affect Grass; an entry is null when
    /// that parent has none, and LateUpdate skips nulls.
    /// </summary>
    public virtual void GetRBs() {
        var affectGrass = GameObject.FindGameObjectsWithTag("Affect Grass");
        rigidbodyList = new Rigidbody[affectGrass.Length];
        for (var i = 0; i < rigidbodyList.Length; i++) {
            rigidbodyList[i] = affectGrass[i].transform.parent.GetComponent<Rigidbody>();
        }
    }

    public virtual void LateUpdate() {
        getRBTimer.Update();
        if (getRBTimer.current) {
            GetRBs();
        }
        CheckGround();
        // Objects with z above 1 are drawn 1.5 times larger and set FG, which switches the
        // material further down.
        if (transform.position.z > 1) {
            butterfly.localScale = defaultLocalScale * 1.5f;
            if (debug) {
                Debug.DrawRay(butterfly.position, Vector3.up);
            }
            FG = true;
        } else {
            FG = false;
        }
        var landPointChanged = false;
        // Detects the frame of arrival (false to true) so the stay time is drawn once per landing,
        // e.g. with (4, 8) it waits 4 to 8 seconds.
        if (butterflyInLandPoint && !butterflyWasInLandPoint) {
            landPointChanged = true;
        }
        butterflyWasInLandPoint = butterflyInLandPoint;
        if (landPointChanged) {
            nextLandpointTime = Time.time + Random.Range(changeLandPointEverySeconds.x, changeLandPointEverySeconds.y);
        }
        // RoundToInt(value × (n − 1)) gives the end indices half the chance of the others, e.g.
        // with 3 points: 25%, 50%, 25%. If the same index comes up, the butterfly is still there
        // and another pick happens next frame.
        if (butterflyInLandPoint && Time.time > nextLandpointTime) {
            currentLandPoint = Mathf.RoundToInt(Random.value * (landPoints.Length - 1));
            takeOffTime = Time.time;
        }
        // Checked after any re-pick, so a new target clears butterflyInLandPoint in the same
        // frame.
        if (Vector3.Distance(butterfly.position, landPoints[currentLandPoint].position) < landPointDistanceCheck) {
            butterflyInLandPoint = true;
        } else {
            butterflyInLandPoint = false;
        }
        // Any rigidbody within scareDistance of the target point forces a re-pick every frame it
        // stays there, possibly of the same point.
        for (var i = 0; i < rigidbodyList.Length; i++) {
            if (rigidbodyList[i] == null) {
                continue;
            }
            if (Vector3.Distance(rigidbodyList[i].position, landPoints[currentLandPoint].position) < scareDistance) {
                currentLandPoint = Mathf.RoundToInt(Random.value * (landPoints.Length - 1));
            }
        }
        if (groundDistance > standHeight) {
            velocity.y -= gravity * Time.deltaTime;
        }
        // Below standHeight the body eases toward ground + standHeight at 5 × deltaTime and
        // downward speed is cancelled; at exactly standHeight neither branch runs.
        if (groundDistance < standHeight) {
            var lerpToHeight = Mathf.Lerp(butterfly.position.y, groundPoint.y + standHeight, Time.deltaTime * 5f);
            butterfly.position = new Vector3(butterfly.position.x, lerpToHeight, butterfly.position.z);
            velocity.y = Mathf.Max(0, velocity.y);
        }
        float frictionMultiplier;
        if (isGrounded) {
            frictionMultiplier = friction;
        } else {
            frictionMultiplier = sideDrag;
        }
        // Horizontal speed decays at friction when grounded and sideDrag in the air; friction 10
        // at 60 fps removes about 17% per frame.
        velocity.x = Mathf.Lerp(velocity.x, 0, frictionMultiplier * Time.deltaTime);
        // Thrust only while climbing slower than flyUpTargetSpeed, which caps the flapping climb
        // rate near that value.
        if (fly && velocity.y < flyUpTargetSpeed) {
            velocity.y += flyPower * Time.deltaTime;
        }
        if (velocity.y < 0) {
            // Applied every frame, so a value above 1 compounds the fall until the clamp below
            // stops it.
            velocity.y *= cartoonGravity;
        }
        // Limits magnitude but keeps sign, e.g. −5 with maxVerticalVelocity 3 becomes −3.
        velocity.y = Mathf.Min(Mathf.Abs(velocity.y), maxVerticalVelocity) * Mathf.Sign(velocity.y);
        butterfly.position += velocity * Time.deltaTime;
        if (debug) {
            DebugUtility.DrawArrow(butterfly.position, velocity, Color.Lerp(Color.blue, Color.red, velocity.magnitude * 0.3f));
        }
        var affected = false;
        var affectedByMud = false;
        for (var i = 0; i < rigidbodyList.Length; i++) {
            if (rigidbodyList[i] == null) {
                continue;
            }
            // Each nearby rigidbody pushes the butterfly away in x, fully when it is more than 0.6
            // × flyHeight above the body and at a fifth otherwise, and forces flapping.
            if (Vector3.Distance(butterfly.position, rigidbodyList[i].position) < scareDistance) {
                affectedByMud = true;
                if (butterfly.position.y > rigidbodyList[i].position.y + flyHeight * 0.6f) {
                    velocity.x += flyPower * Time.deltaTime * Mathf.Sign(butterfly.position.x - rigidbodyList[i].position.x);
                } else {
                    velocity.x += flyPower * Time.deltaTime * 0.2f * Mathf.Sign(butterfly.position.x - rigidbodyList[i].position.x);
                }
                fly = true;
            }
        }
        // Homing runs only when not at the point and not pushed by a rigidbody; z eases toward the
        // point, and x distance chooses a target height above ground.
        if (!butterflyInLandPoint && !affectedByMud) {
            var landPointMoveLerp = Mathf.Lerp(butterfly.position.z, landPoints[currentLandPoint].position.z, Time.deltaTime);
            butterfly.position = new Vector3(butterfly.position.x, butterfly.position.y, landPointMoveLerp);
            var horizontalDistance = Mathf.Abs(butterfly.position.x - landPoints[currentLandPoint].position.x);
            var horizontalTargetFlyHeight = 0f;
            // Far away the height is flyHeight plus a sine wave; inside beginLandDistance it drops
            // linearly, e.g. flyHeight 2, beginLandDistance 1.2, distance 0.4 gives 2 − 0.8 = 1.2.
            if (horizontalDistance > beginLandDistance) {
                horizontalTargetFlyHeight = flyHeight + Mathf.Sin(Time.time * flyHeightWaveSpeed) * flyHeightWaveSize;
            }
            if (horizontalDistance <= beginLandDistance) {
                horizontalTargetFlyHeight = flyHeight - (beginLandDistance - horizontalDistance);
            }
            if (horizontalDistance > landDistance) {
                // Above maxGroundDistance the ray is ignored for height; it flaps to stay at
                // maintainYPosition, which CheckGround lowers by 0.4 per second.
                if (groundDistance > maxGroundDistance) {
                    if (butterfly.position.y + velocity.y < maintainYPosition + Mathf.Sin(Time.time * flyHeightWaveSpeed) * flyHeightWaveSize) {
                        fly = true;
                    } else {
                        fly = false;
                    }
                } else {
                    // Flaps while a look-ahead ground distance (5% of vertical velocity added,
                    // minus 0.4) is below the target height.
                    if (groundDistance + velocity.y * 0.05f - 0.4f < horizontalTargetFlyHeight) {
                        fly = true;
                    } else {
                        fly = false;
                    }
                }
                // Sideways thrust toward the point's x only while flapping and above a fifth of
                // the target height, capped at flySideTargetSpeed either way.
                if (groundDistance > horizontalTargetFlyHeight * 0.2f && fly) {
                    if (butterfly.position.x + velocity.x < landPoints[currentLandPoint].position.x && velocity.x < flySideTargetSpeed) {
                        velocity.x += flyPower * Time.deltaTime;
                    }
                    if (butterfly.position.x + velocity.x > landPoints[currentLandPoint].position.x && velocity.x > -flySideTargetSpeed) {
                        velocity.x -= flyPower * Time.deltaTime;
                    }
                }
            } else {
                // Within landDistance flapping stops so gravity settles it onto the point.
                fly = false;
            }
            Debug.DrawLine(new Vector3(butterfly.position.x - 0.5f, horizontalTargetFlyHeight, 0), new Vector3(butterfly.position.x + 0.5f, horizontalTargetFlyHeight, 0));
        }
        // An x speed of exactly 0.3 matches neither test and keeps the last facing.
        if (velocity.x < 0.3f) {
            var newLocalScaleX = -Mathf.Abs(butterfly.localScale.x);
            butterfly.localScale = new Vector3(newLocalScaleX, butterfly.localScale.y, butterfly.localScale.z);
        }
        if (velocity.x > 0.3f) {
            var newLocalScaleX = Mathf.Abs(butterfly.localScale.x);
            butterfly.localScale = new Vector3(newLocalScaleX, butterfly.localScale.y, butterfly.localScale.z);
        }
        if (!isGrounded) {
            flyAnimationBlend.target = 1;
        } else {
            flyAnimationBlend.target = 0;
        }
        // Speed swings around 1 + flySpeedOffset by flyVariationRange; defaults give 0.9 to 1.5.
        butterfly.GetComponent<Animation>()[flyAnimation.name].speed = 1f + Mathf.Sin(Time.time * flyVariationSpeed) * flyVariationRange + flySpeedOffset;
        flyAnimationBlend.time = animationBlendTime;
        flyAnimationBlend.SmoothDamp();
        butterfly.GetComponent<Animation>()[idleAnimation.name].weight = 1f;
        butterfly.GetComponent<Animation>()[flyAnimation.name].weight = flyAnimationBlend.current;
        // Material work runs only when color or FG changes; color is clamped to the last texture
        // index. Entering FG sets the shader, a texturesDOF texture and the glow color; the other
        // branch sets only the texture.
        if (currentColor != color || currentFG != FG) {
            currentColor = color;
            currentFG = FG;
            currentColor = Mathf.Min(textures.Length - 1, currentColor);
            if (currentFG) {
                butterfly.Find("Butterfly").GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Simple Unlit Alpha");
                butterfly.Find("Butterfly").GetComponent<Renderer>().material.SetTexture("_MainTex", texturesDOF[currentColor]);
                butterfly.Find("Body/Left Wing/Glow Item").gameObject.GetComponent<GlowItem>().color = colors[currentColor];
            } else {
                butterfly.Find("Butterfly").GetComponent<Renderer>().material.SetTexture("_MainTex", textures[currentColor]);
            }
        }
        if (debug) {
            Color landPointColor;
            if (butterflyInLandPoint) {
                landPointColor = Color.red;
            } else {
                landPointColor = Color.blue;
            }
            Debug.DrawLine(butterfly.position, landPoints[currentLandPoint].position, Color.gray);
            DebugUtility.DrawPoint(landPoints[currentLandPoint].position, 1.5f, landPointColor);
        }
    }

    public virtual void CheckGround() {
        isGrounded = false;
        // Casts 10 units down from groundCheckRayOffset above the model and keeps the nearest hit,
        // corrected to the model's height, so hits closer than the offset give negative distances;
        // no hits leaves Infinity.
        var hits = Physics.RaycastAll(butterfly.position + Vector3.up * groundCheckRayOffset, Vector3.down, 10);
        groundDistance = Mathf.Infinity;
        for (var i = 0; i < hits.Length; i++) {
            if (hits[i].distance - groundCheckRayOffset < groundDistance) {
                groundDistance = hits[i].distance - groundCheckRayOffset;
            }
        }
        // Within landPointLength in x of a land point, that point's height replaces the ray
        // result; with overlaps the last match wins.
        for (var i = 0; i < landPoints.Length; i++) {
            if (Mathf.Abs(butterfly.position.x - landPoints[i].position.x) < landPointLength) {
                groundDistance = butterfly.position.y - landPoints[i].position.y;
            }
        }
        // Grounded within groundCheckDistance + standHeight either side, e.g. 0.1 + 0.1 gives
        // |distance| < 0.2.
        if (Mathf.Abs(groundDistance) < groundCheckDistance + standHeight) {
            isGrounded = true;
        }
        groundPoint = butterfly.position - Vector3.up * groundDistance;
        if (debug) {
            Color groundColors;
            if (isGrounded) {
                groundColors = Color.green;
            } else {
                groundColors = Color.gray;
            }
            DebugUtility.DrawPoint(groundPoint, 1f, groundColors);
        }
        // Near ground the hover height tracks the current y; higher up it sinks 0.4 per second,
        // which the flying logic follows.
        if (groundDistance < maxGroundDistance) {
            maintainYPosition = butterfly.position.y;
        } else {
            maintainYPosition -= Time.deltaTime * 0.4f;
        }
    }
}
