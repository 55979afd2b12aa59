/*
 * Builds rooms as children of one scene-persistent root placed at (1000, 1000, 1000), and gives
 * each live room its own grid cell. CreateRoom makes the root and one shared directional light on
 * first use, adds the room component, then re-lays out all live rooms. AddDefaultRoomConfig reads
 * that light, so at least one CreateRoom call must come first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class CustomRoom : MonoBehaviour {
    static GameObject _root;

    static List<CustomRoom> _list = new List<CustomRoom>();
    static readonly Vector3 LIGHT_ROTATE = new Vector3(356, 325, 55);
    static readonly Color LIGHT_COLOR = new Color32(102, 156, 219, 255);
    static readonly float LIGHT_INTENSITY = 1.23f;
    static readonly Color AMBIENT_COLOR = new Color32(255, 223, 230, 255);
    static Light _light;

    public GameObject AddGameObject(string name) {
        var go = new GameObject(name);
        go.transform.SetParent(gameObject.transform, false);
        return go;
    }

    public static T CreateRoom<T>(string name) where T : CustomRoom {
        if (_root == null) {
            _root = new GameObject("Custom Room Root");
            _root.transform.position = new Vector3(1000, 1000, 1000);
            _root.transform.rotation = Quaternion.identity;
            GameObject.DontDestroyOnLoad(_root);
            InitLight();
        }
        var gameObj = new GameObject(name);
        gameObj.transform.SetParent(_root.transform, false);
        var script = gameObj.AddComponent<T>();
        _list.Add(script);
        ArrayList();
        return script;
    }

    /// <summary>
    /// Splits the index into three 4-bit fields, each scaled by 1000. Bits 8–11 go to the world z
    /// axis and bits 4–7 to the y axis. Example: 18 (0x12) gives (2000, 1000, 0), and 256 gives (0,
    /// 0, 1000). Bits above 11 are dropped, so 4096 maps back to (0, 0, 0).
    /// </summary>
    private static Vector3 GetPos(int index) {
        int y = (index >> 8) & 0xf;     //index /= 256; y = index % 16;
        int z = (index >> 4) & 0xf;     //index /= 16; z = index % 16;
        int x = (index) & 0xf;          //index %= 16; x = index;
        return new Vector3(x*1000, z*1000, y*1000);
    }

    /// <summary>
    /// Rebuilds the list without rooms that Unity reports as destroyed, then reassigns grid cells
    /// by their compacted position. Removing one room therefore shifts every room that came after
    /// it into a new cell.
    /// </summary>
    private static void ArrayList() {
        List<CustomRoom> list = new List<CustomRoom>();
        foreach (var room in _list) {
            if (room == null) continue;
            list.Add(room);
            room.transform.localPosition = GetPos(list.Count - 1);
        }
        _list = list;
    }

    private static void InitLight() {
        _light = CreateDefaultLight("light", _root.transform);
    }

    protected void AddDefaultRoomConfig(Camera c) {
        var config = c.gameObject.AddComponent<RoomConfig>();
        config.settings = new MyRenderSettings { ambientLight = AMBIENT_COLOR };
        config.activeWhenRender = _light.gameObject;
    }

    public static Light CreateDefaultLight(string name, Transform parent) {
        var go = new GameObject(name) {
            transform = {
                parent = parent,
                localPosition = Vector3.zero,
                eulerAngles = LIGHT_ROTATE
            }
        };
        // Created inactive, so the light has no effect until something activates its GameObject.
        go.SetActive(false);

        Light light = go.AddComponent<Light>();
        light.type = LightType.Directional;
        light.color = LIGHT_COLOR;
        light.intensity = LIGHT_INTENSITY;
        return light;
    }
}
