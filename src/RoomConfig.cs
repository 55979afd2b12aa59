using UnityEngine;

// The render settings a room's camera draws with (CustomRoom.AddDefaultRoomConfig).
public class MyRenderSettings
{
    public Color ambientLight;

    public static MyRenderSettings Current()
    {
        return new MyRenderSettings { ambientLight = RenderSettings.ambientLight };
    }

    public void Apply()
    {
        RenderSettings.ambientLight = ambientLight;
    }
}

/// <summary>
/// On a room's camera: while it renders, the room's settings apply and activeWhenRender (the
/// room light) is active; after the render both go back to what they were.
/// </summary>
public class RoomConfig : MonoBehaviour
{
    public MyRenderSettings settings;
    public GameObject activeWhenRender;

    MyRenderSettings _saved;
    bool _was_active;

    void OnPreRender()
    {
        if (settings != null)
        {
            _saved = MyRenderSettings.Current();
            settings.Apply();
        }
        if (activeWhenRender != null)
        {
            _was_active = activeWhenRender.activeSelf;
            activeWhenRender.SetActive(true);
        }
    }

    void OnPostRender()
    {
        if (_saved != null)
        {
            _saved.Apply();
            _saved = null;
        }
        if (activeWhenRender != null)
        {
            activeWhenRender.SetActive(_was_active);
        }
    }
}
