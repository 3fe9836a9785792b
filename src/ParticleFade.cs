using UnityEngine;

[System.Serializable]
public class ParticleFade : MonoBehaviour
{


    public float fadeStart;	//The time we wait before we start fading.
    public float fadeEnd = 0; //The total duration of the fade (The end time of the fade after this.timestart
    public bool randomizeFadeEnd;
    public float randomizeFadeEndValue;
    public float timeStart;

    public Color color = Color.white;
    public string colorProperty = "_TintColor"; //The property name for the color on the shader. _TintColor for unlit particles.
    public bool destroyAfterFade = true;
    public float addDelay;
    public Renderer rend;
	// Use this for initialization
	public void Start(){
        rend = GetComponent<Renderer>();

        Reset();
            
	}
	
	// Update is called once per frame
	public void Update()
    {

        // Alpha falls linearly from 1 to 0 between fadeStart and fadeEnd after timeStart.
        if (Time.time > timeStart + fadeStart)
        {
            // fadeEnd must exceed fadeStart; equal values divide by zero.
            float difference = fadeEnd - fadeStart;
            // Example: fadeStart 1, fadeEnd 3, 2 seconds elapsed gives value 0.5 and alpha 0.5.
            float value = (Time.time - timeStart - fadeStart - addDelay) / difference;
            rend.material.SetColor(colorProperty, new Color(color.r, color.g, color.b, 1 - value));
        }
		
        if (destroyAfterFade && Time.time > timeStart + fadeEnd)
            Destroy(gameObject);
	}



    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset(){
        timeStart = Time.time; //Get the start time
        if (rend == null) rend = GetComponent<Renderer>();
        if(rend != null)
            rend.material.SetColor(colorProperty,color);
        if (randomizeFadeEnd)
            fadeEnd += Random.Range(-randomizeFadeEndValue * 0.5f, randomizeFadeEndValue * 0.5f);
    }
}
