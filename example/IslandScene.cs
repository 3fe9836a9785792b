// Builds the first scene, "Island", in code: what the start chain finds by name, tag, type and
// Resources path, with the game's real components and blank art.
using UnityEngine;

public static class IslandScene
{
    public static void Build()
    {
    }
}
