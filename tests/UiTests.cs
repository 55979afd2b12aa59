// The UI helpers (mygui_ext, ugui_ext, GameObjectExtension on a UI tree) and Text.SetDynText.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : IDisposable
{
    /// <summary>
    /// Collects messages logged at Error level, so the tests can check the helpers' error reports.
    /// </summary>
    readonly List<string> _errors = new List<string>();
    /// <summary>
    /// FrameStep as it was at construction, so Dispose can restore it after
    /// SetDynText_RefreshesEveryTimeWait changes it.
    /// </summary>
    readonly float _step = HostLoop.FrameStep;

    public UiTests()
    {
        HostLoop.Init(Path.Combine(Path.GetTempPath(), "t1_ui"));
        Application.logMessageReceivedThreaded += (m, s, t) => { if (t == LogType.Error) _errors.Add(m); };
    }

    public void Dispose()
    {
        HostLoop.FrameStep = _step;
        HostLoop.Init(Path.Combine(Path.GetTempPath(), "t1_ui"));
    }

    /// <summary>
    /// Makes a RectTransform object with the given components. SetParent with false keeps its local
    /// layout values.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, params Type[] comps)
    {
        var go = new GameObject(name, typeof(RectTransform));
        foreach (var t in comps) go.AddComponent(t);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static RectTransform Rt(GameObject go) { return (RectTransform)go.transform; }

    [Fact]
    public void FindChild_BreadthFirst_PathsPerSegment_VisibleOnly()
    {
        var root = Ui("root", null);
        // deep is root/a/deep/item at depth 3 and is created first; near is root/b/item at depth
        // 2.
        var deep = Ui("item", Ui("deep", Ui("a", root)), typeof(Text));
        var near = Ui("item", Ui("b", root), typeof(Text));

        Assert.Same(near, root.FindChild("item"));           // depth 2 wins over the earlier depth 3
        Assert.Same(deep, root.FindChild("a/item"));         // a segment is found at any depth
        Assert.Same(near.GetComponent<Text>(), root.FindChild<Text>("item"));
        Assert.Same(root, root.FindChild("."));
        near.SetActive(false);
        // With the second argument true, the inactive near is passed over.
        Assert.Same(deep, root.FindChild("item", true));
        Assert.Same(near, root.FindChild("item"));
        Assert.Empty(_errors);

        // A false third argument suppresses the error log for a miss.
        Assert.Null(root.FindChild("a/none", false, false));
        Assert.Empty(_errors);
        // By default a miss logs "FindChild failed, id:" followed by the id.
        Assert.Null(root.FindChild("none"));
        Assert.Contains("FindChild failed, id:none", _errors);
        root.SetActive("none", true, false);                 // a missing child ignored when asked
        root.SetActive("b/item", true);
        Assert.True(near.activeSelf);
        root.SetActive(false);
        Assert.Null(root.FindChild("item", true));

        Assert.True(root.HaveChild("a"));
        Assert.False(root.HaveChild("item"));                // direct children only
        Ui("x", root); Ui("x", root);
        // Both "x" children go, but their removal shows only after the frame runs. Afterwards the
        // count of 2 is a and b.
        root.DelChild("x");
        HostLoop.RunFrame();
        Assert.False(root.HaveChild("x"));
        Assert.Equal(2, root.transform.childCount);
    }

    [Fact]
    public void Text_OwnerChildArgsAndActive()
    {
        var panel = Ui("panel", null);
        var label = Ui("label", panel, typeof(Text));
        var btn = Ui("btn", panel);
        var inner = Ui("Text", btn, typeof(Text));

        panel.SetText("btn", "OK");                          // the button's child "Text"
        Assert.Equal("OK", btn.GetText());
        label.GetComponent<Text>().text = "{0}/{1}";
        // The label now shows "3/5", yet the next call still formats from "{0}/{1}".
        panel.SetChildTextByArgs("label", 3, 5);
        label.SetTextByArgs(4, 5);                           // the first content stays the format
        Assert.Equal("4/5", label.GetText());

        // An empty text hides the label; a non-empty one shows it again.
        label.SetTextAndActive("");
        Assert.False(label.activeSelf);
        label.SetTextAndActive("shown");
        Assert.True(label.activeSelf);
        // A null text on the inner Text hides its parent button.
        inner.SetTextAndActiveParent(null);
        Assert.False(btn.activeSelf);

        // The panel has no Text of its own and no child named "Text", so GetText returns null and
        // logs a FindTextOwner error.
        Assert.Null(panel.GetText());
        Assert.Contains(_errors, e => e.StartsWith("FindTextOwner"));
        ((GameObject)null).SetText("x");
        Assert.Contains("SetText, go is null!", _errors);
    }

    [Fact]
    public void ActiveInteractableAlphaColourAndSpriteId()
    {
        var panel = Ui("panel", null);
        var img = Ui("img", panel, typeof(Image), typeof(Button));
        var txt = Ui("txt", panel, typeof(Text));
        panel.SetChildsActive(false);
        Assert.False(img.activeSelf || txt.activeSelf);
        panel.SetChildsActiveIfNeed(true);
        Assert.True(img.activeSelf && txt.activeSelf);

        panel.SetInteractable("img", false);
        Assert.False(img.GetComponent<Button>().interactable);
        // The arguments are active false and interactable true.
        panel.SetActiveAndInteractable("img", false, true);
        Assert.False(img.activeSelf);
        Assert.True(img.GetComponent<Button>().interactable);

        // Passing true sets alpha on a CanvasGroup; the panel had none before this call.
        panel.SetAlpha(0.25f, true);
        Assert.Equal(0.25f, panel.GetComponent<CanvasGroup>().alpha);
        // Passing false sets the alpha on the CanvasRenderer instead.
        txt.SetAlpha(0.5f, false);
        Assert.Equal(0.5f, txt.GetComponent<CanvasRenderer>().GetAlpha());

        panel.SetChildsColor(Color.white * 0.5f);
        panel.SetChildsTextColor(Color.black);               // Text only
        // Color.white * 0.5 is (0.5, 0.5, 0.5, 0.5) on the Image; the Text keeps the colour from
        // SetChildsTextColor, which is set after SetChildsColor.
        Assert.Equal(Color.white * 0.5f, img.GetComponent<Image>().color);
        Assert.Equal(Color.black, txt.GetComponent<Text>().color);

        var b = img.GetComponent<Button>();
        b.targetGraphic = img.GetComponent<Image>();
        var star = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        star.name = "star";
        ((Image)b.targetGraphic).sprite = star;
        // GetSpriteId returns the name of the sprite on an Image target graphic, and null when the
        // target is not an Image.
        Assert.Equal("star", b.GetSpriteId());
        b.targetGraphic = txt.GetComponent<Text>();
        Assert.Null(b.GetSpriteId());
        txt.SetSpriteAndActive("");                          // no Image: only hidden
        Assert.False(txt.activeSelf);
    }

    [Fact]
    public void AlignmentInsetsAndSizes()
    {
        var canvas = Ui("canvas", null);
        Rt(canvas).sizeDelta = new Vector2(200, 100);
        var a = Ui("a", canvas);
        a.AlignTopRight(new Vector2(-10, -5));
        // The parent's top-right corner in a 200 x 100 canvas is (100, 50); the offset (-10, -5)
        // moves it to (90, 45).
        Assert.Equal(new Vector3(90, 45, 0), a.transform.localPosition);
        a.AlignCenter();
        Assert.Equal(Vector3.zero, a.transform.localPosition);
        a.AlignFullSize();
        // Stretched over the parent with a centred rect: (-100, -50, 200, 100).
        Assert.Equal(new Rect(-100, -50, 200, 100), Rt(a).rect);

        var rt = Rt(Ui("b", canvas));
        rt.sizeDelta = new Vector2(100, 40);
        rt.anchoredPosition = new Vector2(10, -20);
        Vector2 inset = rt.GetInset();
        // The inset is the rect's top-left corner in parent space: x = 10 - 100/2 = -40, top = -20
        // + 40/2 = 0. GetPosByInset maps it back to the anchored position.
        Assert.Equal(new Vector2(-40, 0), inset);
        Assert.Equal(new Vector2(10, -20), rt.GetPosByInset(inset));
        Assert.Equal(new Rect(-40, -40, 100, 40), rt.GetRectInParent());
        rt.SetAnchoredX(12.6f, true);
        // Passing true rounds 12.6 to 13.
        Assert.Equal(new Vector2(13, -20), rt.anchoredPosition);

        rt.anchorMin = new Vector2(0, 0.5f); rt.anchorMax = new Vector2(1, 0.5f);
        rt.SetSize(new Vector2(150, 30));
        Assert.Equal(new Vector2(150, 30), rt.GetSize());
        // X anchors stretch across the 200-wide parent, so a width of 150 needs sizeDelta.x = 150
        // - 200 = -50. Y anchors are equal, so sizeDelta.y is the height itself.
        Assert.Equal(new Vector2(-50, 30), rt.sizeDelta);
    }

    [Fact]
    public void Paths_RootFirstAndLeafFirstKey()
    {
        var btn = Ui("Btn", Ui("Panel", Ui("Canvas", null)));
        Assert.Equal("Canvas/Panel/Btn", btn.GetPath());
        // GetPath runs root first; the key runs leaf first and ends with a slash.
        Assert.Equal("Btn/Panel/Canvas/", btn.GetUniKeyByPath());
    }

    [Fact]
    public void CreateCopy_TakesThePlaceAndKeepsRunTimeSprites()
    {
        var list = Ui("list", null);
        Ui("first", list);
        var item = Ui("item", list);
        Rt(item).anchoredPosition = new Vector2(3, 4);
        Rt(item).sizeDelta = new Vector2(30, 10);
        var num = Ui("num", item).AddComponent<SpriteList>();
        num.gameObject.SetActive(false);
        var tex = new Texture2D(8, 8);
        var sprites = new List<Sprite> { Sprite.Create(tex, new Rect(0, 0, 4, 8), Vector2.zero), Sprite.Create(tex, new Rect(4, 0, 4, 8), Vector2.zero) };
        num.SetSpriteList(sprites);

        var copy = item.CreateCopy();
        Assert.Same(list.transform, copy.transform.parent);
        // The copy takes the original's sibling index 1 and pushes the original to 2.
        Assert.Equal(1, copy.transform.GetSiblingIndex());
        Assert.Equal(2, item.transform.GetSiblingIndex());
        Assert.Equal(Rt(item).rect, Rt(copy).rect);
        Assert.Equal(Rt(item).anchoredPosition, Rt(copy).anchoredPosition);
        Assert.False(copy.GetComponent<CanvasGroup>().interactable);
        // The copy's refs hold the sprites assigned at run time to the inactive SpriteList, in
        // their order.
        Assert.Equal(sprites.ConvertAll(s => (object)s), copy.GetComponent<ObjRefBehaviour>().refs);
        // "first" has no SpriteList, so its copy gets no ObjRefBehaviour.
        Assert.Null(list.transform.GetChild(0).gameObject.CreateCopy().GetComponent<ObjRefBehaviour>());
    }

    [Fact]
    public void BoundsContainsCenterItemAndColourKey()
    {
        var view = Ui("view", null);
        Rt(view).sizeDelta = new Vector2(100, 100);
        var content = Ui("content", view);
        var left = Ui("left", content); var mid = Ui("mid", content); var off = Ui("off", content);
        foreach (var g in new[] { left, mid, off }) Rt(g).sizeDelta = new Vector2(40, 20);
        Rt(left).anchoredPosition = new Vector2(-45, 0);
        Rt(mid).anchoredPosition = new Vector2(12, 5);
        mid.transform.localScale = new Vector3(2, 1, 1);
        off.SetActive(false);

        Bounds b = ugui_ext.CalculateRelativeRectTransformBounds(view.transform, mid.transform);
        // mid is 40 x 20 scaled 2 on x, so 80 wide around (12, 5): x from 12 - 40 = -28 to 52, y
        // from 5 - 10 = -5 to 15.
        Assert.Equal(new Vector3(-28, -5, 0), b.min);
        Assert.Equal(new Vector3(52, 15, 0), b.max);
        Assert.False(ugui_ext.Contains(Rt(view), Rt(left), 0f));   // -65..-25 sticks out 15 on the left
        Assert.True(ugui_ext.Contains(Rt(view), Rt(left), 0.5f));  // 20 allowed for 40 wide
        // off sits at the centre but is inactive, so it is skipped; mid's centre (12, 5) is nearer
        // the view centre than left's (-45, 0).
        Assert.Same(mid.transform, mygui_ext.FindCenterItem(view.transform, content.transform));
        mid.SetActive(false);
        Assert.Same(left.transform, mygui_ext.FindCenterItem(view.transform, content.transform));

        // Packs r into the low byte, then g, then b: 0x12 | 0x34 << 8 | 0x56 << 16 = 0x563412.
        // Alpha is ignored.
        Assert.Equal(0x563412u, new Color32(0x12, 0x34, 0x56, 0x78).GetColorKey());
        Assert.Equal(0x563412u, new Color32(0x12, 0x34, 0x56, 0).GetColorKey());
    }

    [Fact]
    public void GameObjectExtension_WorldPosLocalRot()
    {
        var parent = new GameObject("p");
        parent.transform.position = new Vector3(10, 0, 0);
        parent.transform.localScale = new Vector3(2, 2, 2);
        var child = new GameObject("c");
        child.transform.SetParent(parent.transform, false);
        child.SetPos(12, 4, 6);
        // A parent at (10, 0, 0) with scale 2 maps world (12, 4, 6) to local ((12 - 10) / 2, 4 /
        // 2, 6 / 2).
        Assert.Equal(new Vector3(1, 2, 3), child.transform.localPosition);
        // With two arguments, only world x and y are set; z stays 6.
        child.transform.SetPos(0, 0);
        Assert.Equal(new Vector3(0, 0, 6), child.transform.position);
        parent.transform.SetRot(0, 0, 90);
        child.SetRot(30);
        // SetRot sets the local z angle: 30 here despite the parent's 90.
        Assert.Equal(30, child.transform.localEulerAngles.z, 3);
        var copy = (GameObject)parent.Instantiate(5, 6, 7);
        Assert.Equal(new Vector3(5, 6, 7), copy.transform.position);
        // The instance is placed at world (5, 6, 7) with identity rotation, even though the parent
        // is turned 90 degrees.
        Assert.Equal(Quaternion.identity, copy.transform.rotation);
    }

    [Fact]
    public void SetDynText_RefreshesEveryTimeWait()
    {
        HostLoop.FrameStep = 0.25f;
        var text = Ui("clock", null, typeof(Text)).GetComponent<Text>();
        var calls = new List<float>();
        text.SetDynText((t, data) => { calls.Add(Time.time); return data + ":" + t.name + ":" + calls.Count; }, "hp", 0.5f);
        HostLoop.Run(5);                                     // t = 0, .25, .5, .75, 1
        // The delegate runs on the first frame and then every 0.5 s: at 0, 0.5 and 1.
        Assert.Equal(new[] { 0f, 0.5f, 1f }, calls);
        // The text is the delegate's result: data, the object's name, and the call count.
        Assert.Equal("hp:clock:3", text.text);

        text.SetDynText((t, data) => "again " + data, 7, 10f);  // replaced, refreshed at once
        HostLoop.Run(2);
        Assert.Equal("again 7", text.text);
        // The first delegate is not called again after being replaced.
        Assert.Equal(3, calls.Count);
        // The existing DynTextBehaviour is reused rather than a second one being added.
        Assert.Single(text.GetComponents<mygui2.DynTextBehaviour>());
    }
}
