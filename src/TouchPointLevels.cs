/*
 * Controls a level-select TouchPoint on the start screen. The point is active only when all of
 * these hold: the current level is in onLevels or equals goToLevel, no question sign is showing,
 * goToLevel is available, and no disableUntil time is pending. Using the point either confirms the
 * current level or moves to goToLevel.
 */
using UnityEngine;

[System.Serializable]
public class TouchPointLevels : MonoBehaviour
{
    public StartScreen startScreen;
    public ControllerInput controller;
    public TouchPoint tp;
    public int[] onLevels;
    public int goToLevel;
    public InputQuestion[] inputQ;

    public virtual void Start()
    {
		startScreen = FindObjectOfType<StartScreen>();
		controller = FindObjectOfType<ControllerInput>();
        tp = transform.parent.GetComponent<TouchPoint>();
    }

    public virtual void Update()
    {
		// Looked up each frame: the popup questions are made (and destroyed) only when asked.
		inputQ = FindObjectsOfType<InputQuestion>();

        // The point starts disabled each frame. The level checks can turn it on, and the later
        // checks can turn it off again.
        tp.disable = true;
        for (int i = 0; i < (onLevels.Length); i++)
        {
            if (startScreen.currentLevel == onLevels[i])
                tp.disable = false;
        }
        if (startScreen.currentLevel == goToLevel)
            tp.disable = false;

        for (int i = 0; i < (inputQ.Length); i++)
        {
            if (inputQ[i].showingSign.current)
            {
                tp.disable = true;
                break;
            }
        }

        if (!startScreen.IsLevelAvailable(goToLevel))
            tp.disable = true;

        if (Time.time < tp.disableUntil)
            tp.disable = true;
    }

    public virtual void EnterLevel()
    {
        // If the current level is already goToLevel, the press asks to enter it. Otherwise it
        // moves to goToLevel, but only from a level in onLevels and only while neither the enter
        // question nor the go-back question is open.
        if (goToLevel == startScreen.currentLevel)
            startScreen.tP_EnterLevel = true;
        else if (!startScreen.question_EnterThisLevel && !startScreen.question_GoBack)
        {

            for (int i = 0; i < (onLevels.Length); i++)
            {
                if (startScreen.currentLevel == onLevels[i])
                {
                    startScreen.currentLevel = goToLevel;
                    break;
                }
            }
        }
    }
	
}
