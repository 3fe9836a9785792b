/*
 * Makes a character chase a butterfly picked at random from butterflyList, switching whenever the
 * changeButterFly timer fires, and starts the catch animation once MovementAI's absolute
 * moveVector falls under catchRange.
 */
using UnityEngine;

[System.Serializable]
public class CatchButterfly : MonoBehaviour
{
	public Transform[] butterflyList;
	public Timer changeButterFly;
	public int currentB;
	public MovementAI movAI;
	public PlayStillAnimation catchAnim;
	public float catchRange = 0.4f;
	
	public void Start ()
	{
		movAI = transform.parent.GetComponentInChildren< MovementAI >();
		NewTgt ();
		
		if (catchAnim == null)
			catchAnim = GetComponent< PlayStillAnimation >();
	}
	public void Update ()
	{
		changeButterFly.Update();
		if (changeButterFly.current)
			NewTgt();
			
		// Close proximity --> Catch, Hit
		if (Mathf.Abs (movAI.moveVector) < catchRange)
		if (catchAnim.animationPlay.current == false)
		if (!catchAnim.animationPlay.current)
			catchAnim.animationPlay.current = true;
	}
	
	public void NewTgt ()
	{
		// The index is the random value scaled by the list size and floored: with three
		// butterflies, 0.5 gives floor(1.5) = 1.
		currentB = Mathf.FloorToInt ( Random.value * butterflyList.Length );
		movAI.target = butterflyList[currentB];
	}

} // detection for chase after butterfly to catch
