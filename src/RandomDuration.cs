/*
 * At Start, nudges the sibling ParticleFade's fade start and fade end by random amounts, keeping
 * fadeEnd at least minFadeEnd.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(ParticleFade))]
public class RandomDuration : MonoBehaviour
{


    public float randomizeFadeStart = 0.01f;
    public float randomizeFadeEnd = 0.3f;
    public float minFadeEnd = 0.3f;
    private ParticleFade particleFade;
	// Use this for initialization
	public void Start ()
	{
        particleFade = GetComponent<ParticleFade>();
        // The sum of the two terms ranges from minus half the setting up to the full setting, so a
        // setting of 0.3 shifts between -0.15 and 0.3.
        particleFade.fadeStart += -Random.value * randomizeFadeStart * 0.5f + Random.value * randomizeFadeStart;
        particleFade.fadeEnd = Mathf.Max(minFadeEnd,particleFade.fadeEnd + -Random.value * randomizeFadeEnd * 0.5f + Random.value * randomizeFadeEnd);

	}
}
