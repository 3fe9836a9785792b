/*
 * Fades sleeping Zs in while a level is selected and levels[1], the Prologue, is not yet
 * completed, and fades them out otherwise.
 */
using UnityEngine;

[System.Serializable]
public class SleepingZsIsland : MonoBehaviour
{
	public StartScreen startScreen;

	public float alpha;
	public float alphaTarget;
	public float maxAlpha;

	public SleepingZsIsland()
	{
		maxAlpha = 0.4f;
	}


	public void Start ()
	{
		startScreen = GameObject.Find("Start Screen").GetComponent<StartScreen>();
	}

	public void Update ()
	{
		if(startScreen.currentLevel != -1)
		{
			if(startScreen.levels[1].completed)
				alphaTarget = 0;
			else
				alphaTarget = maxAlpha;
		}
		else
			alphaTarget = 0;
		// Lerp by deltaTime*5 closes about 8% of the remaining gap per frame at 60 fps.
		alpha = Mathf.Lerp(alpha,alphaTarget,Time.deltaTime*5);
		GetComponent<Renderer>().material.SetColor( "_TintColor", new Color( 1, 1, 1, alpha ) );
	}
}
