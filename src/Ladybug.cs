/*
 * Drives a ladybug that hops between land points under its own simple physics. Start gathers the
 * land points, body parts and animation layers, and the rigidbodies of objects tagged "Affect
 * Grass". LateUpdate then runs one frame: CheckGround measures the ground first, velocity is
 * integrated from gravity, drag and fly thrust, and nearby grass rigidbodies push the bug
 * sideways. Once the wings-out clip has played, the bug steers toward the current land point. The
 * resulting velocity tilts the body, head and wings, and it sets the targets of four
 * FloatSmoothDamp blenders that become the clip weights.
 */
using System;

[Serializable]
public class Ladybug : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Rigidbody on the parent of each object tagged "Affect Grass"; entries may be null and are
	/// skipped wherever the list is read.
	/// </summary>
	private UnityEngine.Rigidbody[] rigidbodyList;
	/// <summary>
	/// Replaced in Start by every child whose name starts with "Land Point", in child order;
	/// LateUpdate indexes it directly, so at least one such child is needed.
	/// </summary>
	public UnityEngine.Transform[] landPoints;
	public UnityEngine.Transform ladybug;
	public int currentLandPoint = 0;
	/// <summary>
	/// Minimum (x) and maximum (y) seconds the bug stays on a land point before picking another.
	/// </summary>
	public UnityEngine.Vector2 changeLandPointEverySeconds = new UnityEngine.Vector2((float)4, (float)8);
	private float nextLandpointTime;
	public bool ladybugInLandPoint = false;
	/// <summary>
	/// Previous frame's ladybugInLandPoint, compared with it to detect the frame of arrival.
	/// </summary>
	public bool ladybugWasInLandPoint = false;
	public float landPointDistanceCheck = 0.3f;
	public UnityEngine.AnimationClip idleAnimation;
	public UnityEngine.AnimationClip flyAnimation;
	public UnityEngine.AnimationClip wingsOutAnimation;
	public UnityEngine.AnimationClip wingsInAnimation;
	public UnityEngine.AnimationClip fallAnimation;
	public float animationBlendTime;
	private FloatSmoothDamp flyAnimationBlend;
	private FloatSmoothDamp wingsOutAnimationBlend;
	private FloatSmoothDamp wingsInAnimationBlend;
	private FloatSmoothDamp fallAnimationBlend;
	/// <summary>
	/// Time.time of the last new land point pick; the wings-out blend window is measured from it.
	/// </summary>
	private float takeOffTime;
	public bool fly = false;
	public bool isGrounded = false;
	public float groundDistance = 0;
	public float groundCheckDistance = 0.1f;
	public float groundCheckRayOffset = 1;
	public float landPointLength = 0.3f;
	private UnityEngine.Vector3 groundPoint;
	public float standHeight = 0.1f;
	public UnityEngine.Vector3 velocity;
	public float flyPower = 12;
	public float flyUpTargetSpeed = 1;
	public float gravity = 5;
	public float maxVerticalVelocity = 3;
	public float cartoonGravity = 1;
	public float flySideTargetSpeed = 2;
	public float flyHeight = 2;
	public float flyHeightWaveSize = 0.3f;
	public float flyHeightWaveSpeed = 2;
	public float beginLandDistance = 1.2f;
	public float landDistance = 0.4f;
	public float sideDrag = 1;
	public float friction = 10;
	public bool readyToFly = false;
	public float scareDistance = 1.5f;
	public UnityEngine.Transform body;
	public UnityEngine.Transform head;
	public UnityEngine.Transform leftWing;
	public UnityEngine.Transform rightWing;
	public UnityEngine.Transform leftWingTop;
	public UnityEngine.Transform rightWingTop;
	public float bodyXIncline = 5;
	public float verticalIncline = 5;
	public float maxGroundDistance = 2;
	/// <summary>
	/// World y held while the bug is more than maxGroundDistance above ground; CheckGround
	/// maintains it.
	/// </summary>
	public float maintainYPosition;
	public virtual void  Start()
	{
		// The last direct child whose name starts with "Ladybug" becomes the animated bug.
		UnityScript.Lang.Array pointList = new UnityScript.Lang.Array();
		for (int a = 0; a < this.transform.childCount; a++)
		{
			if (this.transform.GetChild(a).name.StartsWith("Land Point"))
			{
				pointList.push(this.transform.GetChild(a));
			}
			if (this.transform.GetChild(a).name.StartsWith("Ladybug"))
			{
				this.ladybug = this.transform.GetChild(a);
			}
		}
		this.landPoints = pointList.ToBuiltin(typeof(UnityEngine.Transform)) as UnityEngine.Transform[];
		this.flyAnimationBlend = new FloatSmoothDamp();
		this.wingsOutAnimationBlend = new FloatSmoothDamp();
		this.wingsInAnimationBlend = new FloatSmoothDamp();
		this.fallAnimationBlend = new FloatSmoothDamp();
		// Idle is on layer 0, the wing clips on layer 1, and fly and fall on layer 2; all five
		// stay enabled and are mixed only through the weights set at the end of LateUpdate.
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.idleAnimation.name].layer = 0;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.flyAnimation.name].layer = 2;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsOutAnimation.name].layer = 1;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsInAnimation.name].layer = 1;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.fallAnimation.name].layer = 2;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.idleAnimation.name].enabled = true;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.flyAnimation.name].enabled = true;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsOutAnimation.name].enabled = true;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsInAnimation.name].enabled = true;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.fallAnimation.name].enabled = true;
		// Each tagged object must have a parent; the stored value is that parent's Rigidbody,
		// which may be null.
		UnityEngine.GameObject[] grassObjects = UnityEngine.GameObject.FindGameObjectsWithTag("Affect Grass");
		this.rigidbodyList = new UnityEngine.Rigidbody[grassObjects.Length];
		for (int b = 0; b < this.rigidbodyList.Length; b++)
		{
			this.rigidbodyList[b] = (UnityEngine.Rigidbody) grassObjects[b].transform.parent.gameObject.GetComponent(typeof(UnityEngine.Rigidbody));
		}
		// Body parts are looked up under the bug's first child, and a child starting with "Body"
		// is required there because the next loop reads body directly.
		UnityEngine.Transform bodyParent = this.ladybug.GetChild(0);
		for (int c = 0; c < bodyParent.childCount; c++)
		{
			if (bodyParent.GetChild(c).name.StartsWith("Body"))
			{
				this.body = bodyParent.GetChild(c);
				break;
			}
		}
		// The "Wing Top" prefixes are tested before the shorter "Left Wing" and "Right Wing" ones,
		// since "Left Wing Top" also starts with "Left Wing" and would otherwise be taken as the
		// lower wing.
		for (int d = 0; d < this.body.childCount; d++)
		{
			if (this.body.GetChild(d).name.StartsWith("Head"))
			{
				this.head = this.body.GetChild(d);
			}
			else if (this.body.GetChild(d).name.StartsWith("Left Wing Top"))
			{
				this.leftWingTop = this.body.GetChild(d);
			}
			else if (this.body.GetChild(d).name.StartsWith("Right Wing Top"))
			{
				this.rightWingTop = this.body.GetChild(d);
			}
			else if (this.body.GetChild(d).name.StartsWith("Left Wing"))
			{
				this.leftWing = this.body.GetChild(d);
			}
			else if (this.body.GetChild(d).name.StartsWith("Right Wing"))
			{
				this.rightWing = this.body.GetChild(d);
			}
		}
	}

	public virtual void  LateUpdate()
	{
		// Must run first: groundDistance, groundPoint, isGrounded and maintainYPosition feed
		// everything below.
		this.CheckGround();
		// The in-point flag read here was set further down on the previous frame, so arrival is
		// detected one frame late; landPointEnter starts the stay timer and restarts the wings-in
		// clip.
		bool landPointEnter = false;
		if (this.ladybugInLandPoint && !this.ladybugWasInLandPoint)
		{
			landPointEnter = true;
		}
		this.ladybugWasInLandPoint = this.ladybugInLandPoint;
		if (landPointEnter)
		{
			this.nextLandpointTime = UnityEngine.Time.time + UnityEngine.Random.Range(this.changeLandPointEverySeconds.x, this.changeLandPointEverySeconds.y);
		}
		// Once the stay time has passed, a new point is drawn every frame while the bug is still
		// on the current one, so drawing the same index again just retries next frame.
		if (this.ladybugInLandPoint && !(UnityEngine.Time.time <= this.nextLandpointTime))
		{
			// With 3 points, Random.value * 2 lies in [0, 2], and rounding gives index 0 or 2 with
			// half the chance of index 1.
			this.currentLandPoint = UnityEngine.Mathf.RoundToInt(UnityEngine.Random.value * (this.landPoints.Length - 1));
			this.takeOffTime = UnityEngine.Time.time;
		}
		if (UnityEngine.Vector3.Distance(this.ladybug.position, this.landPoints[this.currentLandPoint].position) >= this.landPointDistanceCheck)
		{
			this.ladybugInLandPoint = false;
		}
		else
		{
			this.ladybugInLandPoint = true;
		}
		// Any grass rigidbody within scareDistance of the target point forces a redraw, once per
		// such body, and a redraw can give the same point.
		for (int a = 0; a < this.rigidbodyList.Length; a++)
		{
			UnityEngine.Rigidbody rb = this.rigidbodyList[a];
			if (rb == null)
			{
				continue;
			}
			if (!(UnityEngine.Vector3.Distance(rb.position, this.landPoints[this.currentLandPoint].position) >= this.scareDistance))
			{
				this.currentLandPoint = UnityEngine.Mathf.RoundToInt(UnityEngine.Random.value * (this.landPoints.Length - 1));
			}
		}
		// Above standHeight gravity pulls the bug down. Below it, the bug is eased up toward
		// groundPoint.y + standHeight by deltaTime * 5 of the gap, and downward velocity is
		// cancelled.
		if (this.groundDistance > this.standHeight)
		{
			this.velocity.y -= this.gravity * UnityEngine.Time.deltaTime;
		}
		if (this.groundDistance < this.standHeight)
		{
			float restY = UnityEngine.Mathf.Lerp(this.ladybug.position.y, this.groundPoint.y + this.standHeight, UnityEngine.Time.deltaTime * 5);
			UnityEngine.Vector3 restPosition = this.ladybug.position;
			restPosition.y = restY;
			this.ladybug.position = restPosition;
			this.velocity.y = UnityEngine.Mathf.Max(0, this.velocity.y);
		}
		float drag = default(float);
		if (this.isGrounded)
		{
			drag = this.friction;
		}
		else
		{
			drag = this.sideDrag;
		}
		// With the default friction 10 at 60 fps, about 17% of the x speed is removed per frame on
		// the ground; with sideDrag 1, about 1.7% is removed in the air.
		this.velocity.x = UnityEngine.Mathf.Lerp(this.velocity.x, 0, drag * UnityEngine.Time.deltaTime);
		if (this.fly && !(this.velocity.y >= this.flyUpTargetSpeed))
		{
			this.velocity.y += this.flyPower * UnityEngine.Time.deltaTime;
		}
		// Falling speed is multiplied by cartoonGravity every frame, so values above 1 compound;
		// the default 1 changes nothing.
		if (!(this.velocity.y >= 0))
		{
			this.velocity.y *= this.cartoonGravity;
		}
		// Clamps vertical speed to maxVerticalVelocity and keeps its sign: -5 becomes -3 with the
		// default cap.
		this.velocity.y = UnityEngine.Mathf.Min(UnityEngine.Mathf.Abs(this.velocity.y), this.maxVerticalVelocity) * UnityEngine.Mathf.Sign(this.velocity.y);
		this.ladybug.position += this.velocity * UnityEngine.Time.deltaTime;
		DebugUtility.DrawArrow(this.ladybug.position, this.velocity, UnityEngine.Color.Lerp(UnityEngine.Color.blue, UnityEngine.Color.red, this.velocity.magnitude * 0.3f));
		bool scared = false;
		bool fleeing = false;
		// Each grass rigidbody within scareDistance pushes the bug away along x and turns on
		// thrust. The push is full flyPower when the bug is more than 0.6 * flyHeight above the
		// body, and one fifth of that otherwise.
		for (int b = 0; b < this.rigidbodyList.Length; b++)
		{
			UnityEngine.Rigidbody rb = this.rigidbodyList[b];
			if (rb == null)
			{
				continue;
			}
			if (!(UnityEngine.Vector3.Distance(this.ladybug.position, rb.position) >= this.scareDistance))
			{
				scared = true;
				if (this.ladybug.position.y > rb.position.y + this.flyHeight * 0.6f)
				{
					this.velocity.x += this.flyPower * UnityEngine.Time.deltaTime * UnityEngine.Mathf.Sign(this.ladybug.position.x - rb.position.x);
				}
				else
				{
					this.velocity.x += this.flyPower * UnityEngine.Time.deltaTime * 0.2f * UnityEngine.Mathf.Sign(this.ladybug.position.x - rb.position.x);
				}
				this.fly = true;
			}
		}
		// Steering runs only off a point and unscared. Before it starts, fleeing holds until the
		// wings-out clip's time passes its length, and then readyToFly is set; being on a point or
		// scared clears readyToFly again.
		if (!this.ladybugInLandPoint && !scared)
		{
			if (this.readyToFly)
			{
				float zPosition = UnityEngine.Mathf.Lerp(this.ladybug.position.z, this.landPoints[this.currentLandPoint].position.z, UnityEngine.Time.deltaTime);
				UnityEngine.Vector3 flyPosition = this.ladybug.position;
				flyPosition.z = zPosition;
				this.ladybug.position = flyPosition;
				float sideDist = UnityEngine.Mathf.Abs(this.ladybug.position.x - this.landPoints[this.currentLandPoint].position.x);
				float targetHeight = default(float);
				// Far from the point, the target height above ground is flyHeight plus a sine bob;
				// within beginLandDistance it drops linearly. For example, flyHeight 2,
				// beginLandDistance 1.2 and a side distance of 0.6 give 1.4.
				if (sideDist > this.beginLandDistance)
				{
					targetHeight = this.flyHeight + UnityEngine.Mathf.Sin(UnityEngine.Time.time * this.flyHeightWaveSpeed) * this.flyHeightWaveSize;
				}
				if (sideDist <= this.beginLandDistance)
				{
					targetHeight = this.flyHeight - (this.beginLandDistance - sideDist);
				}
				if (sideDist <= this.landDistance)
				{
					this.fly = false;
				}
				else
				{
					// High above ground, height is held against maintainYPosition plus the same
					// bob, and the raw, unscaled velocity.y is added as a lookahead.
					if (this.groundDistance > this.maxGroundDistance)
					{
						if (this.ladybug.position.y + this.velocity.y < this.maintainYPosition + UnityEngine.Mathf.Sin(UnityEngine.Time.time * this.flyHeightWaveSpeed) * this.flyHeightWaveSize)
						{
							this.fly = true;
						}
						else
						{
							this.fly = false;
						}
					}
					else
					{
						// Thrust is on while the predicted ground distance (current plus 0.05 *
						// velocity.y, minus a 0.4 margin) is below targetHeight.
						if (this.groundDistance + this.velocity.y * 0.05f - 0.4f < targetHeight)
						{
							this.fly = true;
						}
						else
						{
							this.fly = false;
						}
					}
					// Sideways thrust needs the bug above 20% of targetHeight with thrust on. It
					// pushes velocity.x toward the target x, up to flySideTargetSpeed, judged from
					// position plus velocity.x.
					if (this.groundDistance > targetHeight * 0.2f)
					{
						if (this.fly)
						{
							if (!(this.ladybug.position.x + this.velocity.x >= this.landPoints[this.currentLandPoint].position.x) && !(this.velocity.x >= this.flySideTargetSpeed))
							{
								this.velocity.x += this.flyPower * UnityEngine.Time.deltaTime;
							}
							if (!(this.ladybug.position.x + this.velocity.x <= this.landPoints[this.currentLandPoint].position.x) && !(this.velocity.x <= -this.flySideTargetSpeed))
							{
								this.velocity.x -= this.flyPower * UnityEngine.Time.deltaTime;
							}
						}
					}
				}
				UnityEngine.Debug.DrawLine(new UnityEngine.Vector3(this.ladybug.position.x - 0.5f, targetHeight, 0f), new UnityEngine.Vector3(this.ladybug.position.x + 0.5f, targetHeight, 0f));
			}
			else
			{
				fleeing = true;
				if (!(this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsOutAnimation.name].time <= this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsOutAnimation.name].length))
				{
					this.readyToFly = true;
				}
			}
		}
		else
		{
			this.readyToFly = false;
		}
		// Facing follows the sign of localScale.x with a dead zone: it turns negative below -0.3
		// and positive above 0.3, and in between the last facing is kept.
		if (!(this.velocity.x >= -0.3f))
		{
			float flippedScaleX = -UnityEngine.Mathf.Abs(this.ladybug.localScale.x);
			UnityEngine.Vector3 flippedScale = this.ladybug.localScale;
			flippedScale.x = flippedScaleX;
			this.ladybug.localScale = flippedScale;
		}
		if (!(this.velocity.x <= 0.3f))
		{
			float forwardScaleX = UnityEngine.Mathf.Abs(this.ladybug.localScale.x);
			UnityEngine.Vector3 forwardScale = this.ladybug.localScale;
			forwardScale.x = forwardScaleX;
			this.ladybug.localScale = forwardScale;
		}
		// These tilts run in LateUpdate, after the frame's animation. The body leans velocity.x *
		// bodyXIncline degrees, signed by facing, so velocity.x 2 facing right gives -10. Body,
		// head and right wing parts turn by -velocity.y * verticalIncline, and the left wing parts
		// turn the opposite way.
		this.body.RotateAround(this.body.position, UnityEngine.Vector3.forward, this.velocity.x * -UnityEngine.Mathf.Sign(this.ladybug.localScale.x) * this.bodyXIncline);
		this.body.RotateAround(this.body.position, UnityEngine.Vector3.forward, -this.velocity.y * this.verticalIncline);
		this.head.RotateAround(this.head.position, UnityEngine.Vector3.forward, -this.velocity.y * this.verticalIncline);
		this.leftWing.RotateAround(this.leftWing.position, UnityEngine.Vector3.forward, this.velocity.y * this.verticalIncline);
		this.leftWingTop.RotateAround(this.leftWingTop.position, UnityEngine.Vector3.forward, this.velocity.y * this.verticalIncline);
		this.rightWing.RotateAround(this.rightWing.position, UnityEngine.Vector3.forward, -this.velocity.y * this.verticalIncline);
		this.rightWingTop.RotateAround(this.rightWingTop.position, UnityEngine.Vector3.forward, -this.velocity.y * this.verticalIncline);
		if (!(UnityEngine.Time.time <= this.takeOffTime) && !(UnityEngine.Time.time >= this.takeOffTime + this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsOutAnimation.name].length - this.animationBlendTime))
		{
			this.wingsOutAnimationBlend.target = 1;
		}
		else
		{
			this.wingsOutAnimationBlend.target = 0;
		}
		// These fly and fall targets are overwritten below. In the end, fly is 1 exactly when fly
		// is set, and fall is 1 exactly when the bug neither flies nor is grounded.
		if (!(UnityEngine.Time.time <= this.takeOffTime) && !this.ladybugInLandPoint)
		{
			if (this.fly)
			{
				this.flyAnimationBlend.target = 1;
				this.fallAnimationBlend.target = 0;
			}
			else
			{
				this.fallAnimationBlend.target = 1;
				this.flyAnimationBlend.target = 0;
			}
		}
		else
		{
			this.flyAnimationBlend.target = 0;
			this.fallAnimationBlend.target = 0;
		}
		if (!this.isGrounded && !this.fly)
		{
			this.fallAnimationBlend.target = 1;
		}
		if (!this.fly && this.isGrounded)
		{
			this.fallAnimationBlend.target = 0;
		}
		if (this.fly)
		{
			this.flyAnimationBlend.target = 1;
			this.fallAnimationBlend.target = 0;
		}
		else
		{
			this.flyAnimationBlend.target = 0;
		}
		// The wings-in clip restarts at arrival and blends out once its time passes length minus
		// animationBlendTime.
		if (landPointEnter)
		{
			this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsInAnimation.name].time = 0;
			this.wingsInAnimationBlend.target = 1;
		}
		if (!(this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsInAnimation.name].time <= this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsInAnimation.name].length - this.animationBlendTime))
		{
			this.wingsInAnimationBlend.target = 0;
		}
		// Outside fleeing, the wings-out time is reset to 0, so the readyToFly test sees the clip
		// play from its start on the next flight. The check below still blends it out near its
		// end, even while fleeing.
		if (fleeing)
		{
			this.wingsOutAnimationBlend.target = 1;
		}
		else
		{
			this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsOutAnimation.name].time = 0;
		}
		if (!(this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsOutAnimation.name].time <= this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsOutAnimation.name].length - this.animationBlendTime))
		{
			this.wingsOutAnimationBlend.target = 0;
		}
		// Blend durations are copied in every frame before the blenders advance, so changes to
		// animationBlendTime take effect immediately.
		this.flyAnimationBlend.time = this.animationBlendTime;
		this.wingsOutAnimationBlend.time = this.animationBlendTime;
		this.wingsInAnimationBlend.time = this.animationBlendTime;
		this.fallAnimationBlend.time = this.animationBlendTime;
		this.flyAnimationBlend.SmoothDamp();
		this.wingsOutAnimationBlend.SmoothDamp();
		this.wingsInAnimationBlend.SmoothDamp();
		this.fallAnimationBlend.SmoothDamp();
		// Idle always has full weight on layer 0, with the blended clips on layers 1 and 2
		// weighted over it.
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.idleAnimation.name].weight = 1;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.flyAnimation.name].weight = this.flyAnimationBlend.current;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsOutAnimation.name].weight = this.wingsOutAnimationBlend.current;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.wingsInAnimation.name].weight = this.wingsInAnimationBlend.current;
		this.ladybug.GetComponent<UnityEngine.Animation>()[this.fallAnimation.name].weight = this.fallAnimationBlend.current;
		UnityEngine.Color color = default(UnityEngine.Color);
		if (this.ladybugInLandPoint)
		{
			color = UnityEngine.Color.red;
		}
		else
		{
			color = UnityEngine.Color.blue;
		}
		UnityEngine.Debug.DrawLine(this.ladybug.position, this.landPoints[this.currentLandPoint].position, UnityEngine.Color.gray);
		DebugUtility.DrawPoint(this.landPoints[this.currentLandPoint].position, 1.5f, color);
	}

	/// <summary>
	/// Computes groundDistance, groundPoint and isGrounded, and updates maintainYPosition.
	/// </summary>
	public virtual    void  CheckGround()
	{
		this.isGrounded = false;
		// Casts a 10-unit ray down from groundCheckRayOffset above the bug. The nearest hit
		// distance minus the offset becomes groundDistance, or Infinity with no hit; offset 1 and
		// a hit at 1.3 give 0.3.
		UnityEngine.RaycastHit[] hits = UnityEngine.Physics.RaycastAll(this.ladybug.position + UnityEngine.Vector3.up * this.groundCheckRayOffset, UnityEngine.Vector3.down, 10f);
		this.groundDistance = UnityEngine.Mathf.Infinity;
		for (int a = 0; a < hits.Length; a++)
		{
			if (!(hits[a].distance - this.groundCheckRayOffset >= this.groundDistance))
			{
				this.groundDistance = hits[a].distance - this.groundCheckRayOffset;
			}
		}
		// A land point within landPointLength horizontally replaces the ray result with the plain
		// y difference, which can be negative; if several qualify, the last one wins.
		for (int b = 0; b < this.landPoints.Length; b++)
		{
			if (!(UnityEngine.Mathf.Abs(this.ladybug.position.x - this.landPoints[b].position.x) >= this.landPointLength))
			{
				this.groundDistance = this.ladybug.position.y - this.landPoints[b].position.y;
			}
		}
		// The tolerance works on the absolute distance, 0.2 with the defaults, so slightly below
		// the point also counts as grounded.
		if (UnityEngine.Mathf.Abs(this.groundDistance) < this.groundCheckDistance + this.standHeight)
		{
			this.isGrounded = true;
		}
		this.groundPoint = this.ladybug.position - UnityEngine.Vector3.up * this.groundDistance;
		UnityEngine.Color color = default(UnityEngine.Color);
		if (this.isGrounded)
		{
			color = UnityEngine.Color.green;
		}
		else
		{
			color = UnityEngine.Color.gray;
		}
		DebugUtility.DrawPoint(this.groundPoint, 1, color);
		// maintainYPosition follows the bug's y while ground is within maxGroundDistance, and
		// otherwise sinks 0.4 units per second, so a bug over a drop slowly descends.
		if (!(this.groundDistance >= this.maxGroundDistance))
		{
			this.maintainYPosition = this.ladybug.position.y;
		}
		else
		{
			this.maintainYPosition -= UnityEngine.Time.deltaTime * 0.4f;
		}
	}
}
