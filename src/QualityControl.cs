/*
 * Keeps the player's quality level, clamped to 1..3 and stored under quality_level in
 * MyPlayerPrefs, and applies startup defaults for texture quality and download limits.
 */
using SLua;
using UnityEngine;

[CustomLuaClass]
public class QualityControl
{
    const string KEY_QUALITY_LEVEL = "quality_level";

    public int QualityLevel { get; private set; }

    /// <summary>
    /// Forces Unity's quality level to 1, then applies the saved level, falling back to
    /// QualityUtils' default. It sets tex_quality to the default texture quality before the config
    /// is loaded; InitCache may later switch it to match the list it found.
    /// </summary>
    public void SetDefaultQuality()
    {
        Log.LogInfo("SetDefaultQuality");
        var config = App.config;

        if (QualitySettings.GetQualityLevel() != 1)
        {
            Log.LogError("当前质量级别不正确!");
            QualitySettings.SetQualityLevel(1);
        }
        int def_level = QualityUtils.GetDefaultQualityLevel();
        int quality_level = MyPlayerPrefs.GetInt(KEY_QUALITY_LEVEL, def_level);

        SetQualityLevel(quality_level, false);
        config.tex_quality = QualityUtils.GetDefaultTextureQuality();

        Log.LogInfo("SetDefaultQuality, def_level:{0}, quality_level:{1}, tex_quality2:{2}", def_level, QualityLevel, config.tex_quality);
        config.SetAllTraceOff();
        config.LoadConfig();

        bool low_device = QualityUtils.IsLowMem;
        // Low-memory devices get 5 concurrent remote and local downloads, others 10.
        resource.DownloadManager.maxLoadingRemote = low_device ? 5 : 10;
        resource.DownloadManager.maxLoadingLocal = low_device ? 5 : 10;
    }

    public void SetQualityLevel(int value, bool show_msg)
    {
        // Out-of-range values are clamped before saving: 0 is stored as 1 and 5 as 3.
        QualityLevel = Mathf.Clamp(value, 1, 3);
        MyPlayerPrefs.SetInt(KEY_QUALITY_LEVEL, QualityLevel);
    }
}
