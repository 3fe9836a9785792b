// The host's part, in place of the Unity player: registers the scenes, loads the first scene,
// "Island", then reads lines from standard input. Each line names the keys to hold and how many
// frames to run them ("right 30", "x", "z 5"; an empty line runs one idle frame; "touch X Y"
// presses the screen at pixel X, Y). After each line it prints what the game logged and a status.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene("Island");
        Console.WriteLine(Status());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Play(line);
            Console.WriteLine(Status());
        }
    }

    public static void Play(string line)
    {
        string[] tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1, end = tokens.Length;
        if (end > 0 && int.TryParse(tokens[end - 1], out int n) && !(end >= 3 && tokens[end - 3] == "touch")) { frames = n; end--; }
        Engine.Keys.Clear();
        for (int i = 0; i < end; i++)
        {
            if (tokens[i] == "touch" && i + 2 < tokens.Length)
            {
                Engine.Touching = true;
                Engine.MousePosition = new Vector3(float.Parse(tokens[i + 1], CultureInfo.InvariantCulture), float.Parse(tokens[i + 2], CultureInfo.InvariantCulture), 0f);
                i += 2;
            }
            else Engine.Keys.Add(tokens[i]);
        }
        Engine.Run(frames);
        Engine.Keys.Clear();
        Engine.Touching = false;
    }

    // scene, the current game and level, a question on screen, and the player's position and health when there is one
    public static string Status()
    {
        string s = "[" + Engine.ActiveScene + "]";
        StartScreen start = UnityEngine.Object.FindObjectOfType<StartScreen>();
        HoldGlobalValues global = UnityEngine.Object.FindObjectOfType<HoldGlobalValues>();
        if (start != null) s += " game " + start.currentGame + " level " + start.currentLevel;
        else if (global != null) s += " game " + global.currentGame + " level " + global.currentLevel;
        foreach (InputQuestion q in UnityEngine.Object.FindObjectsOfType<InputQuestion>())
            if (q.showingSign.current && q.setText != null) s += " question \"" + string.Join(" ", q.setText) + "\"";
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            Vector3 p = player.transform.position;
            s += string.Format(CultureInfo.InvariantCulture, " player ({0:0.00}, {1:0.00})", p.x, p.y);
            Health health = player.GetComponentInChildren<Health>();
            if (health != null) s += string.Format(CultureInfo.InvariantCulture, " health {0:0}", health.health);
        }
        return s;
    }
}
