// The host's part (the player): loads scene 0 and runs frames at 30 per second, paced in real
// time, while it reads commands from standard input, one a line:
//   wait SECONDS | tap NAME | type NAME TEXT | touch X Y | touch NAME | key KEYCODE | show
// End of input quits.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// One frame is 1/30 s, about 0.0333 s. Every frame passes this fixed step to Engine.Frame,
    /// however long the frame really took.
    /// </summary>
    private const float FrameTime = 1f / 30f;
    private static readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// The clock time, in seconds, at which the next frame may start.
    /// </summary>
    private static double nextFrame;

    public static void Main()
    {
        Scenes.Register();
        Application.LoadLevel("loader");
        BlockingCollection<string> commands = new BlockingCollection<string>();
        // Console.ReadLine blocks, so input is read on a background thread that only fills the
        // queue. The main loop takes one command whenever one is waiting and runs a frame
        // otherwise. CompleteAdding at end of input makes IsCompleted true once the queue is
        // empty, and that ends Main.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (!commands.IsCompleted)
        {
            string command;
            if (commands.TryTake(out command))
                Run(command.Trim());
            else
                NextFrame();
        }
    }

    private static void NextFrame()
    {
        double wait = nextFrame - clock.Elapsed.TotalSeconds;
        if (wait > 0)
            Thread.Sleep(TimeSpan.FromSeconds(wait));
        // Math.Max stops the deadline from falling more than one frame behind. For example, after
        // a stall with nextFrame at 1.0 and the clock at 1.5, the new deadline is max(1.0, 1.4667)
        // + 0.0333 = 1.5. So at most one frame runs late, without a burst of frames to catch up.
        nextFrame = Math.Max(nextFrame, clock.Elapsed.TotalSeconds - FrameTime) + FrameTime;
        Engine.Frame(FrameTime);
    }

    private static void Run(string command)
    {
        // The limit of 3 keeps the rest of the line, spaces included, in words[2]. For example,
        // "type nickname Max Power" gives the text "Max Power".
        string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        Console.WriteLine("> " + command);
        switch (words[0])
        {
            case "wait":
                // Frames are run in place until the time has passed; commands typed meanwhile wait
                // in the queue.
                double until = clock.Elapsed.TotalSeconds + double.Parse(words[1], CultureInfo.InvariantCulture);
                while (clock.Elapsed.TotalSeconds < until)
                    NextFrame();
                break;
            case "tap":
                UIControl control = Find<UIControl>(words[1]);
                // Going through OnInput runs the control's input delegates before its own tap
                // action.
                if (control != null)
                    control.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
                break;
            case "type":
                UITextField field = Find<UITextField>(words[1]);
                int insert = 0;
                if (field != null)
                    field.SetInputText(words.Length > 2 ? words[2] : string.Empty, ref insert);
                break;
            case "touch":
                Touch(words);
                break;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "show":
                foreach (SpriteText label in UnityEngine.Object.FindObjectsOfType(typeof(SpriteText)))
                    Console.WriteLine(label.gameObject.name + ": " + label.Text);
                foreach (UITextField textField in UnityEngine.Object.FindObjectsOfType(typeof(UITextField)))
                    Console.WriteLine(textField.gameObject.name + ": [" + textField.Content + "]");
                UIPanelManager panels = UIPanelManager.instance;
                if (panels != null && panels.CurrentPanel != null)
                    Console.WriteLine("panel: " + panels.CurrentPanel.gameObject.name);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    // A touch at pixels X,Y, or at the screen point of the live object NAME.
    private static void Touch(string[] words)
    {
        // Three words are read as "touch X Y", and two as "touch NAME".
        if (words.Length == 3)
        {
            Engine.Click(new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0));
            return;
        }
        Transform target = Find<Transform>(words[1]);
        if (target != null)
            Engine.Click(ScreenPoint(target.position));
    }

    /// <summary>
    /// Maps a world point to pixels for an orthographic camera centred on its position, with
    /// half-height orthographicSize and half-width orthographicSize times aspect. With the camera
    /// at the origin, size 160, a 480x320 screen and aspect 1.5, the point (180, -120) maps to
    /// (420, 40).
    /// </summary>
    public static Vector3 ScreenPoint(Vector3 world)
    {
        Camera cam = Camera.main;
        Vector3 offset = world - cam.transform.position;
        return new Vector3((offset.x / (cam.orthographicSize * cam.aspect) + 1) / 2 * Screen.width,
            (offset.y / cam.orthographicSize + 1) / 2 * Screen.height, 0);
    }

    /// <summary>
    /// Returns the first live component whose object has this exact name, so of several such
    /// objects only one is reached. When none matches, it prints a note and returns null, and every
    /// caller checks for that.
    /// </summary>
    public static T Find<T>(string name) where T : Component
    {
        foreach (T c in UnityEngine.Object.FindObjectsOfType(typeof(T)))
            if (c.gameObject.name == name)
                return c;
        Console.WriteLine("no live " + typeof(T).Name + " named " + name);
        return null;
    }
}
