// The host's part, as the Unity player would do it: sets the screen, platform and prefs file,
// registers the scene builders, loads the main menu and runs frames on the input commands read
// from standard input, one a line, printing what a player would see.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    static bool s_touch;

    /// <summary>Builds the shared assets and registers a builder for each scene the game loads by name.</summary>
    public static void Register(bool free)
    {
        Persistent.Build(free);
        Engine.RegisterScene(Persistent.Menu, MenuScene.Build);
        Engine.RegisterScene(Persistent.Location, LocationScene.Build);
        LevelScene.Register();
        FinishScene.Register();
    }

    public static int Main(string[] args)
    {
        bool free = false;
        string prefs = "game.prefs";
        string first = Persistent.Menu, capture = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--free") free = true;
            else if (args[i] == "--android") s_touch = true;
            else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--level" && i + 1 < args.Length) first = args[++i];
            else if (args[i] == "--capture" && i + 1 < args.Length) capture = args[++i];
            else { Console.Error.WriteLine("usage: Example [--free] [--android] [--prefs FILE] [--level NAME] [--capture PATH] < commands"); return 2; }
        }
        Engine.SetScreen(1024, 768);
        Engine.SetPlatform(s_touch ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer);
        Engine.SetPrefsFile(prefs);
        // The mouse rests in the middle of the screen, away from the edges that scroll a level.
        Engine.SetMouse(new Vector3(512, 384, 0), false, false);
        Register(free);
        // The first scene (the main menu, or a level as the editor starts one) loads and runs its first frame.
        Run(() => { Engine.LoadScene(first); Engine.Step(); });
        if (capture != null)
        {
            // The developer's screenshot object, its box ticked: it saves PATH.png on the next frame.
            ScreenCapture shot = new GameObject("screen_capture").AddComponent<ScreenCapture>();
            shot.path = capture;
            shot.name = "";
            shot.Capture = true;
        }

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            Engine.Out.WriteLine("> " + string.Join(" ", w));
            if (w[0] == "quit")
            {
                Run(Engine.Quit);
                return 0;
            }
            Run(() => Command(line));
        }
        return 0;
    }

    /// <summary>A frame that throws (e.g. the load of a scene with no builder) is printed, and the run goes on.</summary>
    static void Run(Action action)
    {
        try { action(); }
        catch (Exception e) { Engine.Out.WriteLine("error: " + e.Message); }
    }

    /// <summary>Carries out one input command (all but quit) by running frames.</summary>
    public static void Command(string line)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            // A press frame, a release frame, and one frame more: the GUI handles input a frame late.
            case "click":
            case "tap":
                bool mouse = w[0] == "click";
                Pointer(mouse, P(w, 1), Vector2.zero, TouchPhase.Began);
                Pointer(mouse, P(w, 1), Vector2.zero, TouchPhase.Ended);
                Engine.Step();
                break;
            case "drag":
                // A press, ten moves, a release: with the mouse, or a touch with --android.
                Vector3 from = P(w, 1), to = P(w, 3), last = from;
                Pointer(!s_touch, from, Vector2.zero, TouchPhase.Began);
                for (int i = 1; i <= 10; i++)
                {
                    Vector3 at = from + (to - from) * (i / 10f);
                    Pointer(!s_touch, at, at - last, TouchPhase.Moved);
                    last = at;
                }
                Pointer(!s_touch, to, Vector2.zero, TouchPhase.Ended);
                Engine.Step();
                break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                Engine.SetKey(key, true, true);
                for (int i = w.Length > 2 ? (int)N(w[2]) : 1; i > 0; i--) Engine.Step();
                Engine.SetKey(key, false, false);
                break;
            case "mouse":
                Engine.SetMouse(P(w, 1), false, false);
                Engine.Step();
                break;
            case "pinch":
                LevelExtras.Pinch(P(w, 1), N(w[3]), N(w[4]));
                break;
            case "camera":
                LevelExtras.Show(Engine.Out);
                break;
            case "scroll":
                Engine.SetScroll(N(w[1]));
                Engine.Step();
                break;
            case "wait":
                for (int i = 0; i < (int)N(w[1]); i++) Engine.Step();
                break;
            case "pause":
                // The app goes to the background and comes back.
                Engine.Pause(true);
                Engine.Pause(false);
                break;
            case "show":
                Gui.Show(Engine.Out);
                break;
            case "prefs":
                Gui.Prefs(Engine.Out);
                break;
            default:
                Engine.Out.WriteLine("unknown command: " + w[0]);
                break;
        }
    }

    /// <summary>One frame of the pointer at screen pixels: the mouse (press, move, release) or a touch.</summary>
    static void Pointer(bool mouse, Vector3 at, Vector2 delta, TouchPhase phase)
    {
        if (mouse) Engine.SetMouse(at, phase == TouchPhase.Began, phase == TouchPhase.Ended);
        else Engine.SetTouches(new Touch(at, delta, phase));
        Engine.Step();
    }

    static Vector3 P(string[] w, int i) { return new Vector3(N(w[i]), N(w[i + 1]), 0); }

    static float N(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
