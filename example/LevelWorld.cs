// Adds to the example's level water to swim in and the griffin to ride.
using UnityEngine;

public static class LevelWorld
{
    public static void Build()
    {
    }
}
