using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the player does: the player's scenes, frames and input.</summary>
public static class Game
{
    public const float Frame = 1f / 30f;

    /// <summary>A fresh data folder, no live objects, and the scene built, not yet started.</summary>
    public static string Start(string scene)
    {
        Scenes.Register();
        string data = Path.Combine(Path.GetTempPath(), "moskito-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
            if (t.parent == null)
                UnityEngine.Object.Destroy(t.gameObject);
        Load(scene);
        return data;
    }

    public static void Load(string scene)
    {
        Application.LoadLevel(scene);
        Engine.Frame(Frame);
    }

    /// <summary>Runs frames for that much game time; with real time passing too when a request
    /// is awaited.</summary>
    public static void Run(float seconds, bool realTime = false)
    {
        for (float t = 0; t < seconds; t += Frame)
        {
            Engine.Frame(Frame);
            if (realTime)
                Thread.Sleep(33);
        }
    }

    public static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Frame)
        {
            Engine.Frame(Frame);
            Thread.Sleep(5);
        }
        return done();
    }

    public static T Find<T>(string name) where T : Component
    {
        return Program.Find<T>(name);
    }

    public static string Text(string name)
    {
        return Find<SpriteText>(name).Text;
    }

    public static void Tap(string name)
    {
        Find<UIControl>(name).OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
    }

    public static void Touch(Vector3 world)
    {
        Engine.Click(Program.ScreenPoint(world));
        Engine.Frame(Frame);
    }
}
