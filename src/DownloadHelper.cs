/*
 * Runs a callback once a bundle, resource pack or download item reports IsDone. If it is already
 * done, the callback runs at once on the caller. Otherwise a coroutine is handed to Task.Run and
 * polls IsDone until it turns true. DelayAddGameObject uses this to build a prefab bundle and
 * parent the result. The remaining helpers fold a list of DownloadItems into a done flag, loaded
 * and total sums, the first error or a match by name. LoadAllTextAssets turns an AssetBundle's
 * TextAssets into a name-to-text map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using resource;
using DG.Tweening;
using UnityEngine;
using U = UnityEngine;

public static class DownloadHelper
{
    public delegate void AddDownloadCallback(DownloadItem item, object user_data);
    public delegate void AddHeadPicCallback(Texture2D tex, object param);
    public delegate void AddPicListCallback(List<Texture2D> picList, object param);
    public delegate void AddAnimationCallback(AnimationClip clip, object param);
    public delegate void AsyncSetTextureCallback(Texture2D tex);

    public delegate void LoadAssetBundleCallback(DownloadItem item, object param);
    
	public delegate void WaitBundleCallback(BaseBundle bundle,object param);
    /// <summary>
    /// Callers must handle both synchronous and deferred invocation, because an already finished
    /// bundle fires the callback before this method returns.
    /// </summary>
    public static void WaitBundle(BaseBundle bundle, WaitBundleCallback callback, object param)
    {
      
        if (bundle.IsDone)
        {
            callback(bundle, param);
        }
        else
        {
            Task.Run(WaitBundleLoop(bundle, callback, param));
        }
    }
    /// <summary>
    /// There is no timeout. A bundle that never finishes keeps this loop yielding forever, and the
    /// callback never runs.
    /// </summary>
    static IEnumerator WaitBundleLoop(BaseBundle bundle, WaitBundleCallback callback, object param)
    {
        while (!bundle.IsDone)
        {
            yield return 100;
        }
        callback(bundle, param);
    }

    /// <summary>
    /// 等待child加载完后,加载到parent_go上
    /// </summary>
    /// <param name="parent_go"></param>
    /// <param name="child_bundle"></param>
    public static void DelayAddGameObject(GameObject parent_go,BaseBundle child_bundle)
    {
        WaitBundle(child_bundle, DelayAddGameObjectCallback, parent_go);
    }

    public static void DelayAddGameObject(GameObject parent_go, string res_id)
    {
        var bundle = BundleManager.GetBundle<PrefabBundle>(PrefabBundle.GetResName(res_id));
        DelayAddGameObject(parent_go, bundle);
    }

    /// <summary>
    /// The parent travels through the untyped param. If it has been destroyed by the time the
    /// bundle finishes, Unity's null check fails and nothing is built. SetParent with false keeps
    /// the child's local position, rotation and scale.
    /// </summary>
    static void DelayAddGameObjectCallback(BaseBundle child_bundle,object param)
    {
        GameObject parent_go = param as GameObject;
        if (parent_go)
        {
            GameObject go = child_bundle.Build() as GameObject;
            if (go)
            {
                go.transform.SetParent(parent_go.transform,false);
                go.SetActive(true);
            }
            else
            {
                Log.LogError("DelayAddGameObjectCallback, failed:" + child_bundle.Config);
            }
        }
    }

    /// <summary>
    /// Same immediate-or-polled pattern as WaitBundle, with a parameterless callback.
    /// </summary>
    public static void WaitPack(ResPack pack,Action callback)
    {
        if(pack.IsDone)
        {
            callback();
        }
        else
        {
            Task.Run(WaitPackLoop(pack,callback));
        }
    }
    static IEnumerator WaitPackLoop(ResPack pack,Action callback)
    {
        while (!pack.IsDone)
        {
            yield return 100;
        }
        callback();
    }


    public delegate void AddSingleWWWCallback(DownloadItem item, object context);
    /// <summary>
    /// The item comes from DownloadManager.GetDownload with false as its second argument. It then
    /// follows the same immediate-or-polled pattern as WaitBundle.
    /// </summary>
    public static void AddSingleWWW(string name,AddSingleWWWCallback callback,object context)
    {
        var item = DownloadManager.GetDownload(name, false);
        
        if(item.IsDone)
        {
            callback(item, context);
        }
        else
        {
            Task.Run(AddSingleWWWLoop(item, callback,context));
        }
    }
    static IEnumerator AddSingleWWWLoop(DownloadItem item, AddSingleWWWCallback callback,object context)
    {
        while (!item.IsDone)
        {
            yield return 100;
        }
        callback(item,context);
    }

    /// <summary>
    /// An empty list counts as all done.
    /// </summary>
    public static bool IsAllDone(List<DownloadItem> list)
    {
        for(int i=0;i<list.Count;++i)
        {
            if(!list[i].IsDone)
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsAllDone(List<PrefabBundle> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (!list[i].IsDone)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sums each item's GetLoaded, e.g. 30 and 50 give 80. Divide by GetTotal on the same list to
    /// get a progress fraction.
    /// </summary>
    public static float GetLoaded(List<DownloadItem> list)
    {
        float loaded = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            loaded += item.GetLoaded();
        }
        return loaded;
    }

    public static float GetTotal(List<DownloadItem> list)
    {
        float total = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            total += item.GetTotal();
        }
        return total;
    }

    /// <summary>
    /// Scans in list order and returns the first item with HasError, or null when none has one.
    /// </summary>
    public static DownloadItem GetErrorItem(List<DownloadItem> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            if (item.HasError)
            {
                return item;
            }
        }
        return null;
    }

    public static bool HasError(List<DownloadItem> list)
    {
        return GetErrorItem(list) != null;
    }

    /// <summary>
    /// Compares BaseName exactly and returns the first match, or null.
    /// </summary>
    public static DownloadItem FindItem(List<DownloadItem> list, string name)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            if (item.BaseName == name)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Non-text assets are skipped. Two TextAssets with the same name make Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    public static Dictionary<string,string> LoadAllTextAssets(AssetBundle ab)
    {
        var dict = new Dictionary<string, string>();
        var objs = ab.LoadAllAssets();
        foreach (var obj in objs)
        {
            if (obj is U.TextAsset)
            {
                var ta = (obj as U.TextAsset);
                dict.Add(obj.name, ta.text);
            }
        }
        return dict;
    }
}
