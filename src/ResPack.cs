/*
 * Groups resources to be loaded together. Each name is sorted by the relative path that
 * FileManager reports into a prefab bundle, a UI bundle or a single download, obtained from its
 * manager with the pack's is_fastest flag. A shared name list stops any name from being added
 * twice. IsDone polls all items and fires OnLoaded once everything has finished.
 */
using System.Collections.Generic;
using resource;

public class ResPack
{
    public List<DownloadItem> AllItems { get { return _items; } }
    public List<PrefabBundle> AllBundles { get { return _prefab_bundles; } }

    protected List<DownloadItem> _items = new List<DownloadItem>();
    protected List<PrefabBundle> _prefab_bundles = new List<PrefabBundle>();
    private List<string> _names = new List<string>();
    private bool _is_fastest;
    private bool _is_done;

    public ResPack(bool is_fastest)
    {
        _is_fastest = is_fastest;
    }

    public void CollectResUse(ResUseInfo info)
    {
        foreach (var item in _items) {
            item.CollectResUse(info);
        }

        foreach (var item in _prefab_bundles) {
            item.CollectResUse(info);
        }
    }

    /// <summary>
    /// Searches only single downloads, matching by BaseName; bundles are never matched, and null
    /// means not found.
    /// </summary>
    public DownloadItem GetItem(string name)
    {
        foreach (var item in _items) {
            if (item.BaseName == name) {
                return item;
            }
        }
        return null;
    }

    public List<string> GetNames()
    {
        return _names;
    }

    public void AddItems(params string[] names)
    {
        if (names == null) {
            return;
        }

        // Example: a rel_pathname of "prefab/x.ab" or "scenes/y.ab" goes to AddPrefab,
        // "data/ui/z.ab" goes to AddUI, and "data/ui/z.png" goes to AddSingle. Names FileManager
        // cannot find are skipped silently.
        foreach (var nm in names) {
            var info = FileManager.FindFileInfo(nm);
            if (info != null) {
                if (info.rel_pathname.EndsWith(".ab")) {
                    if (info.rel_pathname.StartsWith("prefab/") ||
                       info.rel_pathname.StartsWith("scenes/")) {
                        // 资源
                        AddPrefab(nm);
                        continue;
                    }
                    else if (!info.rel_pathname.StartsWith("atlas/") &&
                     (info.rel_pathname.StartsWith("data/ui/") ||
                     info.rel_pathname.StartsWith("share_data/ui/"))) {
                        // 资源
                        AddUI(nm);
                        continue;
                    }
                }

                // 其它单个资源文件
                AddSingle(nm);
            }
        }
    }

    public void AddPrefab(string name)
    {
        // _names is shared by all three Add methods, so a name already added as any kind is
        // ignored here.
        if (_names.Contains(name)) {
            return;
        }
        _names.Add(name);
        var pb = resource.BundleManager.GetBundle<PrefabBundle>(name, _is_fastest);
        _prefab_bundles.Add(pb);
    }

    public void AddUI(string name)
    {
        if (_names.Contains(name)) {
            return;
        }
        _names.Add(name);
        var pb = resource.BundleManager.GetBundle<UIBundle2>(name, _is_fastest);
        _prefab_bundles.Add(pb);
    }

    public void AddSingle(string name)
    {
        if (_names.Contains(name)) {
            return;
        }
        _names.Add(name);
        var di = resource.DownloadManager.GetDownload(name, _is_fastest);
        _items.Add(di);
    }

    public void AddAudio(int sound_id)
    {
        var name = AudioBundle.GetResName(sound_id);
        AddSingle(name);
    }

    /// <summary>
    /// Once _is_done is set the checks are skipped, so IsDone stays true even if names are added
    /// later. OnLoaded only runs when IsDone is read.
    /// </summary>
    public bool IsDone { get { return _is_done || CheckDone(); } }

    private bool CheckDone()
    {
        if (!DownloadHelper.IsAllDone(_items)) {
            return false;
        }
        if (!DownloadHelper.IsAllDone(_prefab_bundles)) {
            return false;
        }

        // Runs before _is_done is set, and only on the first call that finds everything finished.
        OnLoaded();
        return _is_done = true;
    }

    protected virtual void OnLoaded() { }
}
