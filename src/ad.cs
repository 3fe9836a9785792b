/*
 * Each frame, copies the player's underwater state, read through a GaugeGUI's stamina, into a
 * BlinkMaterial's show value. If the gauge is not set, it is looked up among the parent's
 * children.
 */
using UnityEngine;

[System.Serializable]
public class ad : MonoBehaviour {
	
	public GaugeGUI staminaGauge;
    public BlinkMaterial dropShow;
	
	public virtual void Start ()
	{
		if (staminaGauge == null)
			staminaGauge = transform.parent.GetComponentInChildren<GaugeGUI>();
        dropShow = GetComponent<BlinkMaterial>();
	}
	
	public virtual void Update ()
	{
        if (staminaGauge != null && staminaGauge.stamina != null && staminaGauge.stamina.underwater != null)
            dropShow.show.current = staminaGauge.stamina.underwater.isUnderwater.current;
	}
	
}
