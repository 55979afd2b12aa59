/*
 * Keeps the local and remote version files that GameLoaderControl loads, and shows a network-error
 * message with a retry button drawn through App.OnGUIEvent2.
 */
using System;
using UnityEngine;
public static class AppLoader
{
    public static LocalIniFile local_version_info = null;
    public static RemoteIniFile remote_version_info1 = null;

    public static void ShowLoadError(Action callback)
    {
        Log.LogGameState("ShowLoadError, stat, callback:{0}", callback);
        GUIStyle lab_style = new GUIStyle(App.skin.GetStyle("lab_error"));
        GUIStyle btn_style = new GUIStyle(App.skin.GetStyle("btn_green"));
        lab_style.fontSize = GUIScale.Scale(lab_style.fontSize);
        btn_style.fontSize = GUIScale.Scale(btn_style.fontSize);
        string lab_text = LocalLang.GetLang("err_network");
        Vector2 sz_lab = lab_style.CalcSize(new GUIContent(lab_text));
        string btn_text = LocalLang.GetLang("btn_reconect");
        Vector2 sz_btn = btn_style.CalcSize(new GUIContent(btn_text));
        // Layout is computed once per call from the current screen: the button is centred and the
        // label sits directly above it.
        Rect rc_btn = new Rect((Screen.width - sz_btn.x) / 2, (Screen.height - sz_btn.y) / 2, sz_btn.x, sz_btn.y);
        Rect rc_lab = new Rect((Screen.width - sz_lab.x) / 2, rc_btn.yMin - sz_lab.y, sz_lab.x, sz_lab.y);

        // Declared null first so the lambda can refer to itself. It unsubscribes before calling
        // callback, so a retry that fails can call ShowLoadError again without stacking two
        // dialogs.
        Action draw_fn = null;
        draw_fn = () =>
        {
            GUI.Label(rc_lab, lab_text, lab_style);
            if (GUI.Button(rc_btn, btn_text, btn_style))
            {
                App.OnGUIEvent2 -= draw_fn;
                Log.LogGameState("ShowLoadError, on_click, callback:{0}", callback);
                callback();
            }
        };

        App.OnGUIEvent2 += draw_fn;
    }
}
