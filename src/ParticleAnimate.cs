/*
 * Plays a sprite-sheet animation by computing a frame index from elapsed time and handing it to
 * SpriteSheetUV. Once the index runs past frameCount, the object is destroyed, its renderer is
 * hidden, or both. Setting playAgain restarts playback from the current time.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(SpriteSheetUV))]
public class ParticleAnimate : MonoBehaviour
{
	



    public bool DestroyAfterUse = true;
    public bool HideAfterUSe;
    public Renderer particleRenderer;
    public float playSpeed;
    public bool playAgain;

    public float timeStart;
    public SpriteSheetUV spriteSheetUVScript;
    public int currentFrame;
    public float addDelay;
	// Use this for initialization
	public void Start ()
	{

        // Reset only uses time and the renderer, so it can run before the SpriteSheetUV lookup.
        Reset();
        spriteSheetUVScript = GetComponent<SpriteSheetUV>();
	}
	



	public void Update ()
	{
        if (playAgain)
        {
            Reset();
            playAgain = false;
        }
        // Example: playSpeed 12, 0.5 seconds after the start with addDelay 0 gives frame 6. Until
        // addDelay has passed, the index is negative.
        currentFrame = Mathf.FloorToInt((Time.time - timeStart - addDelay) * playSpeed);
        spriteSheetUVScript.currentFrame = currentFrame;

        // Uses a strict comparison, so the frame equal to frameCount is still shown before
        // removal.
        if (DestroyAfterUse && currentFrame > spriteSheetUVScript.frameCount)
            Destroy(gameObject);
        if (HideAfterUSe && currentFrame > spriteSheetUVScript.frameCount)
            particleRenderer.enabled = false;
	}

    public void Reset(){
        timeStart = Time.time;
        if (HideAfterUSe)
            particleRenderer.enabled = true;
    }
}
