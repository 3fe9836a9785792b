/*
 * At startup, sets the two blend textures on the Sky child of the main camera, filling only the
 * slots whose texture is assigned.
 */
using UnityEngine;

[System.Serializable]
public class SetSkyTexture : MonoBehaviour
{
	public string skyName = "Sky";
	public Texture textureA;
	public Texture textureB;
	
    public virtual void Start()
	{
		var sky = Camera.main.transform.Find(skyName);
		if(sky != null)
		{
			var rend = sky.GetComponent<Renderer>();
			// Renderer.material gives this renderer its own material instance, so other users of
			// the shared material keep their textures.
			if(textureA != null) rend.material.SetTexture("_MainTex", textureA);
			if(textureB != null) rend.material.SetTexture("_BlendTex", textureB);
		}
	}
    public virtual void Update(){}
    public virtual void Main(){}
}
