/*
 * Animates one bubble from birth to removal. Start picks a random wave phase and base size and
 * records the spawn time. Each frame Update moves the object by the current velocity, then
 * recomputes x and y velocity from two independent sine waves. It rescales by sizeCurve over
 * elapsed time and applies a pulsing squash. The object is destroyed once elapsed time passes the
 * curve's last key.
 */
using UnityEngine;

[System.Serializable]
public class Bubble : MonoBehaviour
{
	
    public Vector2 velocity;
	
    public float xSinWaveAmplitude;
    public float xSinWaveSpeed;
    public float xSinWaveOffset;
	
	
    public float ySinWaveAmplitude;
    public float ySinWaveSpeed;
    public float ySinWaveOffset;
	
    public float startTime;
    public float randomize;
    public Vector2 randomizeRange;


    public float size;
    public Vector2 sizeRandomRange;
    public AnimationCurve sizeCurve;


    public float currentBubbleEffect;
    public float bubbleEffectSpeed;
    public float bubbleEffectAmplitude;
    public float bubbleEffectOffset;

    public float bubbleEffectAmplitude_Speed;
    public float bubbleEffectAmplitude_Amplitude;
    public float bubbleEffectAmplitude_Offset;
	
	// Use this for initialization
	public void Start () {
		
        // Added inside both velocity sines, so bubbles sharing settings drift out of step.
        randomize = Random.Range(randomizeRange.x, randomizeRange.y);
        size = Random.Range(sizeRandomRange.x, sizeRandomRange.y);
        startTime = Time.time;
        // Applies the curve's value at time zero so the first rendered frame already has the right
        // scale.
        transform.localScale = Vector3.one * size * sizeCurve.Evaluate(0);

	}
	
	// Update is called once per frame
	public void Update () {


        // Moves with the velocity from the previous frame, since velocity is recomputed below. The
        // first frame uses the serialized velocity.
        transform.position = new Vector3(transform.position.x + velocity.x * Time.deltaTime, transform.position.y, transform.position.z);
        transform.position = new Vector3(transform.position.x, transform.position.y + velocity.y * Time.deltaTime, transform.position.z);

        velocity.x = Mathf.Sin(xSinWaveSpeed * Time.time - startTime + randomize) * xSinWaveAmplitude + xSinWaveOffset;
        velocity.y = Mathf.Sin(ySinWaveSpeed * Time.time - startTime + randomize) * ySinWaveAmplitude + ySinWaveOffset;
        transform.localScale = Vector3.one * size * (sizeCurve.Evaluate((Time.time - startTime)));

        bubbleEffectAmplitude = Mathf.Sin(Time.time * bubbleEffectAmplitude_Speed - startTime) * bubbleEffectAmplitude_Amplitude + bubbleEffectAmplitude_Offset;
        currentBubbleEffect = Mathf.Sin(Time.time * bubbleEffectSpeed - startTime) * bubbleEffectAmplitude + bubbleEffectOffset;
        if (currentBubbleEffect != 0)
        {
            // Widens x and narrows y by the same factor, so their product stays constant: with an
            // effect of 1.25, x is multiplied by 1.25 and y by 0.8.
            transform.localScale = new Vector3(transform.localScale.x * currentBubbleEffect, transform.localScale.y, transform.localScale.z);
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * (1 / currentBubbleEffect), transform.localScale.z);
        }

        // Lifetime ends at the last key of sizeCurve. With a final key at 2, the bubble is removed
        // 2 seconds after Start.
        if (Time.time > sizeCurve.keys[sizeCurve.length - 1].time + startTime)
            Destroy(gameObject);
	}
}
