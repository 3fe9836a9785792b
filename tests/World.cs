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

    /// <summary>Makes a GameObject with components added (Awake waits until the build ends).</summary>
    protected static GameObject Make(string name, params Type[] components) { return new GameObject(name, components); }
}
