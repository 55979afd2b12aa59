// Stand-in for EasySDK (the device's native layer): dialogs on the console, app-package files read from StreamingAssets.
using System;
using System.IO;
using UnityEngine;

namespace EasySDK
{
    public static class EasyTools
    {
        public static TextReader Input = Console.In;

        // Prints the dialog and answers "ok" or "cancel" from the next input line; at the end of input the dialog stays unanswered.
        public static void ShowDialog(bool cancelable, string title, string text, string btn_ok, string btn_cancel, Action<string> callback)
        {
            Console.WriteLine("[dialog] " + title);
            Console.WriteLine(text);
            Console.WriteLine("[ok] " + btn_ok + "   [cancel] " + btn_cancel);
            string line = Input.ReadLine();
            if (line == null)
            {
                Console.WriteLine("[dialog] no answer");
                return;
            }
            line = line.Trim();
            bool ok = string.Equals(line, "ok", StringComparison.OrdinalIgnoreCase) || (!string.IsNullOrEmpty(btn_ok) && line == btn_ok);
            if (callback != null)
                callback(ok ? "ok" : "cancel");
        }

        static string PackagePath(string path)
        {
            return Path.Combine(Application.streamingAssetsPath, path);
        }

        public static byte[] GetBytes(string path)
        {
            string full = PackagePath(path);
            return File.Exists(full) ? File.ReadAllBytes(full) : null;
        }

        public static bool IsFileExists(string path)
        {
            return File.Exists(PackagePath(path));
        }
    }
}
