/*
 * Keeps the parent TouchPoint enabled only while a linked question sign is showing or a linked
 * renderer is visible. It also lets the point press the A or B button of the User-type controller.
 */
using UnityEngine;

[System.Serializable]
public class TouchPointDialog : MonoBehaviour
{
    public TouchPoint tp;
    public InputQuestion question;
    public Renderer linkToRenderer;
    public ControllerInput controller;
    public virtual void Start()
    {
        GetController();
        tp = transform.parent.GetComponent<TouchPoint>();
    }

    public virtual void Update()
    {
        if (controller == null)
            GetController();
        // The checks run in order and the later ones win. The renderer link overrides the
        // question, and an active disableUntil time overrides both.
        if (question != null)
            tp.disable = !question.showingSign.current;

        if (linkToRenderer != null)
            tp.disable = !linkToRenderer.enabled;

        if (Time.time < tp.disableUntil)
            tp.disable = true;
    }

    public virtual void PressA()
    {
        if (controller != null)
            controller.inputButtonA.pressed = true;
    }

    public virtual void PressB()
    {
        if (controller != null)
            controller.inputButtonB.pressed = true;
    }

    public virtual void GetController()
    {
        // Takes the first ControllerInput of type User. If there is none, controller stays null
        // and the search runs again next frame.
        var cGOs = FindObjectsOfType<ControllerInput>();
        for (int i = 0; i < cGOs.Length; i++)
        {
            if (cGOs[i].controllerType == ControllerType.User)
            {
                controller = cGOs[i];
                break;
            }
        }
    }
	
}
