// Changes the color of a renderer depending on the position of this object.
// Uses animation curves!

using UnityEngine;

[System.Serializable]
public class XPosColor : MonoBehaviour
{
	
	public bool autoGetAllRenderers;
	public Renderer[] allChildMaterials;
	  
	public bool usePlayer;
	public string playerTag;
	public Transform movingPoint;
	public AnimationCurve alphaCurve;
	public Color lerpColorA;
	public Color lerpColorB;
	public bool ignoreAlpha;
	
	public XPosColor ()
	{
		autoGetAllRenderers = true;
		usePlayer = true;
		playerTag = "Player";
		ignoreAlpha = true;
	}

	public virtual void Start ()
	{
		if (autoGetAllRenderers) {
			// Replaces any array set in the inspector with every renderer under this object,
			// including the object itself.
			allChildMaterials = this.gameObject.GetComponentsInChildren<Renderer> () as Renderer[];	
		}
		
		GetPlayer ();
	}
	
	public virtual void GetPlayer ()
	{
		GameObject playerGO = GameObject.FindGameObjectWithTag (playerTag);
		if (playerGO != null) {
			movingPoint = playerGO.transform;
		}

	}

	// Update is called once per frame
	public virtual void Update ()
	{
		
		// Retries the tag lookup each frame until a player with that tag exists.
		if (usePlayer && movingPoint == null)
			GetPlayer ();
			
		if (movingPoint != null) {
			
			// Used for all renderers found. Such as an object with all the ladder renderers.
			for (var i = 0; i < allChildMaterials.Length; i++) {
				
				// The world x position is the curve input, so the curve's time axis must span the
				// x range the mover covers.
				Color lerpedColor = Color.Lerp (lerpColorA, lerpColorB, alphaCurve.Evaluate (movingPoint.position.x));
								
				// Ignores the alpha value! Keeps the alpha of the original color...
				if (ignoreAlpha) {
					
					// Each channel is written back separately so the material keeps its own alpha.
					float r = lerpedColor.r;
					Color c = allChildMaterials [i].material.color;
					c.r = r;
					allChildMaterials [i].material.color = c;
					
					
					float g = lerpedColor.g;
					c = allChildMaterials [i].material.color;
					c.g = g;
					allChildMaterials [i].material.color = c;
					
					
					float b = lerpedColor.b;
					c = allChildMaterials [i].material.color;
					c.b = b;
					allChildMaterials [i].material.color = c;
					
					
				}else{
					
					// Overwrites alpha as well, using the alpha from the lerped colours.
					allChildMaterials [i].material.color = lerpedColor;
					
				}

			}
			
			
		}
	}
	
}
