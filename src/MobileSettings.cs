/*
 * At startup, fixes landscape-left orientation, keeps the screen from sleeping and targets 60
 * frames per second.
 */
using System;
using UnityEngine;

[Serializable]
public class MobileSettings : MonoBehaviour
{
    public void Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Screen.sleepTimeout = -1;
        Application.targetFrameRate = 60;
    }

    public void Update()
    {
    }
}
