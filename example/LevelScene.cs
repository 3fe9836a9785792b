// Builds the one small level that every level name loads: ground, the player character with
// its real components, and what the level jobs need.
using UnityEngine;

public static class LevelScene
{
    public static void Build()
    {
        LevelProps.Build();
        LevelEnemies.Build();
        LevelWorld.Build();
    }
}
