/*
 * Shifts the ParticleFade colour on this object lighter or darker by one random amount applied
 * equally to red, green and blue.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleFade))]
[System.Serializable] public class RandomShade : MonoBehaviour {

	public float shadeVariation;
	private ParticleFade particleFadeScript;
	// Use this for initialization
	void Start () {
		Reset();
	}
	
	public void Reset () {
		particleFadeScript = GetComponent<ParticleFade>();
		// Range is -shadeVariation/2 to shadeVariation; each channel is clamped to 0..1.
		float randomShade = (-Random.value * shadeVariation * 0.5f) + Random.value * shadeVariation;
		particleFadeScript.color.r = Mathf.Clamp01(particleFadeScript.color.r + randomShade);
		particleFadeScript.color.g = Mathf.Clamp01(particleFadeScript.color.g + randomShade);
		particleFadeScript.color.b = Mathf.Clamp01(particleFadeScript.color.b + randomShade);
	}
}
