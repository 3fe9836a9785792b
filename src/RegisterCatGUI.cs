/*
 * Wires its parent cat into the scene GUI once and then removes itself. Unless NoReg has run
 * first, Start finds a LosingCat marker and a Cats GUI by name under the main camera. It gives
 * each the parent's icon texture and optional head mesh, links the PickableRigidbody both ways and
 * destroys its own GameObject. SetRegVal only takes effect if called before Start.
 */
using UnityEngine;

[System.Serializable]
public class RegisterCatGUI : MonoBehaviour 
{
	public string losingCatName = "Losing Cat A";
	
	public string catsName = "Gameplay GUI/GUI Cats";
	
	public int catsIconID;
	
	public Mesh setHeadMesh;
	
	public string iconTextureName = "_BlendTex";
	
	public bool noReg;
	
	public virtual void NoReg ()
	{
		noReg = true;
	}
	/// <summary>
	/// Values other than 0, 1 and 2 leave the name and icon index unchanged.
	/// </summary>
	public virtual void SetRegVal (int catVal)
	{
		switch(catVal)
		{
		case 0:
			losingCatName = "Losing Cat A";
			
			catsIconID = 0;
			
			break;
		
		case 1:
			losingCatName = "Losing Cat B";
			
			catsIconID = 1;
			
			break;
		
		case 2:
			losingCatName = "Losing Cat C";
			
			catsIconID = 2;
			
			break;
		}
	}
	
	public virtual void Start ()
	{
		if(noReg == false)
		{
			// Transform.Find accepts slash-separated paths, so catsName can reach a nested child.
			Transform catLosingMarker = Camera.main.transform.Find(losingCatName);
			
			LosingCat losingCatScript = null;

			if(catLosingMarker != null)
			{ 
				losingCatScript = catLosingMarker.GetComponent<LosingCat>();
				
				if(losingCatScript != null)
				{ 
					// The first cat to register keeps the marker; later ones only log.
					if(losingCatScript.target != null) Debug.Log("Cat Losing Cat marker being used for this cat: " + transform.parent.name);
					else
					{
						losingCatScript.target = transform.parent;
						
						// The texture comes from the first Renderer under the parent. It uses the
						// iconTextureName slot if the material has one, otherwise mainTexture.
						if(transform.parent.GetComponentInChildren<Renderer>().material.HasProperty(iconTextureName))
							losingCatScript.meshRendererFace.material.mainTexture = transform.parent.GetComponentInChildren<Renderer>().material.GetTexture(iconTextureName);
						else
							losingCatScript.meshRendererFace.material.mainTexture = transform.parent.GetComponentInChildren<Renderer>().material.mainTexture;
						
						if(setHeadMesh != null) losingCatScript.meshRendererFace.gameObject.GetComponent<MeshFilter>().mesh = setHeadMesh;
						
						losingCatScript.catsIconID = catsIconID;
					}
				}		
			}
			
			Transform catsGUI = Camera.main.transform.Find(catsName);

			//ASSIGN THE CAT TO THE CAT TIED AND CAGED
			if(catsGUI != null)
			{
				Cats catsScript = catsGUI.GetComponent<Cats>();
				
				if(catsScript != null)
				{ 
					// catsIconID must be a valid index into catIcons. Each slot also goes to the
					// first cat that claims it.
					if(catsScript.catIcons[catsIconID].cat != null) Debug.Log("Cat Icon being used for this cat: " + transform.parent.name);
					else
					{
						catsScript.catIcons[catsIconID].cat = transform.parent; //We use the parent because the collider is under the catHead bone
						
						catsScript.catIcons[catsIconID].catHealth = transform.parent.GetComponentInChildren<Health>();

						catsScript.catIcons[catsIconID].caged = transform.parent.GetComponentInChildren<Caged>();
						catsScript.catIcons[catsIconID].tied = transform.parent.GetComponentInChildren<CatTied>();
						
						if(transform.parent.GetComponentInChildren<Renderer>().material.HasProperty(iconTextureName))
							catsScript.catIcons[catsIconID].bone.GetComponentInChildren<Renderer>().material.mainTexture = transform.parent.GetComponentInChildren<Renderer>().material.GetTexture(iconTextureName);
						else
							catsScript.catIcons[catsIconID].bone.GetComponentInChildren<Renderer>().material.mainTexture = transform.parent.GetComponentInChildren<Renderer>().material.mainTexture;
						
						if(setHeadMesh != null)
						{ 
							catsScript.catIcons[catsIconID].bone.GetComponentInChildren<MeshFilter>().mesh = setHeadMesh;
							
							// changedMesh marks that this icon's mesh was replaced.
							catsScript.catIcons[catsIconID].changedMesh = true;
						}
					}
				}
			} 
			
			//COPY THE PICKABLERB
			PickableRigidbody pickableRb = transform.parent.GetComponentInChildren<PickableRigidbody>();
			
			// The link is made only when the marker was found above.
			if(pickableRb != null && losingCatScript != null)
			{
				pickableRb.losingCat = losingCatScript;
				
				losingCatScript.pickableRb = pickableRb;
			}
			
			// Removing this object makes registration run once. With noReg it stays and does
			// nothing.
			Destroy(gameObject);
		}
	}
}
