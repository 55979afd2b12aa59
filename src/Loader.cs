/*
 * Implements ILoader on top of BundleManager. It builds UI objects from UIBundle2 bundles and
 * loads textures, atlas sprites, audio clips and prefabs by composing relative paths such as
 * icons/<id>.ab, atlas/<name>.ab and prefab/<config>.ab. Most operations come in two forms: one
 * calls GetBundle with true and reads the result at once, the other delivers the result through a
 * callback. Textures and atlases are registered with UIResPool before they are used.
 */
using SLua;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using resource;
using mygui2;
using UnityEngine.UI;

public class Loader : ILoader
{
    public GameObject GetBundleObj(string config)
    {
        var bundle = BundleManager.GetBundle<UIBundle2>(config, true);
        var go = bundle.BuildByName("main");
        go.name = config;
        return go;
    }

    /// <summary>
    /// The object is built only from the OnLoaded handler; clearing OnLoaded afterwards drops every
    /// handler attached to that bundle, not just this one.
    /// </summary>
    public void GetBundleObj(string config, System.Action<GameObject> onLoaded)
    {
        var bundle = BundleManager.GetBundle<UIBundle2>(config, false);
        bundle.OnLoaded += delegate (BaseBundle loaded_bundle)
        {
            var go = bundle.BuildByName("main");
            go.name = config;
            if (onLoaded != null)
            {
                onLoaded(go);
            }
            bundle.OnLoaded = null;
        };
    }

    //为兼容旧的接口，请勿取消使用
    public void SetImage(GameObject go, string res_id)
    {
        RawImage rawImage = go.GetComponent<RawImage>();
        SetImage(rawImage, res_id);
    }

    public void SetImage(RawImage rawImage, string res_id)
    {
        var texture = LoadImage(res_id);
        rawImage.texture = texture;
    }

    public void SetImage(Image im, string res_id)
    {
        var img = LoadImage(res_id);
        im.sprite = SimpleUtils.CreateSprite(img);
    }

    /// <summary>
    /// For res_id "101" it loads icons/101.ab; the result is null when the bundle's main object is
    /// not a Texture2D.
    /// </summary>
    public UnityEngine.Texture2D LoadImage(string res_id)
    {
        var bundle = resource.BundleManager.GetBundle<resource.SingleBundle>("icons/" + res_id + ".ab", true);
        UIResPool.AddTexture(bundle.item);
        return bundle.item.MainObj as Texture2D;
    }

    //为兼容旧的接口
    public Sprite LoadSprite(string atlasName, string sprite_name)
    {
        // The atlas is registered first so GetAtlasInfo can find it under the same atlasName.
        var bundle = resource.BundleManager.GetBundle<resource.SingleBundle>("atlas/" + atlasName + ".ab", true);
        UIResPool.AddAtlas(bundle.item);

        return mygui2.UIResPool.GetAtlasInfo(atlasName).GetSprite(sprite_name);
    }

    public Sprite LoadSprite(string res_id)
    {
        var image = LoadImage(res_id);
        return SimpleUtils.CreateSprite(image);
    }

    public Sprite LoadSprite(string res_id, float px, float py)
    {
        var image = LoadImage(res_id);
        return SimpleUtils.CreateSprite(image, px, py);
    }

    /// <summary>
    /// A UI Image is used when the object has one; otherwise the sprite goes on a SpriteRenderer,
    /// added if missing.
    /// </summary>
    public void SetSprite(GameObject go, string atlasName, string sprite_name)
    {
        Image im = go.GetComponent<Image>();
        if (im != null)
        {
            DoSetSprite(im, atlasName, sprite_name);
        }
        else
        {
            DoSetSprite(go, atlasName, sprite_name);
        }
    }

    public void SetSprite(Image image, string atlasName, string sprite_name)
    {
        DoSetSprite(image, atlasName, sprite_name);
    }

    /// <summary>
    /// A finished bundle calls back at once; otherwise a task waits for it. A bundle that ends with
    /// an error never calls the callback.
    /// </summary>
    public void LoadAudio(int soundId, System.Action<AudioClip> callback)
    {
        var bundle = resource.BundleManager.GetBundle<resource.AudioBundle>(resource.AudioBundle.GetResName(soundId), true);

        if (bundle.IsDone)
        {
            if (bundle.HasError)
            {
                bundle = null;
            }

            if (bundle != null)
            {
                callback(bundle.Clip);
            }
        }
        else
        {
            Task.Run(_LoadAudioBundle(bundle, callback));
        }
    }

