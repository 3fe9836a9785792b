/*
 * Adjusts minFloorDistance on a p component found among the children. Until first contact with a
 * collider carrying groundTag, it is held at noGroundMinGD. During such contact it eases toward
 * avgGroundDistance plus addDist.
 */
using UnityEngine;

[System.Serializable]
public class SetMinFloorDist : MonoBehaviour
{
    public p isGrounded ;
    public string groundTag = "Ground Collider";
    public float addDist = 0.15f;
    public float blendSpeed = 4;
    public bool haveTouchedGround ;
    public float noGroundMinGD = 0.1f;

    public virtual void  Start (){
	    isGrounded = GetComponentInChildren<p>();
	}

    public virtual void  OnCollisionStay ( Collision col  ){
        if (col.gameObject.tag == groundTag){
            // Example: with a delta time of 0.02 and a blendSpeed of 4, each call closes 8% of the
            // gap.
            isGrounded.minFloorDistanceScale = false;
            isGrounded.minFloorDistance = Mathf.Lerp(
            		isGrounded.minFloorDistance, isGrounded.avgGroundDistance + addDist,
            		Time.deltaTime * blendSpeed
            		);
            haveTouchedGround = true;
        }
    }

    public virtual void  Update (){
        // Nothing in this class clears haveTouchedGround, so this override stops after the first
        // contact.
        if (!haveTouchedGround)
            isGrounded.minFloorDistance = noGroundMinGD;
    }
}
