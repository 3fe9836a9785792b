using UnityEngine;

[System.Serializable]
public class MaterialWaterLevel : MonoBehaviour
{



    public float offset;
    public Renderer rend;
	// Use this for initialization
	public void Start ()
	{
        rend = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	public void Update ()
	{
        // Updated every third frame only; renderer.material creates a per-object material
        // instance.
        if (Time.frameCount % 3 == 0)
            rend.material.SetFloat("_WaterLevel",transform.position.y - offset);
	}
}
