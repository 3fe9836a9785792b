/*
 * Draws the image texture centred on each active touch during OnGUI.
 */
using UnityEngine;

[System.Serializable]
public class ViewTouchPosition : MonoBehaviour
{

    public Texture image;

    public virtual void Start()
    {
	
    }
	
    public virtual void Update()
    {

    }
	
    public virtual void OnGUI()
    {
	
        foreach(Touch touch in Input.touches)
        {
		
	
            Rect rect = new Rect(0, 0, image.width, image.height);
            // Touch y counts up from the screen bottom while GUI y counts down, so it is flipped
            // against Screen.height.
            rect.center = new Vector2(touch.position.x, Screen.height - touch.position.y);
            GUI.Box(rect, image);
		
        }	
	
    }


}
