/*
 * Script-facing wrapper around one loading.BigLoadingPanel, created on the first ShowBigLoading or
 * HideBigLoading. Until then the setters do nothing, because _panel is null.
 */
using System;
using SLua;
using UnityEngine;

[CustomLuaClass]
public class BigLoadingControl
{
    loading.BigLoadingPanel _panel;
    public bool Visible
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Holds the last error passed in, so a repeated identical error is logged once while the panel
    /// is still updated on every call.
    /// </summary>
    string _last_error;

    public void ShowBigLoading(string title)
    {
        Log.LogInfo("ShowBigLoading, title:{0}", title);
        ShowPannel(true);
        SetLoadingTitle(title);
    }
    public void HideBigLoading()
    {
        Log.LogInfo("HideBigLoading");
        ShowPannel(false);
        // Clears progress and formatter after hiding, so the next show starts without stale
        // progress.
        SetProgress(null, null);
    }

    private void ShowPannel(bool show)
    {
        if (_panel == null)
        {
            _panel = new loading.BigLoadingPanel();
        }
        _panel.Show(show);
    }

    public void SetLoadingTitle(string title)
    {
        Log.LogInfo("SetLoadingTitle, title:{0}", title);
        if (_panel != null)
        {
            _panel.Tip1 = title;
        }
    }
    public void SetErrorTitle(string error)
    {
        Log.LogInfo("SetErrorTitle, title:{0}", error);

        if (_last_error != error)
        {
            _last_error = error;
            if (!string.IsNullOrEmpty(error))
            {
                Log.LogError(error);
            }
        }

        if (_panel != null)
        {
            _panel.Error = error;
        }
    }

    public void SetProgress(IProgress prog, ProgressFormater formater)
    {
        if (_panel != null)
        {
            _panel.Progress = prog;
            _panel.ProgressFormater = formater;
        }
    }

    public void SetBackImageId(string res_id)
    {
        if (_panel != null)
        {
            // Null, empty and "0" are ignored, leaving the previous image in place.
            if (!string.IsNullOrEmpty(res_id) && res_id != "0")
                _panel.BackImageId = res_id;
        }
    }
}
