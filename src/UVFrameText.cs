/*
 * Shows a string using a fixed number of character frame groups named "0", "1" and so on. It
 * writes the text once each time updateText is set, and can move itself sideways based on the text
 * length.
 */
using UnityEngine;

[System.Serializable]
public class UVFrameText : MonoBehaviour
{
    public UVFrameGroups frameGroups;
    public string displayText;
    public bool updateText;
    public int charAmount = 9;
    public bool centerText;
    public float centerXPosition;
    public float charWidth;

    public virtual void Start()
    {
        frameGroups = (UVFrameGroups)GetComponent(typeof(UVFrameGroups));
    }

    public virtual void Update()
    {
        if (updateText)
        {
            for (int i = 0; i < (charAmount); i++)
            {
                if (i < displayText.Length)
                {
                    // Spaces, and positions past the end of the text, use the "_" frame.
                    // Characters beyond charAmount are not shown.
                    if (displayText.Substring(i, 1) != " ")
                        frameGroups.SetFrame(i.ToString(), displayText.Substring(i, 1));
                    else
                        frameGroups.SetFrame(i.ToString(), "_");
                }
                else
                    frameGroups.SetFrame(i.ToString(), "_");
            }
            updateText = false;
            if (centerText)
            {
                // The shift uses the full text length, even past charAmount. Example: with
                // centerXPosition 2, charWidth -0.25 and five characters, x becomes 0.75.
                var x = centerXPosition + charWidth * displayText.Length;
                var v = transform.localPosition;
                v.x = x;
                transform.localPosition = v;
            }
        }
    }
	
}
