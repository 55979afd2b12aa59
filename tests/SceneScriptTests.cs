// The scene scripts on the host (Background, ColorRandom, ColorSettter, Rotate, TargetFollow, FPS,
// DontDestroyOnLoadScript, BehaviorTree), frames run by HostLoop.RunFrame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using SLua;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Moves its object by (1, 2, 3) in every Update, so TargetFollow has a target whose position
/// changes during the same frame.
/// </summary>
public class SceneMover : MonoBehaviour
{
    void Update() { transform.position += new Vector3(1, 2, 3); }
}

public class SceneScriptTests : IDisposable
{
    /// <summary>
    /// Each test starts from a freshly initialised host on the same temp folder.
    /// </summary>
    public SceneScriptTests() { HostLoop.Init(Path.Combine(Path.GetTempPath(), "t1_scene")); }

    public void Dispose()
    {
        // Resets ColorSettter's private static colors field to null through reflection, so that
        // the NullReferenceException check before InitColors holds in every test run. Lua is then
        // closed and the host is reinitialised, so no objects carry over into the next test.
        typeof(ColorSettter).GetField("colors", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        LuaSvr.Close();
        HostLoop.Init(Path.Combine(Path.GetTempPath(), "t1_scene"));
    }

    /// <summary>
    /// Signed area of the triangle in the XY plane: half the 2D cross product of (b - a) and (c -
    /// a). It is positive for counter-clockwise order, e.g. (0,0), (1,0), (0,1) gives (1*1 - 0*0) /
    /// 2 = 0.5.
    /// </summary>
    static float Area(Vector3 a, Vector3 b, Vector3 c) { return ((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2; }

    [Fact]
    public void Background_BuildsTheTiledGridAtStart()
    {
        // The MeshFilter exists before Background is added, so Background has a filter to fill.
        var go = new GameObject("bg", typeof(MeshFilter));
        var bg = go.AddComponent<Background>();
        bg.tileX = 4; bg.tileY = 6;
        HostLoop.RunFrame();
        Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
        Vector3[] v = mesh.vertices;
        int[] tri = mesh.triangles;
        // The mesh spans tileX and tileY on each side of the origin, making the full grid 8 by 12.
        Assert.Equal(new Vector3(-4, -6, 0), mesh.bounds.min);
        Assert.Equal(new Vector3(4, 6, 0), mesh.bounds.max);
        // 18 triangles: 2 for the centre quad (vertices 0 to 3) and 16 for the 8 ring quads around
        // it.
        Assert.Equal(18 * 3, tri.Length);
        float centre = 0, ring = 0;
        for (int i = 0; i < tri.Length; i += 3)
        {
            float a = Area(v[tri[i]], v[tri[i + 1]], v[tri[i + 2]]);
            Assert.True(a > 0);                              // one winding, no folded cell
            // The centre quad owns vertex indices 0 to 3, so a triangle is classed by its first
            // index, and the inner loop checks that its other two corners agree.
            bool inner = tri[i] < 4;
            for (int k = 0; k < 3; k++)
            {
                Assert.Equal(inner, tri[i + k] < 4);         // the ring keeps its own corners
                Assert.Equal(inner ? 1f : 0.9f, mesh.colors[tri[i + k]].r);
            }
            if (inner) centre += a; else ring += a;
        }
        // Centre area is tileX * tileY = 24; the ring is the remainder of the 8 x 12 = 96 grid,
        // i.e. 72.
        Assert.Equal(4 * 6, centre);
        Assert.Equal(8 * 12 - 4 * 6, ring);
        // Each vertex's UV equals its XY position, so UVs run from -4 to 4 and from -6 to 6.
        for (int i = 0; i < v.Length; i++) Assert.Equal(new Vector2(v[i].x, v[i].y), mesh.uv[i]);
    }

    [Fact]
    public void Rotate_TurnsYBy100DegreesASecond_FromTheStartRotation()
    {
        var go = new GameObject("spin");
        go.transform.rotation = Quaternion.Euler(30, 20, 0);
        go.AddComponent<Rotate>();
        // 3 * 1/30 s = 0.1 s at 100 degrees a second gives 10 degrees, so Y goes from 20 to 30.
        // Unity's quaternion == allows a small tolerance, which is why it is used instead of
        // Assert.Equal.
        HostLoop.Run(3);                                     // 3 frames of 1/30 s
        Assert.True(Quaternion.Euler(30, 30, 0) == go.transform.rotation);
        // Half time scale makes the frame's delta 1/60 s, so Y gains 100/60 degrees.
        Time.timeScale = 0.5f;
        HostLoop.RunFrame();
        Assert.True(Quaternion.Euler(30, 30 + 100f / 60, 0) == go.transform.rotation);
    }

    [Fact]
    public void TargetFollow_TakesXYAfterUpdate_KeepsZ_StopsWithoutTarget()
    {
        var target = new GameObject("target");
        target.AddComponent<SceneMover>();
        var cam = new GameObject("cam");
        cam.transform.position = new Vector3(0, 0, -10);
        var follow = cam.AddComponent<TargetFollow>();
        follow.target = target.transform;
        HostLoop.RunFrame();
        Assert.Equal(new Vector3(1, 2, 3), target.transform.position);
        // The camera copies the target's X and Y after SceneMover has moved it in the same frame,
        // and keeps its own Z of -10.
        Assert.Equal(new Vector3(1, 2, -10), cam.transform.position);  // the same frame
        UnityEngine.Object.Destroy(target);
        // In the first of these frames the target still moves to (2, 4, 6) and the camera follows
        // it; after that the target is destroyed, and the camera stays where it is.
        HostLoop.Run(2);                                     // the target goes at the end of the first
        Assert.Equal(new Vector3(2, 4, -10), cam.transform.position);
        // Unity's overloaded == reports the destroyed Transform as null.
        Assert.True(follow.target == null);
    }

    [Fact]
    public void FPS_ShowsFramesOverRealTimeEachInterval()
    {
        var fps = new GameObject("fps").AddComponent<FPS>();
        fps.updateInterval = 0.1f;
        HostLoop.RunFrame();
        // Before a full interval has passed, the label shows 0 in "f2" format, with two spaces
        // after the colon.
        string zero = "label:  " + 0f.ToString("f2");
        Assert.Contains(zero, GUIRecord.Items);
        string shown = null;
        // Up to 100 frames, each at least 20 ms of real time, until a label other than the zero
        // one appears after the 0.1 s interval.
        for (int i = 0; i < 100 && shown == null; i++)
        {
            Thread.Sleep(20);
            HostLoop.RunFrame();
            shown = GUIRecord.Items.Find(s => s.StartsWith("label: ") && s != zero);
        }
        Assert.NotNull(shown);
        float value = float.Parse(shown.Substring("label: ".Length));
        Assert.InRange(value, 5f, 61f);                      // at least 20 ms a frame
        // The pattern accepts a comma or a dot, because ToString("f2") follows the current
        // culture.
        Assert.Matches(@"^label:  \d+[.,]\d\d$", shown);
    }

    [Fact]
    public void ColorRandom_AndColorSettter_PickFromTheirLists()
    {
        var colors = new List<Color> { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
        var images = new List<Image>();
        // With 60 draws from 3 colours, the chance that any colour is missed is about 3 *
        // (2/3)^60, roughly 8e-11.
        for (int i = 0; i < 60; i++)
        {
            var go = new GameObject("c" + i, typeof(RectTransform));
            var cr = go.AddComponent<ColorRandom>();
            cr.Colors = colors;
            cr.Image = go.AddComponent<Image>();
            images.Add(cr.Image);
        }
        HostLoop.RunFrame();
        var seen = new HashSet<Color>();
        foreach (var img in images) { Assert.Contains(img.color, colors); seen.Add(img.color); }
        Assert.Equal(3, seen.Count);                         // the last colour is reachable too

        var setter = new GameObject("s").AddComponent<ColorSettter>();
        setter.SpriteRenderer = setter.gameObject.AddComponent<SpriteRenderer>();
        // The static colour list is still null until InitColors runs.
        Assert.Throws<NullReferenceException>(() => setter.SetColor(0));
        ColorSettter.InitColors();
        setter.SetColor(2);
        Assert.Equal(new Color(0.98f, 0.63f, 0.22f), setter.SpriteRenderer.color);
        // Index 8 is past the initialised list, so the list indexer throws.
        Assert.Throws<ArgumentOutOfRangeException>(() => setter.SetColor(8));
    }

    [Fact]
    public void DontDestroyOnLoad_KeepsItsTreeAcrossASceneLoad()
    {
        var kept = new GameObject("kept");
        var child = new GameObject("child");
        child.transform.SetParent(kept.transform);
        kept.AddComponent<DontDestroyOnLoadScript>();
        var other = new GameObject("other");
        HostLoop.RunFrame();
        // The assertions that follow run right after the call, so the load has taken effect by the
        // time it returns.
        SceneManager.LoadScene("Next");
        // Unity's bool conversion is false for destroyed objects; the child survives because it
        // sits under the kept root.
        Assert.True(kept && child);
        Assert.False(other);
        Assert.Equal("Next", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BehaviorTree_HoldsTheSameLuaTableAndItsJson()
    {
        LuaSvr.Open();
        LuaSvr.State.DoString("tree = { name = 'patrol' } return tree");
        // Wraps the returned table at the top of the stack; the pop then rebalances the stack.
        var table = new LuaTable(LuaSvr.L, -1);
        LuaSvr.State.Pop(1);
        var bt = new GameObject("npc").AddComponent<BehaviorTree>();
        bt.Init(table, "{\"root\":1}");
        Assert.Equal("{\"root\":1}", bt.JsonData);
        Assert.Equal("patrol", bt.@this["name"]);
        // bt.@this is passed as the chunk's vararg. rawequal compares identity without
        // metamethods, so same is true only when the component holds the very table created above.
        // DoString returns null when no error occurs.
        Assert.Null(LuaSvr.DoString("same = rawequal(..., tree)", "=bt", bt.@this));
        Assert.Equal(true, LuaSvr.Eval("same"));
    }
}
