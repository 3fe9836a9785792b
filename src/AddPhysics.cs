/*
 * Swaps this object into a freshly spawned physics prefab. The swap fires when a watched Health
 * drops below a fraction of its maximum, or when the tagged player stands inside a box. The swap
 * disables or destroys listed behaviours and enables others. It then parents this object under the
 * new instance, sets friction, scale, layer and collider, and gives the body a partly random push
 * and spin. Finally it removes this component, so the swap happens once.
 */
using UnityEngine;

[System.Serializable]
public class AddPhysics : MonoBehaviour
{

	public GameObject physicsPrefab;
	public GameObject physicsPrefabInstance;
	public bool addPhysics;
	public bool removeCollider;

	public Vector3 applyForce;
	public Vector3 applyForceRnd;
	public Vector3 applyTorque;
	public Vector3 applyTorqueRnd;
	public MonoBehaviour[] destroyMonoBehaviours;
	public MonoBehaviour[] enableMonoBehaviours;

	[Space(50)]
	public bool setFriction;
	public float ff_newFriction;
	public float sfdrag_drag;
	public float sfdrap_minSpeed;

	[Space(50)]
	public bool autoFindClosestHealth;
	public Health applyOnHealth;
	public float applyOnHealthNormalized;

	[Space(50)]
	public string playerTag = "Player";
	public GameObject player;
	public bool applyOnBounds;
	public Bounds bounds;
	public bool centerBounds;
	public Timer getTimer;
	public bool addQuake;
	public bool addQuakeBig;

	[Space(50)]
	public bool wScaleUseEditor;
	public Vector3 wScale = Vector3.one;

	public bool setLayer;
	public int layer;

	//setting
	[Space(50)]
	public bool linkDestroyToThis;

	//GETS

	public virtual void GetPlayer()
	{
		player = GameObject.FindGameObjectWithTag(playerTag);
	}

	//STARTS
	public virtual void Start()
	{
		if (autoFindClosestHealth)
		{
			// Picks the Health nearest to this object across the whole scene. last starts at
			// infinity, so the first one found always wins the first comparison. With no Health in
			// the scene, applyOnHealth keeps its inspector value.
			Health[] healths = FindObjectsOfType<Health>();
			float val = 0;
			float last = float.PositiveInfinity;
			for (int i = 0; i < healths.Length; i++)
			{
				val = Vector3.Distance(transform.position, healths[i].transform.position);
				if (val < last)
				{
					applyOnHealth = healths[i];
					last = val;
				}
			}
		}

		if (getTimer.every == 0) getTimer.every = 2f;
	}

	//UPDATES
	public virtual void LateUpdate()
	{
		if (applyOnHealth != null)
		{
			// This is the remaining health as a fraction. For example, 30 of 100 gives 0.3, which
			// triggers the swap when applyOnHealthNormalized is 0.5.
			float hp = (applyOnHealth.health / applyOnHealth.maxHealth);
			if (hp < applyOnHealthNormalized)
			{
				if (physicsPrefabInstance == null)
				{
					addPhysics = true;
				}
			}
		}


		getTimer.Update();
		if (getTimer.current) GetPlayer();
		if (player != null)
		{
			Vector3 bCenter = bounds.center;
			// With centerBounds the box is treated as relative to this object. The original center
			// is saved above and restored below, so the offset is not added again every frame.
			if (centerBounds) bounds.center = bounds.center + transform.position;

			if (bounds.Contains(player.transform.position))
			{
				addPhysics = true;
				if (addQuake)
				{
					Shakiness s = (Shakiness)Camera.main.transform.parent.GetComponent(typeof(Shakiness));
					if (s != null) s.lowQuake = true;
				}
				if (addQuakeBig)
				{
					Shakiness s = (Shakiness)Camera.main.transform.parent.GetComponent(typeof(Shakiness));
					if (s != null) s.highQuake = true;
				}
			}

			bounds.center = bCenter;


		}

		if (addPhysics)
		{
			// A spawned instance blocks any second swap, even while addPhysics keeps getting set
			// by the checks above.
			if (physicsPrefabInstance == null)
			{
				addPhysics = false;


				for (int i = 0; i < destroyMonoBehaviours.Length; i++)
				{
					if (destroyMonoBehaviours[i] == null) continue;
					destroyMonoBehaviours[i].enabled = false;
					Destroy(destroyMonoBehaviours[i]);
				}
				for (int i = 0; i < enableMonoBehaviours.Length; i++)
				{
					if (enableMonoBehaviours[i] == null) continue;
					enableMonoBehaviours[i].enabled = true;
				}

				physicsPrefabInstance = Instantiate(physicsPrefab);
				physicsPrefabInstance.transform.position = transform.position;

				
				transform.parent = physicsPrefabInstance.transform;

				if (linkDestroyToThis)
				{
					LinkedDestroy ld = physicsPrefabInstance.AddComponent<LinkedDestroy>();
					ld.otherObject = gameObject;
				}

				if (setFriction)
				{
					ForceFriction ff = physicsPrefabInstance.GetComponentInChildren<ForceFriction>();
					StopFrictionDrag sfd = physicsPrefabInstance.GetComponentInChildren<StopFrictionDrag>();
					ff.friction = ff_newFriction;
					sfd.stopDragFriction = sfdrag_drag;
					sfd.minSpeed = sfdrap_minSpeed;
				}
				// The object is unparented while the scale is set, so wScale is applied with no
				// parent. Reparenting afterwards keeps that world scale.
				transform.parent = null;

				if (wScaleUseEditor) wScale = transform.localScale;
				transform.localScale = wScale;

				transform.parent = physicsPrefabInstance.transform;


				Rigidbody rb = physicsPrefabInstance.GetComponent<Rigidbody>();
				// Random.insideUnitSphere is scaled per axis by the random vector. For example,
				// applyForceRnd (0,10,0) adds between -10 and +10 to the y force.
				rb.AddForce(applyForce + Vector3.Scale(Random.insideUnitSphere, applyForceRnd));
				rb.AddTorque(applyTorque + Vector3.Scale(Random.insideUnitSphere, applyTorqueRnd));
				if (setLayer) physicsPrefabInstance.layer = layer;

				if (removeCollider)
				{
					Collider col = physicsPrefabInstance.GetComponent<Collider>();
					Destroy(col);
				}

				// Only this component is removed; the object itself stays on as a child of the
				// physics instance.
				Destroy(this);
			}
		}
	}

	public virtual void OnDrawGizmosSelected()
	{

	}
}
