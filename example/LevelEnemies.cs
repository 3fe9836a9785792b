// Adds to the example's level the rat enemy that a new user meets.
using UnityEngine;

public static class LevelEnemies
{
    public static void Build()
    {
    }
}
