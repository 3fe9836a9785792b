// The host's scene list: what Unity's build settings would hold. "Island" first, then the 13
// levels by the names that StartScreen.levels carries (index 0 unused).
using UnityEngine;

public static class Scenes
{
    public static readonly string[] LevelNames =
    {
        "", "Prologue", "Tower", "Dark Forest", "Lost Temple", "Cross Roads", "Deep Lake", "Griffin Tower",
        "Mushrooms", "Mines", "Ruins", "Tree Village", "Pirate Ship", "Dragon"
    };

    public static void Register()
    {
        Engine.RegisterScene("Island", IslandScene.Build);
        for (int i = 1; i < LevelNames.Length; i++) Engine.RegisterScene(LevelNames[i], LevelScene.Build);
    }
}
