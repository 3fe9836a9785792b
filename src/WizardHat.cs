/*
 * Hat that takes effect once it has a parent. It recolours the parent's GlowItem, collects the
 * parent's children named with Hair, locks the player's punch in favour of fireballs, shows itself
 * with a puff and sets hasFireball. It then pulls the hair toward a shrink point every frame. When
 * the player's Hurt toggles, it undoes these changes and destroys itself.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class WizardHat : MonoBehaviour
{
	public GlowItem glow;
	public Color glowColor;
	public Color glowDefColor;
	[Space(30)]
	public bool putOn;
	public Transform[] hairLocks;
	public float shrinkAmount = 0.2f;
	public Vector3 shrinkCenterOffset;
	public Transform useOtherHairShrinkCenter;
	[Space(30)]
	public string playerTag = "Player";
	public GameObject player;
	[Space(30)]
	public MeleeAttack attack;
	public Hurt hurt;
	public SideMovement movement;
	[Space(30)]
	public Renderer hatRend;
	[Space(30)]
	public GameObject putOnPuffPrefab;
	public AudioSource puffSound;
	[Space(30)]
	public HoldGlobalValues globalValues;
	public string globalValuesName = "Hold Global Values";
	
	public virtual void Start()
	{
		hatRend = GetComponentInChildren<Renderer>();
		var foundObj = GameObject.Find(globalValuesName);
		if(foundObj != null)
			globalValues = foundObj.GetComponent<HoldGlobalValues>();
	}
	
	public virtual void LateUpdate()
	{
		GameObject puff = null;
		if(putOn == false)
			if(transform.parent != null)
			{
				putOn = true;
				glow = transform.parent.GetComponentInChildren<GlowItem>();
				if(glow != null)
				{
					glowDefColor = glow.startColor;
					glow.startColor = glowColor;
				}
				Array array = new Array();
				for (var i = 0; i < transform.parent.childCount; i++)
				{
					if(transform.parent.GetChild(i).name.Contains("Hair"))
						array.Push(transform.parent.GetChild(i));
				}
				hairLocks = array.ToBuiltin(typeof(Transform)) as Transform[];
				
				// The player is found by tag and used without a check, so an object with playerTag
				// must exist when the hat is put on.
				player = GameObject.FindGameObjectWithTag(playerTag);
				attack = player.GetComponentInChildren<MeleeAttack>();
				movement = player.GetComponentInChildren<SideMovement>();
				if(movement != null)
					movement.disableMovementUntil = Time.time + 0.5f;
				if(attack != null)
				{
					attack.lockPunch = true;
					attack.throwFireball = true;
				}
				hurt = player.GetComponentInChildren<Hurt>();
				hatRend.enabled = true;
				puff = Instantiate(putOnPuffPrefab) as GameObject;
				puff.transform.position = transform.position;
				// AntennaHat is broadcast at most once, when any sibling's name contains Antennas.
				for (var transformI = 0; transformI < transform.parent.childCount; transformI++)
				{
					if(transform.parent.GetChild(transformI).name.Contains("Antennas"))
					{
						player.BroadcastMessage("AntennaHat", SendMessageOptions.DontRequireReceiver);
						break;
					}
				}
				if(globalValues != null)
					globalValues.hasFireball = 1;
			}
		if(hairLocks != null)
			for(var i = 0; i < hairLocks.Length; i++)
			{
				Transform relativeTransform = null;
				if(useOtherHairShrinkCenter == null)
					relativeTransform = transform;
				else
					relativeTransform = useOtherHairShrinkCenter;
				// Each lock moves shrinkAmount of the remaining distance per frame; with 0.2 it
				// has covered about 89% after ten frames.
				hairLocks[i].position = Vector3.Lerp(hairLocks[i].position,
									    relativeTransform.TransformPoint(shrinkCenterOffset),
									    shrinkAmount);
			}
		if(hurt != null)
			if(hurt.hurt.toggledTrue)
			{
				puff = Instantiate(putOnPuffPrefab) as GameObject;
				puff.transform.position = transform.position;
				attack.lockPunch = false;
				attack.throwFireball = false;
				puffSound.Play();
				// The sound object is detached before Destroy(gameObject), so it is not destroyed
				// with the hat and the puff can keep playing. The TimedDestroy added here is left
				// to remove it.
				var deleteClone = puffSound.gameObject.AddComponent<TimedDestroy>();
				deleteClone.startTime = Time.time;
				deleteClone.destroyTriggerTime = 1.5f;
				puffSound.transform.parent = null;
				if(glow != null)
					glow.startColor = glowDefColor;
				if(globalValues != null)
					globalValues.hasFireball = 0;
				
				Destroy(gameObject);
			}
	}
}
