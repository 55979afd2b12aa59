// Tests of the rooms and of the touch input; the test stands where Unity's event system would.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RoomTests : IDisposable
{
    /// <summary>
    /// Error-level log messages gathered during a test; the scene-camera test compares them against
    /// one expected message.
    /// </summary>
    readonly List<string> _errors = new List<string>();

    public RoomTests()
    {
        HostLoop.Init(Path.Combine(Path.GetTempPath(), "room_tests"));
        // The handler is removed in Dispose so that it does not outlive this test instance.
        Application.logMessageReceivedThreaded += OnLog;
    }

    public void Dispose() { Application.logMessageReceivedThreaded -= OnLog; }

    void OnLog(string text, string stack, LogType type) { if (type == LogType.Error) _errors.Add(text); }

    class PlainRoom : CustomRoom { }

    class RenderProbe : MonoBehaviour
    {
        public int renders, lights;
        /// <summary>
        /// Counts the camera's renders and the number of lights present at render time.
        /// </summary>
        void OnPreRender() { renders++; lights = UnityEngine.Object.FindObjectsOfType<Light>().Length; }
    }

    // A room scene as its prefab holds it: a camera at the origin looking down +z, a box 5 units ahead.
    static GameObject MakeScene(string name, out Camera cam, out GameObject box)
    {
        var scene = new GameObject(name);
        // The scene starts inactive, as a prefab holds it. InitScene activates it, as the next
        // test checks.
        scene.SetActive(false);
        cam = new GameObject("cam").AddComponent<Camera>();
        cam.transform.SetParent(scene.transform, false);
        box = new GameObject("box");
        box.AddComponent<BoxCollider>();
        box.transform.SetParent(scene.transform, false);
        box.transform.localPosition = new Vector3(0, 0, 5);
        return scene;
    }

    // A RawImage of the given size whose centre is at screen point (640, 360), as on an overlay canvas.
    static RawImage MakeImage(float w, float h)
    {
        var img = new GameObject("img").AddComponent<RawImage>();
        img.rectTransform.sizeDelta = new Vector2(w, h);
        img.rectTransform.localPosition = new Vector3(640, 360, 0);
        return img;
    }

    /// <summary>
    /// Only the screen position is set; the event system argument is null.
    /// </summary>
    static PointerEventData Pointer(float x, float y) { return new PointerEventData(null) { position = new Vector2(x, y) }; }

    [Fact]
    public void CreateRoom_PlacesRoomsApartAndRenumbersAfterADestroy()
    {
        var rooms = new List<PlainRoom>();
        // Rooms form a grid of 16 per row, 1000 apart, under a parent at (1000,1000,1000). Room i
        // sits at local ((i%16)*1000, (i/16)*1000, 0), so room 18 is at local (2000,1000,0) and
        // world (3000,2000,1000).
        for (int i = 0; i < 19; i++) rooms.Add(CustomRoom.CreateRoom<PlainRoom>("r" + i));
        Assert.Equal(new Vector3(1000, 1000, 1000), rooms[0].transform.position);
        Assert.Equal(new Vector3(1000, 0, 0), rooms[1].transform.localPosition);
        Assert.Equal(new Vector3(0, 1000, 0), rooms[16].transform.localPosition);
        Assert.Equal(new Vector3(3000, 2000, 1000), rooms[18].transform.position);

        // After a destroy, creation renumbers the rooms. Old room 1 becomes index 0 at zero, old
        // 18 becomes 17 at (1000,1000,0), and the new room takes 18 at (2000,1000,0).
        UnityEngine.Object.DestroyImmediate(rooms[0].gameObject);
        var extra = CustomRoom.CreateRoom<PlainRoom>("extra");
        Assert.Equal(Vector3.zero, rooms[1].transform.localPosition);
        Assert.Equal(new Vector3(1000, 1000, 0), rooms[18].transform.localPosition);
        Assert.Equal(new Vector3(2000, 1000, 0), extra.transform.localPosition);
    }

    [Fact]
    public void SceneRoom_RendersIntoTheImageAndHitsItsObjects_DestroyRemovesAll()
    {
        var room = CustomRoom.CreateRoom<GuiSceneBaseRoom>("hero");
        int loaded = 0;
        room.OnRoomLoadEvent += () => loaded++;
        var scene = MakeScene("scene", out Camera cam, out GameObject box);
        // Loading the scene fires OnRoomLoadEvent once, reparents the scene under the room and
        // activates it. The camera stays disabled until an image is set.
        room.InitScene(scene);
        Assert.Equal(1, loaded);
        Assert.True(scene.transform.parent == room.transform && scene.activeSelf);
        Assert.Same(cam, room.GetSceneCamera());
        Assert.Same(box, room.FindObject("box"));
        Assert.False(cam.enabled);

        var img = MakeImage(403, 202);
        room.SetImage(img);
        HostLoop.RunFrame();
        var rt = (RenderTexture)img.texture;
        // Texture sizes are rounded down to multiples of 4, so 403x202 becomes 400x200.
        Assert.Equal(new[] { 400, 200 }, new[] { rt.width, rt.height });
        Assert.True(cam.enabled && cam.targetTexture == rt && rt.IsCreated());

        // The image centre casts along the camera axis. The box's unit collider sits 5 ahead, so
        // its front face is 0.5 nearer, at z 1004.5 from the room at (1000,1000,1000).
        Assert.Same(box, room.HitTest(Pointer(640, 360), -1));
        Assert.True(Vector3.Distance(new Vector3(1000, 1000, 1004.5f), room.GetLastHit().point) < 1e-3f);
        Assert.Null(room.HitTest(Pointer(490, 360), -1));
        // A point on the box's face maps to the image and back onto the box.
        var p = box.transform.position + new Vector3(0.3f, -0.2f, -0.5f);
        Vector2 local = room.WorldToImageLocalPos(p);
        // The point lies right of and below the box centre, so its image-local position has
        // positive x and negative y.
        Assert.True(local.x > 0 && local.y < 0);
        Assert.Same(box, room.HitTest(Pointer(640 + local.x, 360 + local.y), -1));
        Assert.True(Vector3.Distance(p, room.GetLastHit().point) < 1e-3f);
        box.layer = 9;
        // The box is on layer 9, and a mask of 1<<8 admits only layer 8, so nothing is hit.
        Assert.Null(room.HitTest(Pointer(640, 360), 1 << 8));

        // Destroy detaches the scene and clears the camera target at once. The objects themselves
        // are gone only after the next frame, as Unity's == null comparison then shows.
        room.Destroy();
        Assert.Null(scene.transform.parent);
        Assert.Null(cam.targetTexture);
        HostLoop.RunFrame();
        Assert.True(room == null && scene == null && rt == null);
    }

    [Fact]
    public void RoomTexture_FollowsTheImageAndTheScene_ClampedToScreen_RendersOnlyWhileShown()
    {
        var room = CustomRoom.CreateRoom<GuiSceneBaseRoom>("shop");
        var first = MakeScene("first", out Camera cam, out GameObject box);
        room.InitScene(first);
        var probe = cam.gameObject.AddComponent<RenderProbe>();
        var img = MakeImage(2000, 61);
        room.SetImage(img);
        HostLoop.RunFrame();
        var rt = (RenderTexture)img.texture;
        // Width 2000 is clamped to 1280, and height 61 rounds down to 60.
        Assert.Equal(new[] { 1280, 60 }, new[] { rt.width, rt.height });
        Assert.Equal(1, probe.renders);
        int lights = UnityEngine.Object.FindObjectsOfType<Light>().Length;
        Assert.Equal(lights + 1, probe.lights);

        // Hiding the image disables the camera, clears its target and releases the texture.
        // Showing it again reuses the same texture object.
        img.gameObject.SetActive(false);
        HostLoop.RunFrame();
        Assert.False(cam.enabled || cam.targetTexture != null || rt.IsCreated());
        img.gameObject.SetActive(true);
        HostLoop.RunFrame();
        Assert.True(img.texture == rt && rt.IsCreated());
        Assert.Equal(2, probe.renders);

        img.rectTransform.sizeDelta = new Vector2(100, 100);
        HostLoop.RunFrame();
        // A size change replaces the texture: the old one is destroyed and the new one becomes the
        // camera target.
        Assert.True(rt == null && img.texture.width == 100 && cam.targetTexture == img.texture);
        img.rectTransform.sizeDelta = new Vector2(3, 100);   // rounds down to no width
        HostLoop.RunFrame();
        Assert.False(cam.enabled);
        // The renders count stays at 3, so no render happened while the width was 0.
        Assert.Equal(3, probe.renders);

        img.rectTransform.sizeDelta = new Vector2(200, 100);
        HostLoop.RunFrame();
        var rt2 = img.texture;
        var second = MakeScene("second", out Camera cam2, out GameObject box2);
        box2.name = "box2";
        room.InitScene(second);
        // A second scene detaches the first at once and clears its camera's target. The first
        // scene and its texture are destroyed by the next frame, and a new texture goes to the new
        // camera.
        Assert.True(first.transform.parent == null && cam.targetTexture == null);
        Assert.Same(box2, room.FindObject("box2"));
        HostLoop.RunFrame();
        Assert.True(first == null && rt2 == null);
        Assert.Same(img.texture, cam2.targetTexture);
    }

    [Fact]
    public void SceneCameraRoom_UsesTheScreenDirectly_ModeFixedOnceTheCameraIsSet()
    {
        var room = CustomRoom.CreateRoom<GuiSceneBaseRoom>("world");
        // Scene-camera mode is set before the scene, so the camera is enabled at once.
        room.IsSceneCamera = true;
        room.InitScene(MakeScene("scene", out Camera cam, out GameObject box));
        Assert.True(cam.enabled);
        // Once the camera is set, the mode can't change: the setter logs this exact error and
        // keeps true.
        room.IsSceneCamera = false;
        Assert.True(room.IsSceneCamera);
        Assert.Equal(new[] { "set_IsSceneCamera, 相机已经初始化, 无法修改!" }, _errors);

        var img = MakeImage(400, 200);
        room.SetImage(img);
        HostLoop.RunFrame();
        // No texture is made. The camera renders to the screen, so hit tests use screen points
        // directly: (640,360) hits the box and (440,360) misses.
        Assert.True(img.texture == null && cam.targetTexture == null);
        Assert.Same(box, room.HitTest(Pointer(640, 360), -1));
        Assert.Null(room.HitTest(Pointer(440, 360), -1));
    }

    [Fact]
    public void CameraAdjust_RotatesFirstThenMovesAlongTheTurnedAxes()
    {
        var adjust = new GameObject("adjust").AddComponent<RoomCameraAdjustBehaviour>();
        adjust.angle_y = 90; adjust.distance = 10; adjust.offset_x = 2; adjust.offset_y = 1;
        var t = new GameObject("cam").transform;
        adjust.Adjust(t);
        // The 90° turn is applied first, so distance 10 moves back along the turned forward to x
        // -10, and the two offsets land on z and y.
        Assert.True(Vector3.Distance(new Vector3(-10, -1, 2), t.position) < 1e-4f);
        Assert.True(Vector3.Distance(Vector3.right, t.forward) < 1e-4f);
    }

    // A touch pad whose centre is at screen (300, 200), 400 wide, on an overlay canvas; the knob at its centre.
    static Joystick MakeJoystick()
    {
        var pad = new GameObject("pad").AddComponent<RectTransform>();
        pad.gameObject.AddComponent<Canvas>();
        pad.sizeDelta = new Vector2(400, 400);
        pad.localPosition = new Vector3(300, 200, 0);
        var knob = new GameObject("knob").AddComponent<RectTransform>();
        knob.SetParent(pad, false);
        var joy = knob.gameObject.AddComponent<Joystick>();
        joy.Radius = 50;
        return joy;
    }

    static Touch Finger(int id, float x, float y, TouchPhase phase) { return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase }; }

    [Fact]
    public void Joystick_FollowsOneFingerWithinItsRadius_ReportsStartDragEnd()
    {
        var joy = MakeJoystick();
        var seen = new List<string>();
        joy.OnStart = () => seen.Add("start");
        joy.OnDrag = a => seen.Add("drag " + Math.Round(a * Mathf.Rad2Deg));
        joy.OnEnd = () => seen.Add("end");

        // Touches beyond half the pad's width either side are not taken, nor a second finger.
        Input.SetTouches(Finger(1, 550, 200, TouchPhase.Began), Finger(4, 50, 200, TouchPhase.Began),
                         Finger(3, 320, 230, TouchPhase.Began));
        HostLoop.RunFrame();
        Assert.Equal(new Vector3(20, 30, 0), joy.transform.localPosition);
        Input.SetTouches(Finger(3, 450, 200, TouchPhase.Moved), Finger(2, 310, 200, TouchPhase.Began));
        HostLoop.RunFrame();
        Assert.Equal(new Vector3(50, 0, 0), joy.transform.localPosition);
        Assert.Equal(new Vector2(1, 0), joy.Value);
        Input.SetTouches(Finger(2, 310, 200, TouchPhase.Ended), Finger(3, 300, 100, TouchPhase.Ended));
        HostLoop.RunFrame();
        Assert.Equal(Vector3.zero, joy.transform.localPosition);
        Assert.Equal(Vector2.zero, joy.Value);
        // Finger 3 at (320,230) is 20 right and 30 up of the centre, an angle of 56°. At (450,200)
        // it is clamped to radius 50 along x, giving 0°. It ends at (300,100), straight down,
        // giving -90°. Finger 2 is ignored while finger 3 is followed.
        Assert.Equal(new[] { "start", "drag 56", "drag 0", "drag -90", "end" }, seen);
    }

    [Fact]
    public void PointerEvents_ListenerPassesThem_RoomTouchScalesDeltas_ALongDragCancelsTheClick()
    {
        var rect = new GameObject("pad").AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(400, 200);
        var touch = rect.gameObject.AddComponent<RoomTouchBehaviour>();
        var listener = EventTriggerListener.Get(rect.gameObject);
        // A second Get returns the same listener rather than adding another.
        Assert.Same(listener, EventTriggerListener.Get(rect.gameObject));
        var data = Pointer(100, 100);
        data.eligibleForClick = true;
        listener.OnPointerDown(data);                       // nothing assigned yet: nothing reported
        touch.OnPointerDown(data);
        var seen = new List<string>();
        listener.onPointDown = g => seen.Add("down " + g.name);
        listener.onDragStart = g => seen.Add("begin " + g.name);
        listener.onDrag = (g, d) => seen.Add("delta " + d);
        listener.onDragEnd = g => seen.Add("end " + g.name);
        touch.OnPointDownEvent = () => seen.Add("down");
        touch.OnBeginDragEvent = v => seen.Add("begin " + v);
        touch.OnDragEvent = v => seen.Add("drag " + v);
        touch.OnEndDragEvent = v => seen.Add("end " + v);
        Action<Vector2, Vector2> drag = (pos, delta) =>
        {
            data.position = pos;
            data.delta = delta;
            listener.OnDrag(data);
            touch.OnDrag(data);
        };

        touch.OnEndDrag(data);                              // no drag begun: no end
        listener.OnPointerDown(data);
        touch.OnPointerDown(data);
        listener.OnBeginDrag(data);
        touch.OnBeginDrag(data);
        // Deltas are divided by half the rect's size (200,100), so (100,50) reports (0.5,0.5) and
        // (-40,0) reports (-0.2,0).
        drag(new Vector2(106, 108), new Vector2(100, 50));
        Assert.True(data.eligibleForClick);                 // 10 px from the start: still a click
        // (107,108) is about 10.6 px from (100,100), beyond the 10 px limit, so the click is
        // cancelled.
        drag(new Vector2(107, 108), new Vector2(-40, 0));
        Assert.False(data.eligibleForClick);
        data.delta = new Vector2(0, -20);
        listener.OnEndDrag(data);
        touch.OnEndDrag(data);
        // A second end with no drag in progress reports nothing, and the drag begins with a zero
        // vector.
        touch.OnEndDrag(data);
        Assert.Equal(new[] { "down pad", "down", "begin pad", "begin " + Vector2.zero,
                             "delta " + new Vector2(100, 50), "drag " + new Vector2(0.5f, 0.5f),
                             "delta " + new Vector2(-40, 0), "drag " + new Vector2(-0.2f, 0),
                             "end pad", "end " + new Vector2(0, -0.2f) }, seen);
    }
}
