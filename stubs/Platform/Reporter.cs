// Stand-in for Reporter (the in-game log viewer asset): keeps the recent log lines while enabled and draws them with GUI.Label.
using System.Collections.Generic;
using UnityEngine;

public partial class Reporter : MonoBehaviour
{
    public int maxLines = 100;
    public float lineHeight = 20;
    readonly List<string> _lines = new List<string>();

    void OnEnable()
    {
        Application.logMessageReceived += OnLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        lock (_lines)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            foreach (string line in condition.Split('\n'))
            {
                _lines.Add(prefix + line.TrimEnd('\r'));
                prefix = "";
            }
            if (_lines.Count > maxLines)
                _lines.RemoveRange(0, _lines.Count - maxLines);
        }
    }

    // Draws the newest lines that fit on the screen, oldest at the top.
    public void OnGUIDraw()
    {
        lock (_lines)
        {
            int fit = Mathf.Max(1, (int)(Screen.height / lineHeight));
            int first = Mathf.Max(0, _lines.Count - fit);
            for (int i = first; i < _lines.Count; ++i)
                GUI.Label(new Rect(0, (i - first) * lineHeight, Screen.width, lineHeight), _lines[i]);
        }
    }
}
