/*
 * Walks a character to a target object that has a PickableRigidbody and then asks PickUpRigidbody
 * to lift it. EnablePicking sets the target and arms the approach, and Update steers MovementAI to
 * a point beside the object. Once the character is on that point and facing the right way, Update
 * requests one pickup. DropObject disarms the approach, clears the target and drops the held
 * object.
 */
using UnityEngine;

[System.Serializable]
public class PickUpAI : MonoBehaviour { 
	public Transform target;
	 public  PickableRigidbody pickableRigidbody;
	private MovementAI movementAI;
	private SideMovement sideMovement;
	public PickUpRigidbody pickUpRigidbody;
	public bool debug;
	public float pickupDistance = 1.5f;
	public bool enablePicking;
	
	[System.NonSerializedAttribute] public static int left = -1;
	[System.NonSerializedAttribute] public static int right = 1;
	
	public virtual void  Start (){
		movementAI = (MovementAI) this.GetComponent(typeof(MovementAI));
		sideMovement = (SideMovement) this.GetComponent(typeof(SideMovement));
		if(pickUpRigidbody == null) pickUpRigidbody = (PickUpRigidbody) this.GetComponent(typeof(PickUpRigidbody));
	}
	
	public virtual void  Update (){
		if(target == null){
			this.pickableRigidbody = null;
		}else{
			if(this.pickableRigidbody == null) pickableRigidbody = (PickableRigidbody) target.GetComponent(typeof(PickableRigidbody));
			if(this.pickableRigidbody == null) return;
			
			//move to the object
			if(!movementAI.enabled) movementAI.enabled = true;
			
			int playerSide = sideMovement.currentSide;
			// The sign is 1 when this character is right of the target or level with it, and -1
			// when it is left.
			int targetSide = (int)Mathf.Sign(this.transform.position.x - target.position.x);
	
			if(enablePicking){
				movementAI.enableMovement = true;
				// Example: the target is at x=4 and the character at x=7, so the side is 1 and the
				// stand point is x=5.5.
				if(!pickUpRigidbody.isPickingUp)  movementAI.targetPosition = target.position + new Vector3(targetSide * pickupDistance, 0,0);
				// If the character arrives on the wrong side, it retargets the object's own
				// position.
				if(movementAI.onTarget.current && playerSide != targetSide ) movementAI.targetPosition = target.position;
				
				if(movementAI.onTarget.current && playerSide == targetSide && !pickUpRigidbody.isPickingUp){
					pickUpRigidbody.pickUp = true;
					// Clearing the flag means each EnablePicking call requests only one pickup.
					enablePicking = false;
				}
			}

			if(debug) Debug.DrawLine(this.transform.position, target.position, Color.gray);
		}
	}
	
	public virtual void  DropObject (){
		enablePicking = false;
		target = null;
		pickUpRigidbody.Drop();
	}
	
	public virtual void  EnablePicking ( Transform newTarget  ){
		target = newTarget;
		enablePicking = true;
	}
}
