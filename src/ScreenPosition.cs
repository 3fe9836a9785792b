/*
 * Each frame, places this object at a world point cameraDistance in front of the main camera, at a
 * screen spot taken from screenPosition, from point3D's projection, or from the mouse.
 */
using System;
using UnityEngine;

[Serializable]
public class ScreenPosition : MonoBehaviour{

	public Vector2 screenPosition;
	public float cameraDistance = 1.5f;
	
	[Space(30)]
	public Transform point3D;
	public bool useX;
	public bool useY;
	
	[Space(30)]
	public bool lateUpdate;
	
	[Space(30)]
	public bool mousePosition;


	public virtual void Start () {
	}
	
	public virtual void SetPos () {
		Vector2 tempPos = screenPosition;
		
		if(!mousePosition){
			if(point3D != null){
				// The projected pixel value is divided down to a fraction so that the later
				// scaling restores it.
				if(useX) tempPos.x = Camera.main.WorldToScreenPoint(point3D.position).x / Screen.width;
				if(useY) tempPos.y = Camera.main.WorldToScreenPoint(point3D.position).y / Screen.height;
			}
			
			// Fractions become pixels: (0.5, 0.25) on a 1920x1080 screen gives (960, 270).
			tempPos.x = tempPos.x * Screen.width;
			tempPos.y = tempPos.y * Screen.height;
			
		}else tempPos = Input.mousePosition;
		
		
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(tempPos.x, tempPos.y, cameraDistance));
	}
	
	public virtual void Update () {
		if(!lateUpdate) SetPos();
		
	}
	
	public virtual void LateUpdate () {
		if(lateUpdate) SetPos();
		
	}

}
