/*
 * Holds a loading screen's texts, progress source and background, and while shown draws them with
 * IMGUI each time App raises OnGUIEvent. Show subscribes Draw on showing and unsubscribes it on
 * hiding, and _shown keeps a repeated call from adding the handler twice. The background is loaded
 * lazily from BackImageId on the first draw and cached until the id changes; a failed load falls
 * back to a default texture from Resources shared by all panels.
 */
using UnityEngine;

namespace loading
{
    // 大加载界面: 显示期间每帧通过 App 的 OnGUI 事件画出 背景, 标题, 进度, 错误
    public class BigLoadingPanel
    {
        public string Tip1;
        public string Error;
        public IProgress Progress;
        public ProgressFormater ProgressFormater;

        string _back_id;
        Texture _back_tex;
        static Texture2D _default_back;
        bool _shown;

        public string BackImageId
        {
            get { return _back_id; }
            set
            {
                // Set only on a change, so assigning the same id again keeps the cached texture
                // instead of reloading it.
                if (_back_id != value)
                {
                    _back_id = value;
                    _back_tex = null;
                }
            }
        }

        public void Show(bool show)
        {
            if (show == _shown)
                return;
            _shown = show;
            if (show)
                App.OnGUIEvent += Draw;
            else
                App.OnGUIEvent -= Draw;
        }

        // Without a formatter the progress shows as a percent, e.g. 25 of 200 => "12%".
        string GetProgressText()
        {
            if (Progress == null)
                return null;
            float cur = Progress.GetLoaded();
            float max = Progress.GetTotal();
            if (ProgressFormater != null)
                return ProgressFormater(cur, max);
            // A max of 0 or less shows 0% rather than dividing by zero; the cast truncates, so
            // 12.5 becomes 12.
            int percent = max > 0 ? (int)(cur * 100 / max) : 0;
            return percent + "%";
        }

        Texture GetBackImage()
        {
            if (_back_tex == null && !string.IsNullOrEmpty(_back_id))
            {
                try
                {
                    _back_tex = new Loader().LoadImage(_back_id);
                }
                catch (System.Exception ex)
                {
                    Log.LogError("BigLoadingPanel, cant load back image:{0}, {1}", _back_id, ex.Message);
                    // Clearing the id stops the load from being retried on every draw; the default
                    // background is used from then on.
                    _back_id = null;
                }
            }
            if (_back_tex != null)
                return _back_tex;
            if (_default_back == null)
                _default_back = Resources.Load("images/loading/bg_loading", typeof(Texture2D)) as Texture2D;
            return _default_back;
        }

        void Draw()
        {
            float sw = Screen.width, sh = Screen.height;
            // Row height is a twentieth of the screen height but at least 20 pixels, e.g. 54 on a
            // 1080-pixel screen; tip, progress and error take the rows 4, 3 and 2 row heights up
            // from the bottom.
            float line = Mathf.Max(20, sh / 20);
            Texture back = GetBackImage();
            if (back != null)
                GUI.DrawTexture(new Rect(0, 0, sw, sh), back, ScaleMode.ScaleAndCrop);

            if (!string.IsNullOrEmpty(Tip1))
                GUI.Label(new Rect(0, sh - line * 4, sw, line), Tip1);
            string prog = GetProgressText();
            if (!string.IsNullOrEmpty(prog))
                GUI.Label(new Rect(0, sh - line * 3, sw, line), prog);
            if (!string.IsNullOrEmpty(Error))
                GUI.Label(new Rect(0, sh - line * 2, sw, line), Error);
        }
    }
}
