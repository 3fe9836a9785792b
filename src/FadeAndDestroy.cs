/*
 * Once beginDestroy is set, counts timeLeft down from totalTime and sets the named color's alpha,
 * either linearly or from alphaCurve over the elapsed fraction, then destroys the object when time
 * runs out.
 */
using UnityEngine;

[System.Serializable]
public class FadeAndDestroy : MonoBehaviour {

	public bool beginDestroy;
	public float totalTime;
	public float timeLeft;
	public Renderer useRenderer;
	public string propertyName;
	public bool useCurve;
	public AnimationCurve alphaCurve;
	public void Start () {
		timeLeft=totalTime;
	}
	
	public void Update () {
		if(beginDestroy)
		{
			timeLeft-=Time.deltaTime;
			float timeVal;
			if(useCurve==false)
				timeVal=timeLeft/totalTime;
			else
				timeVal=alphaCurve.Evaluate((totalTime-timeLeft)/totalTime);
			useRenderer.material.SetColor(propertyName,new Color(1,1,1,timeVal));
		}
		if(timeLeft<0)
			Destroy(gameObject);
	}
}
