/*
 * Spawns one copy of dropPrefab when Drop runs, either directly or through CharacterDestroy. The
 * Give*Potion methods first pick the potion prefab, loaded from Resources if it is not assigned.
 * They also record which potion type the spawned Potion component should receive.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class DropCollectibles : MonoBehaviour
{
	public GameObject dropPrefab;

	public bool prefabDropped;

	[Space(30f)]
	public Vector3 startVel;

	[Space(30f)]
	public GameObject potionPrefab;

	public GameObject applePrefab;

	public GameObject honeyPanelPrefab;

	public GameObject meatyBonePrefab;

	[Space(30f)]
	public bool isPotion;

	public PotionType potionType;

	[Space(30f)]
	public bool onDestroy;

	public DropCollectibles()
	{
		// The default launch velocity points straight up at 4 units per second.
		startVel = new Vector3(0f, 4f, 0f);
	}

	public virtual void Start()
	{
	}

	public virtual void GiveHealthPotion()
	{
		LoadResources();
		dropPrefab = potionPrefab;
		isPotion = true;
		potionType = PotionType.HealthPotion;
	}

	public virtual void GiveWingsPotion()
	{
		LoadResources();
		dropPrefab = potionPrefab;
		isPotion = true;
		potionType = PotionType.Wings;
	}

	public virtual void GiveFirePotion()
	{
		LoadResources();
		dropPrefab = potionPrefab;
		isPotion = true;
		potionType = PotionType.Fireball;
	}

	public virtual void Drop()
	{
		if (!prefabDropped)
		{
			// The flag is set before the prefab check, so a first call with no prefab still uses
			// up the single drop.
			prefabDropped = true;
			if (dropPrefab != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(dropPrefab);
				// Vector3.one offsets the spawn by one unit along each of x, y and z.
				gameObject.transform.position = base.transform.position + Vector3.one;
				Rigidbody dropBody = gameObject.GetComponentInChildren<Rigidbody>();
				if (dropBody != null)
				{
					dropBody.velocity = startVel;
				}
				if (isPotion)
				{
					gameObject.GetComponent<Potion>().potionType = potionType;
				}
			}
		}
	}

	public virtual void LoadResources()
	{
		if (potionPrefab == null)
		{
			potionPrefab = (UnityEngine.Resources.Load("Prefabs/Misc/Potion", typeof(GameObject)) as GameObject);
		}
	}

	public virtual void CharacterDestroy()
	{
		Drop();
	}

	public virtual void Main()
	{
	}
}
