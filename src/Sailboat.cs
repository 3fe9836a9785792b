/*
 * Runs a sailboat over water. When the water check point lies in the WaterArea, it bobs
 * boatTarget's world y on a sine wave. While the player stands in moveBounds, it raises sail
 * speed, applies sailForce and advances boatTarget along x. Start resolves missing references by
 * searching children first, then named objects. GetRBs refreshes rbs on the timer. FixedUpdate
 * carries bodies inside the "Inside Boat" box along x with the boat.
 */
using System;
using UnityEngine;

[Serializable]
public class Sailboat : MonoBehaviour
{
	public GameObject player;

	public string playerTag;

	public Bounds moveBounds;

	public Timer getTimer;

	public IsWorldPosition boatTarget;

	public float boatTargetY;

	public float minTideWaveHeight;

	public float tideWaveFreq;

	public float maxTideWaveHeight;

	public float maxTideWaveSpeed;

	public float sailSpeed;

	public FloatLerp currentSailSpeed;

	public BoxCollider inBoatBounds;

	public Rigidbody[] rbs;

	public Rigidbody rb;

	public Vector3 prevPos;

	public float moveWBoat;

	public WaterArea waterArea;

	public Vector3 checkWaterOffset;

	public bool inWater;

	public ConstantForce sail;

	public Vector3 sailForce;

	public AudioSource[] sailAudio;

	public ToggleBoolean sailing;

	public Sailboat()
	{
		playerTag = "Player";
		minTideWaveHeight = 0.2f;
		tideWaveFreq = 1f;
		maxTideWaveHeight = 1f;
		maxTideWaveSpeed = 3f;
		moveWBoat = 0.7f;
	}

	public virtual void GetPlayer()
	{
		player = GameObject.FindGameObjectWithTag(playerTag);
	}

	public virtual void GetRBs()
	{
		rbs = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
	}

	public virtual void Start()
	{
		sail = (ConstantForce)GetComponentInChildren(typeof(ConstantForce));
		waterArea = UnityEngine.Object.FindObjectOfType<WaterArea>();
		rb = (Rigidbody)GetComponentInChildren(typeof(Rigidbody));
		// A zero interval falls back to refreshing every 3 seconds.
		if (getTimer.every == 0)
		{
			getTimer.every = 3f;
		}
		this.GetPlayer();
		if (boatTarget == null)
		{
			boatTarget = (IsWorldPosition)GetComponentInChildren(typeof(IsWorldPosition));
			if (boatTarget == null)
			{
				GameObject boatTargetObject = GameObject.Find("Boat Target");
				if (boatTargetObject != null)
				{
					boatTarget = (IsWorldPosition)boatTargetObject.GetComponent(typeof(IsWorldPosition));
				}
			}
		}
		if (boatTarget != null)
		{
			// Captured once as the rest height that the bobbing oscillates around.
			boatTargetY = boatTarget.transform.position.y;
		}
		if (inBoatBounds == null)
		{
			Transform transform = this.transform.Find("Inside Boat");
			if (transform != null)
			{
				inBoatBounds = (BoxCollider)transform.GetComponent(typeof(BoxCollider));
			}
		}
		// A zero lerp speed falls back to 3.
		if (currentSailSpeed.speed == 0)
		{
			currentSailSpeed.speed = 3f;
		}
	}

	public virtual void Update()
	{
		inWater = false;
		if (waterArea != null && waterArea.IsPointInWater(transform.position + checkWaterOffset))
		{
			inWater = true;
		}
		getTimer.Update();
		if (getTimer.current)
		{
			// The player is looked up again only when lost, while rigidbodies are refreshed on
			// every tick.
			if (player == null)
			{
				this.GetPlayer();
			}
			this.GetRBs();
		}
		if (inWater)
		{
			if (boatTarget != null)
			{
				float speed = Mathf.Abs(rb.velocity.x);
				// Amplitude grows with horizontal speed, capped at maxTideWaveSpeed. With defaults
				// and an x speed of 1.5, waveHeight is 0.5, giving a sine amplitude of 0.7; any
				// speed of 3 or more gives 1.2.
				float waveHeight = Mathf.Min(speed, maxTideWaveSpeed) / maxTideWaveSpeed;
				waveHeight *= maxTideWaveHeight;
				boatTarget.worldPosition.y = boatTargetY + Mathf.Sin(Time.time * tideWaveFreq) * (minTideWaveHeight + waveHeight);
			}
			Vector3 savedCenter = default(Vector3);
			// Reset each frame so sailing stops unless the player is found in bounds this frame.
			currentSailSpeed.target = 0;
			sail.force = Vector3.zero;
			sailing.current = false;
			if (player != null)
			{
				savedCenter = moveBounds.center;
				// moveBounds is stored relative to the boat. It is shifted to world space for the
				// test and restored afterwards so the offset does not pile up across frames.
				moveBounds.center = moveBounds.center + transform.position;
				if (moveBounds.Contains(player.transform.position))
				{
					currentSailSpeed.target = sailSpeed;
					sail.force = sailForce;
					sailing.current = true;
				}
				moveBounds.center = savedCenter;
			}
			sailing.Update();
			// Plays a random sail clip once, on the frame sailing turns on.
			if (sailing.toggledTrue && sailAudio != null && sailAudio.Length > 0)
			{
				sailAudio[(int)(UnityEngine.Random.value * sailAudio.Length)].Play();
			}
			currentSailSpeed.Lerp();
			if (boatTarget != null)
			{
				// Advances by current speed per second, e.g. a speed of 2 at 60 frames per second
				// moves the target about 0.033 along x per frame.
				boatTarget.worldPosition.x = boatTarget.worldPosition.x + currentSailSpeed.current * Time.deltaTime;
			}
		}
	}

	public virtual void FixedUpdate()
	{
		// The boat's movement since the previous physics step, which carried bodies follow.
		Vector3 boatDelta = transform.position - prevPos;
		prevPos = transform.position;
		if (inBoatBounds != null)
		{
			// Reapplied every step so the box only serves as a containment test and never pushes
			// bodies.
			inBoatBounds.isTrigger = true;
			inBoatBounds.contactOffset = 0.001f;
			for (int i = 0; i < rbs.Length; i++)
			{
				if (rbs[i] == null)
				{
					continue;
				}
				// Bodies tagged "Tornado" are never carried.
				if (rbs[i].tag == "Tornado")
				{
					continue;
				}
				if (inBoatBounds.bounds.Contains(rbs[i].transform.position) && rbs[i] != rb)
				{
					// Bodies follow only a fraction of the boat's x movement: with moveWBoat 0.7,
					// a boat step of 1 moves them 0.7.
					float newX = rbs[i].transform.position.x + boatDelta.x * moveWBoat;
					Vector3 position = rbs[i].transform.position;
					position.x = newX;
					rbs[i].transform.position = position;
				}
			}
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}
}
