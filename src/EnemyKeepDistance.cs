/*
 * At Start, turns on keep-distance in every MovementAI in the scene. Update then latches disable
 * to true once the child Health drops to zero or below while onlyAlive is set; nothing here clears
 * it again.
 */
using System;

using UnityEngine;

[Serializable]
public class EnemyKeepDistance : MonoBehaviour
{
    public float distance = 3;

    public bool disable;

    public bool onlyAlive = true;
    public Health health;


    public virtual void Start()
	{
        MovementAI[] moveAI = FindObjectsOfType<MovementAI>();
        for (int i = 0; i < moveAI.Length; i++)
            moveAI[i].getKeepDist.current = true;


        health = base.GetComponentInChildren<Health>();
	}


    public virtual void Update()
	{
	    if (onlyAlive && health != null && health.health <= 0)
	        disable = true;
	}


    public virtual void OnDrawGizmosSelected()
	{

    }


    public virtual void Main()
	{}
}
