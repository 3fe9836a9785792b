/*
 * Handles presses on a game-select TouchPoint. The point follows a linked renderer's visibility
 * and any pending disableUntil time. Its GameSelect call picks a game, picks a row, or confirms.
 */
using UnityEngine;

[System.Serializable]
public class TouchPointSelectGame : MonoBehaviour
{
    public TouchPoint tp;
    public Renderer linkToRenderer;
    public ControllerInput controller;
    public GameSelect gameSelect;
    public StartScreen startScreen;
    public int game;
    public int row;

    public virtual void Start()
    {
        controller = FindObjectOfType<ControllerInput>();
        startScreen = FindObjectOfType<StartScreen>();
        tp = transform.parent.GetComponent<TouchPoint>();
        gameSelect = FindObjectOfType<GameSelect>();
    }

    public virtual void Update()
    {
        if (linkToRenderer != null)
            tp.disable = !linkToRenderer.enabled;

        if (Time.time < tp.disableUntil)
            tp.disable = true;
    }

    public virtual void GameSelect()
    {
        // If this game is already selected, pressing the current row again acts as button A;
        // pressing another row selects that row. A different game is requested through tP_SetGame,
        // and the row is reset to 0.
        if (game == gameSelect.currentGame)
        {
            if (gameSelect.currentRow == row)
                controller.inputButtonA.pressed = true;
            else
                gameSelect.currentRow = row;
            return;
        }
        startScreen.tP_SetGame = game;
        gameSelect.currentRow = 0;
    }
	
}
