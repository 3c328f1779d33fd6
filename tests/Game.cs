using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the player does: the player's scenes, frames and input.</summary>
public static class Game
{
    /// <summary>
    /// Run(1f) steps about 30 frames; the float sum decides whether one more runs.
    /// </summary>
    public const float Frame = 1f / 30f;
    /// <summary>
    /// Taken on the first Start, before any test edits textLookup; every later Start restores a
    /// copy of it.
    /// </summary>
    private static Dictionary<string, string> builtInTexts;
    private static HttpListener server;

    /// <summary>A fresh data folder, the built-in texts, English, no server, no live objects,
    /// and the scene built, not yet started.</summary>
    public static string Start(string scene)
    {
        Scenes.Register();
        if (builtInTexts == null)
            builtInTexts = new Dictionary<string, string>(Localization.textLookup);
        // A copy, so a test editing textLookup leaves the snapshot intact.
        Localization.textLookup = new Dictionary<string, string>(builtInTexts);
        string data = TempFolder();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        // The port is released right after it is found, so requests fail with a connection error
        // unless StartServer replaces this value.
        Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + FreePort());
        // A server left over from an earlier test is stopped before its reference is dropped.
        if (server != null)
            server.Stop();
        server = null;
        // Only roots are destroyed; their children go with them.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
            if (t.parent == null)
                UnityEngine.Object.Destroy(t.gameObject);
        Load(scene);
        return data;
    }

    private static string TempFolder()
    {
        // A new unique name on every call; the folder itself is not created here.
        return Path.Combine(Path.GetTempPath(), "moskito-test-" + Guid.NewGuid().ToString("N"));
    }

    private static int FreePort()
    {
        // Port 0 lets the system choose a free loopback port, which is read and then freed for the
        // caller to use.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Starts the server stand-in on a copy of its data folder, which it returns.</summary>
    public static string StartServer()
    {
        string source = AppContext.BaseDirectory;
        // Walks up from the test binaries until a folder holds stubs/CampaignServer/data; if none
        // does, the path becomes null and Path.Combine throws.
        while (!Directory.Exists(Path.Combine(source, "stubs", "CampaignServer", "data")))
            source = Path.GetDirectoryName(source);
        source = Path.Combine(source, "stubs", "CampaignServer", "data");
        string folder = TempFolder();
        // Each test works on its own copy, so rewriting campaign.json or appending to posts.log
        // leaves the source untouched.
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(folder, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        int port = FreePort();
        server = CampaignServer.Start(port, folder);
        // Redirected only after the server has started, so no request reaches the port before it
        // listens.
        Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
        return folder;
    }

    /// <summary>Runs the loader (again, after the menu) until it has finished and the menu has
    /// started.</summary>
    public static void StartUp()
    {
        // Level 0 is the loader; a second StartUp reloads it from the menu.
        if (Application.loadedLevel != 0)
            Load("loader");
        // Done once the menu (level 1) is loaded and no DataLoader remains; the test fails after
        // 10 seconds.
        Assert.True(RunUntil(() => Application.loadedLevel == 1 && UnityEngine.Object.FindObjectsOfType(typeof(DataLoader)).Length == 0, 10));
        Run(0.1f);
    }

    public static string Posts(string serverFolder, int lines)
    {
        string log = Path.Combine(serverFolder, "posts.log");
        RunUntil(() => File.Exists(log) && File.ReadAllText(log).Split('\n').Length > lines, 5);
        return File.ReadAllText(log);
    }

    public static void Load(string scene)
    {
        Application.LoadLevel(scene);
        // One frame, so the new scene is built.
        Engine.Frame(Frame);
    }

    /// <summary>Runs frames for that much game time.</summary>
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Frame)
            Engine.Frame(Frame);
    }

    /// <summary>Runs frames paced in real time, as the player does, until done.</summary>
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        // done is checked before each frame; the 33 ms sleep roughly matches one frame in real
        // time.
        for (float t = 0; t < seconds && !done(); t += Frame)
        {
            Engine.Frame(Frame);
            Thread.Sleep(33);
        }
        // Checked again, so a condition met on the last frame still counts.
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
        // Sends the tap straight to the control, with no screen hit-testing.
        Find<UIControl>(name).OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
    }

    public static void Touch(Vector3 world)
    {
        // Goes through the engine's click at the screen point of a world position; the following
        // frame processes the hit.
        Engine.Click(Program.ScreenPoint(world));
        Engine.Frame(Frame);
    }
}
