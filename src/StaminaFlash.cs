/*
 * Makes an object flash after the player's stamina runs out. For flashDuration seconds after
 * noStamina last turned true, the ColorAnimation runs. After that, the animation stops and the
 * material colour is set back to white. The player's Stamina is found by tag at start, and again
 * each frame until it is found.
 */
using UnityEngine;

[System.Serializable]
public class StaminaFlash : MonoBehaviour
{
    public Stamina charStamina;
    public float flashDuration = 1f;
    public ColorAnimation colorAnim;
    public string colorProp = "_Color";
    public string playerTag = "Player";
    public Renderer rendererComp;
    public virtual void Start()
    {
        colorAnim = (ColorAnimation)GetComponent(typeof(ColorAnimation));
        GetPlayerStamina();
        rendererComp = GetComponent<Renderer>();
    }
	
	public virtual void GetPlayerStamina ()
	{
        var pGO = GameObject.FindGameObjectWithTag(playerTag);
        if (pGO != null)
            charStamina = (Stamina)pGO.GetComponentInChildren(typeof(Stamina));
	}
	
	public virtual void Update ()
	{
		if (charStamina == null)
            GetPlayerStamina();

        if (charStamina != null)
        {
            // Example: noStamina turned true at 10 s and flashDuration is 1, so the object flashes
            // until 11 s. From then on the colour is set to white every frame.
            if (Time.time >= charStamina.noStamina.toggledTrueTime + flashDuration)
            {
                colorAnim.enabled = false;
                rendererComp.material.SetColor(colorProp, Color.white);
            }
            else
                colorAnim.enabled = true;
        }
        else
            colorAnim.enabled = false;
	}
	
}
