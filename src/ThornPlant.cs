/*
 * Turns nearby moving Health owners into damage and visible shaking. Each Update scores every
 * Health by closeness and by its rigidbody's speed, drains health by that score and sets Hurt
 * above shakeValueHurt. The highest score is kept in currentShakeValue, which then settles toward
 * zero and drives every Shakiness and the plant sound.
 */
using UnityEngine;

[System.Serializable]
public class ThornPlant : MonoBehaviour
{
	public float shakeRange = 1;
	public float shakeMultiplier = 1;
	public float damageMultiplier = 1;
	public Health[] allHealth;
	public Rigidbody[] allHealthRB;
	public Hurt[] allHurt;
	public float currentShakeValue;
	public float shakeSettleSpeed = 1;
	public Shakiness[] shakeComponents;
	public float shakeValueHurt;
	public AudioSource[] hurtSound;
	public AudioSource[] plantSound;
	public float shakePlantSound = 0.1f;
	public Timer shakePlantSoundTimer;
	public Timer getTimer;
	
	public virtual void Start()
	{
		GetTargets();
		if(getTimer.every == 0)
			getTimer.every = 4;
		shakeComponents = GetComponentsInChildren<Shakiness>() as Shakiness[];
	}
	
	public virtual void Update()
	{
		getTimer.Update();
		if(getTimer.current)
			GetTargets();
		// The arrays from GetTargets share indices, and an entry without a Rigidbody takes no
		// damage. With shakeRange 2, distance 0.5, speed 4 and shakeMultiplier 1, the score is
		// 1.5/2*4 = 3, costing 3*deltaTime*damageMultiplier health.
		for(var i = 0; i < allHealth.Length; i++)
		{
			if(allHealthRB[i] == null)
				continue;
			var distance = Vector3.Distance(allHealth[i].transform.parent.position, transform.position);
			var newShakeValue = Mathf.Max(0f, shakeRange-distance)/shakeRange;
			newShakeValue *= allHealthRB[i].velocity.magnitude;
			newShakeValue *= shakeMultiplier;
			if(currentShakeValue < newShakeValue)
				currentShakeValue = newShakeValue;
			allHealth[i].health -= newShakeValue * Time.deltaTime * damageMultiplier;
			if(newShakeValue > shakeValueHurt)
				if(allHurt[i] != null)
				{
					// The hurt sound plays only on a frame where the Hurt flag was not already
					// set.
					if(!allHurt[i].hurt.current && hurtSound != null && hurtSound.Length > 0)
						hurtSound[(int)(Random.value*hurtSound.Length)].Play();
					allHurt[i].hurt.current = true;
				}
		}
		currentShakeValue = Mathf.MoveTowards(currentShakeValue, 0f, Time.deltaTime*shakeSettleSpeed);
		
		shakePlantSoundTimer.Update();
		if(shakePlantSoundTimer.current && currentShakeValue > shakePlantSound && plantSound != null && plantSound.Length > 0)
			plantSound[(int)(Random.value*plantSound.Length)].Play();
		
		for (var i = 0; i < shakeComponents.Length; i++)
			shakeComponents[i].multiplier = currentShakeValue;
	}
	
	/// <summary>
	/// Finds every Health again, along with the Rigidbody and Hurt under its parent; each Health
	/// needs a parent transform.
	/// </summary>
	public virtual void GetTargets ()
	{
		allHealth = GameObject.FindObjectsOfType<Health>() as Health[];
		allHealthRB = new Rigidbody[allHealth.Length];
		allHurt = new Hurt[allHealth.Length];
		for (var i = 0; i < allHealth.Length; i++)
		{
			allHealthRB[i] = allHealth[i].transform.parent.GetComponentInChildren<Rigidbody>();
			allHurt[i] = allHealth[i].transform.parent.GetComponentInChildren<Hurt>();
		}
	}
	
	public virtual void ChangeRange (float newRadius)
	{
		shakeRange = newRadius;
	}
	
	public virtual void ChangeShake (float newVal)
	{
		shakeMultiplier = newVal;
	}
	
	public virtual void  OnDrawGizmosSelected ()
	{
		
	}
}
