// Adds to the example's level what the progress jobs need: a cat to free, a pickable, a potion, a door and its key, the end machine.
using UnityEngine;

public static class LevelProps
{
    public static void Build()
    {
    }
}
