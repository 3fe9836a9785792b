// Test helpers: a fresh stand-in world for each test, with its own PlayerPrefs file, and the
// tests run one at a time because the engine is one world.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    protected World()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Engine.Output = null;
        Engine.Reset();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose() { Engine.Reset(); if (File.Exists(prefs)) File.Delete(prefs); }

    /// <summary>Runs frames holding the given keys, then lets them go.</summary>
    protected static void Hold(int frames, params string[] keys)
    {
        Engine.Keys.Clear();
        foreach (string k in keys) Engine.Keys.Add(k);
        Engine.Run(frames);
        Engine.Keys.Clear();
    }

    protected static void Run(int frames) { Engine.Run(frames); }

    /// <summary>
    /// The example's level pieces, built as a scene load builds them: ground groundWidth wide, the
    /// player at playerAt (with its swim and ride parts when equip), the level's camera, pad, pause
    /// and HUD; more adds to the scene.
    /// </summary>
    public static GameObject Level(Vector3 playerAt, bool equip = false, Action<GameObject> more = null, float groundWidth = 60f)
    {
        GameObject player = null;
        Engine.Build(() =>
        {
            LevelScene.Ground(new Vector3(0f, -0.5f, 0f), new Vector3(groundWidth, 1f, 4f));
            player = LevelScene.Player(playerAt);
            LevelCommon.Build();
            if (equip) LevelWorld.Equip(player);
            more?.Invoke(player);
        });
        return player;
    }

    /// <summary>Makes a GameObject with components added (Awake waits until the build ends).</summary>
    protected static GameObject Make(string name, params Type[] components) { return new GameObject(name, components); }
}
