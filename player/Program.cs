// The host's part of a Unity scene for this client: lays out the scene's objects and runs the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Player
{
    // What the scene holds: "Main" with Config and GameLauncher, and its inactive child "Reporter".
    public static GameObject BuildScene()
    {
        GameObject main = new GameObject("Main");
        main.AddComponent<Config>();
        GameLauncher launcher = main.AddComponent<GameLauncher>();
        GUISkin skin = new GUISkin();
        skin.label = new GUIStyle { fontSize = 20 };
        skin.customStyles = new GUIStyle[] {
            new GUIStyle(skin.label) { name = "lab_error" },
            new GUIStyle(skin.label) { name = "btn_green" },
        };
        launcher.skin = skin;

        GameObject reporter = new GameObject("Reporter");
        reporter.transform.SetParent(main.transform, false);
        reporter.SetActive(false);
        reporter.AddComponent<Reporter>();
        reporter.AddComponent<ReporterGUI>();
        return main;
    }

    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: player <persistent folder> [frames]");
            return 2;
        }
        int frames = args.Length > 1 ? int.Parse(args[1]) : int.MaxValue;
        HostLoop.Init(System.IO.Path.GetFullPath(args[0]));
        EasySDK.EasyTools.Input = Console.In;
        BuildScene();

        List<string> shown = new List<string>();
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < frames && !HostLoop.QuitRequested; i++)
        {
            HostLoop.RunFrame();
            // Like the engine, hold the frame rate the client asks for.
            if (Application.targetFrameRate > 0)
            {
                int wait = (int)((i + 1) * 1000L / Application.targetFrameRate - clock.ElapsedMilliseconds);
                if (wait > 0) System.Threading.Thread.Sleep(wait);
            }
            if (!GUIRecord.Items.SequenceEqual(shown))
            {
                shown = new List<string>(GUIRecord.Items);
                Console.WriteLine("== screen, frame " + Time.frameCount + " ==");
                foreach (string item in shown)
                {
                    Console.WriteLine("  " + item);
                }
            }
        }
        return 0;
    }
}
