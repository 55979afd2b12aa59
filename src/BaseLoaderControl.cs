/*
 * Exposed to Lua, it starts two loading sequences as tasks. StartBase shows the loading screen,
 * applies default quality, initialises the cache, loads shared assets and, only if they succeed,
 * installs Loader and launches the game. StartPrivate runs the private-asset update and then calls
 * the stored callback whatever the outcome.
 */
using System.Collections;
using System;
using UnityEngine;
using SLua;
using resource;

[CustomLuaClass]
public class BaseLoaderControl
{
    public void StartBase()
    {
        Task.Run(_StartBase());
    }

    public void StartPrivate(string dir_name, string res_ver, System.Action callback)
    {
        // Only one callback is held, so a second StartPrivate before the first finishes makes both
        // runs call the newer callback.
        onPrivateFinished = callback;
        Task.Run(_StartPrivate(dir_name, res_ver));
    }

    IEnumerator _StartPrivate(string dir_name,string res_ver)
    {
        Log.LogInfo("Start Download Private Assets!");
        yield return Task.Call(BaseAppLoader.UpdatePrivateAssets(dir_name, res_ver));

        if(onPrivateFinished != null)
        {
            onPrivateFinished();
        }
    }

    System.Action onPrivateFinished;

    IEnumerator _StartBase()
    {
        Log.LogInfo("Start Download Share Assets!");
        App.DrawBigLoadingEnabled = false;

        BaseMM.big_loading.ShowBigLoading(LocalLang.GetLang("stat_load_start_base"));
        {
            BaseMM.quality.SetDefaultQuality();
            yield return Task.Call(BaseAppLoader.InitCache());
            FileList.SetQuality(App.config.tex_quality);
        }

        Log.LogInfo("Start UpdateShareAssets!");
        yield return Task.Call(BaseAppLoader.UpdateShareAssets("1.02"));

        if (!BaseAppLoader.InitSharedAssetsOK)
        {
            // On failure it stops here; the error title set during loading stays on screen and the
            // game is not launched.
            yield break;
        }

        Log.LogInfo("DownLoadAssets succ!");
        //>>>成功
        Spark.Assets.SetLoader(new Loader());
        GameLauncher.LaunchGame();
    }
}
