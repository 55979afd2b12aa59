using System.Collections.Generic;
using UnityEngine;

// What a UI component loads its resources through when UIResPool.ReloadResource reaches it.
public interface IResourceLoader
{
    bool HasSprite(string atlas_name, string sprite_name);
    // id: "<atlas>/<sprite>"
    Sprite SpriteFromId(Component comp, string id);
    Texture TextureFromId(Component comp, string id);
    Font FontFromId(Component comp, string id);
    string LangFromId(Component comp, string id);
}

public interface IResourceSaver
{
    // true: 清除组件持有的资源
    bool IsDoClear { get; }
}

// A UI component whose resources are dropped when saved and found again by id when loaded.
public interface IResourceOwner
{
    void ClearResource(IResourceSaver saver);
    void LoadResource(IResourceLoader loader);
}

public interface IPropertiesOwner
{
    void SaveProperties(Dictionary<string, object> ht);
    void LoadProperties(Dictionary<string, object> ht);
}

// Holds resources loaded at run time, which a copy of its object (ugui_ext.CreateCopy) must keep.
public interface IExtraResourceOwner
{
    void CollectExtraResources(List<object> list);
}

// Keeps references on a copy, so the resources live as long as the copy does.
public class ObjRefBehaviour : MonoBehaviour
{
    public List<object> refs = new List<object>();

    public void AddRefList(List<object> list)
    {
        refs.AddRange(list);
    }
}

// Free key=value text set on an object (mygui_ext.GetStrDataDict).
public class DataBehaviour : MonoBehaviour
{
    public string str_data;
}
