using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public interface IProgress
{
    float GetLoaded();
    float GetTotal();
}

// The progress line shown for (loaded, total).
public delegate string ProgressFormater(float cur, float max);

public interface IDump
{
    void Dump(StringBuilder sb, string sp);
}

// A game module's entry point, created by type name once the shared data is ready.
public interface IGamePlugin
{
    void Start();
}

// What the game's resource loader offers (Loader); Spark.Assets forwards to the installed one.
public interface ILoader
{
    GameObject GetBundleObj(string config);
    void GetBundleObj(string config, Action<GameObject> onLoaded);
    void SetImage(GameObject go, string res_id);
    void SetImage(RawImage rawImage, string res_id);
    void SetImage(Image im, string res_id);
    Texture2D LoadImage(string res_id);
    Sprite LoadSprite(string atlasName, string sprite_name);
    Sprite LoadSprite(string res_id);
    Sprite LoadSprite(string res_id, float px, float py);
    void SetSprite(GameObject go, string atlasName, string sprite_name);
    void SetSprite(Image image, string atlasName, string sprite_name);
    void LoadAudio(int soundId, Action<AudioClip> callback);
    GameObject LoadPrefab(string config);
    void LoadPrefab(string config, Action<GameObject> callback);
    GameObject GetObject(string config);
    void GetObject(string config, Action<GameObject> callback);
}

public interface IDynTexture
{
    string res_id { get; }
    Texture Texture { get; }
    void AddListener(Action callback);
    void RemoveListener(Action callback);
    bool IsDone { get; }
}