    IEnumerator _LoadAudioBundle(resource.AudioBundle bundle, System.Action<AudioClip> callback)
    {
        while (!bundle.IsDone)
        {
            yield return 100;
        }

        if (bundle.HasError)
        {
            bundle = null;
        }

        if (bundle != null)
        {
            callback(bundle.Clip);
        }
    }

    void DoSetSprite(Image image, string atlasName, string sprite_name)
    {
        var bundle = resource.BundleManager.GetBundle<resource.SingleBundle>("atlas/" + atlasName + ".ab", true);
        UIResPool.AddAtlas(bundle.item);

        image.sprite = mygui2.UIResPool.GetAtlasInfo(atlasName).GetSprite(sprite_name);
    }

    void DoSetSprite(GameObject go, string atlasName, string sprite_name)
    {
        mygui2.UIResPool.AddAtlas(resource.BundleManager.GetBundle<resource.SingleBundle>("atlas/" + atlasName + ".ab", true).item);

        if (go.GetComponent<SpriteRenderer>() == null)
        {
            go.AddComponent<SpriteRenderer>();
        }
        go.GetComponent<SpriteRenderer>().sprite = mygui2.UIResPool.GetAtlasInfo(atlasName).GetSprite(sprite_name);
    }

    /// <summary>
    /// Returns null when FileManager has no entry for the path. Unlike GetObject, it returns
    /// bundle.Prefab itself, with no GameObject.Instantiate, after activating it.
    /// </summary>
    public GameObject LoadPrefab(string config)
    {
        if (FileManager.HasFileInfo("prefab/" + config + ".ab"))
        {
            var bundle = resource.BundleManager.GetBundle<resource.PrefabBundle>("prefab/" + config + ".ab", true);
            GameObject go = bundle.Prefab;
            go.SetActive(true);
            return go;
        }
        return null;
    }

    /// <summary>
    /// When the path is unknown, nothing is loaded and the callback is never called.
    /// </summary>
    public void LoadPrefab(string config, System.Action<GameObject> callback)
    {
        string rel_path = "prefab/" + config + ".ab";
        if (FileManager.HasFileInfo(rel_path))
        {
            BundleManager.GetBundle<PrefabBundle>(rel_path, delegate (PrefabBundle bundle)
            {
                if (callback != null)
                {
                    callback(bundle.Prefab);
                }
            });
        }
    }

    /// <summary>
    /// Prefab bundles take priority. Otherwise the name is prefixed with "ui_" unless it already
    /// has it, so "bag" and "ui_bag" both build ui_bag.
    /// </summary>
    public GameObject GetObject(string config)
    {
        string path = "prefab/" + config + ".ab";
        if (FileManager.HasFileInfo(path))
        {
            var bundle = resource.BundleManager.GetBundle<resource.PrefabBundle>(path, true);
            GameObject retObj = null;
            GameObject loadObj = bundle.Prefab;
            if (loadObj != null)
            {
                retObj = GameObject.Instantiate(loadObj);
                retObj.SetActive(true);
            }
            return retObj;
        }

        if(!config.StartsWith("ui_"))
        {
            config = "ui_" + config;
        }

        var ui_bundle = resource.BundleManager.GetBundle<resource.UIBundle2>(config, true);
        var go = ui_bundle.BuildByName("main");
        go.name = config;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// The prefab branch hands the callback an inactive instance, or null when the bundle has no
    /// prefab. The UI branch builds only when a callback was given.
    /// </summary>
    public void GetObject(string config, System.Action<GameObject> callback)
    {
        string path = "prefab/" + config + ".ab";
        if (FileManager.HasFileInfo(path))
        {
            PrefabBundle bundle = resource.BundleManager.GetBundle<PrefabBundle>(path, true);
            bundle.OnLoaded += delegate(BaseBundle loaded_bundle)
            {
                GameObject retObj = null;
                GameObject loadObj = bundle.Prefab;
                if (loadObj != null)
                {
                    retObj = GameObject.Instantiate(loadObj);
                }

                if (callback != null)
                {
                    callback(retObj);
                }
            };
        }
        else
        {
            if (!config.StartsWith("ui_"))
            {
                config = "ui_" + config;
            }

            resource.BundleManager.GetBundle<resource.UIBundle2>(config, delegate (resource.UIBundle2 ui_bundle)
            {
                if (callback != null)
                {
                    var go = ui_bundle.BuildByName("main");
                    go.SetActive(true);
                    go.name = config;
                    callback(go);
                }
            });
        }
    }
}
