/*
 * Forces button presses on controllers that stand inside a bounds volume centred on this object.
 * Each time getTimer fires, the input list is rebuilt from all objects carrying the listed tags.
 * On each LateUpdate, controllers inside the bounds get button A and/or B set from the A and B
 * sides of their TimerToggle. Running in LateUpdate means these writes come after the frame's
 * Update calls.
 */
using System;

using UnityEngine;

[Serializable]
public class ForceInputBounds : MonoBehaviour
{
    public ControllerInput[] inputs;
    public string[] tags;

    public Timer getTimer;

    public BoundsArray bounds;

    public bool pressA;
    public bool pressB;

    [Header("B is pressed, A is unpressed")] public TimerToggle timerButtonA;
    public TimerToggle timerButtonB;


    /// <summary>
    /// Objects without a ControllerInput in their children are skipped. A controller can be added
    /// twice if its object matches two tags.
    /// </summary>
    public virtual void GetInputs()
    {
        UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
        for (int i = 0; i < tags.Length; i++)
        {
            GameObject[] objects = GameObject.FindGameObjectsWithTag(tags[i]);
            for (int j = 0; j < objects.Length; j++)
            {
                ControllerInput input =
                    objects[j].GetComponentInChildren<ControllerInput>();
                if (input != null)
                    arr.Push(input);
            }
        }

        inputs = (ControllerInput[]) (object) arr.ToBuiltin(typeof (ControllerInput));
    }


    public virtual void Start()
    {
        // An interval of zero defaults to refreshing the list every three seconds.
        if (getTimer.every == 0) getTimer.every = 3;
    }


    public virtual void LateUpdate()
    {
        getTimer.Update();
        timerButtonA.Update();
        timerButtonB.Update();

        if (getTimer.current)
            GetInputs();


        if (inputs != null)
        {
            for (int i = 0; i < inputs.Length; i++)
            {
                // Controllers destroyed since the last refresh are skipped until the next rebuild.
                if (inputs[i] == null) continue;

                if (bounds.ContainsWithCenter(inputs[i].transform.position, transform.position))
                {
                    if (pressA)
                    {
                        // When both sides are current, the later line wins and the button ends up
                        // pressed.
                        if (timerButtonA.A.current) inputs[i].inputButtonA.pressed = false;
                        if (timerButtonA.B.current) inputs[i].inputButtonA.pressed = true;
                    }
                    if (pressB)
                    {
                        if (timerButtonB.A.current) inputs[i].inputButtonB.pressed = false;
                        if (timerButtonB.B.current) inputs[i].inputButtonB.pressed = true;
                    }
                }
            }
        }
    }


    public virtual void OnDrawGizmosSelected()
    {
    }


    public virtual void Main()
    {
    }
}
