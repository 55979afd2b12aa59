// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
// An asset bundle here is a zip archive whose entries are the assets: an asset's name is its entry name less the extension,
// its type comes from the extension (see Prefab.cs). mainAsset is the entry named "main", else the first entry.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        class Entry { public string path, name, ext; public byte[] data; public Dictionary<Type, Object> made = new Dictionary<Type, Object>(); }
        List<Entry> m_Entries = new List<Entry>();
        static List<AssetBundle> s_Loaded = new List<AssetBundle>();
        internal static void Reset() { s_Loaded.Clear(); }

        static AssetBundle Parse(byte[] binary)
        {
            if (binary == null) return null;
            try
            {
                AssetBundle ab = new AssetBundle();
                using (ZipArchive z = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in z.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(ms);
                        string path = e.FullName, ext = Path.GetExtension(path).ToLowerInvariant();
                        ab.m_Entries.Add(new Entry { path = path.Substring(0, path.Length - ext.Length), name = Path.GetFileNameWithoutExtension(path), ext = ext, data = ms.ToArray() });
                    }
                return ab;
            }
            catch (InvalidDataException) { return null; }
        }
        static AssetBundle Loaded(AssetBundle ab)
        {
            if (ab == null) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
            Engine.s_Assets.Add(ab); s_Loaded.Add(ab);
            return ab;
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { return Loaded(Parse(binary)); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return LoadFromMemoryAsync(binary, 0); }
        /// <summary>
        /// The crc argument is ignored here, while Unity checks the data against a nonzero CRC and
        /// fails the load on a mismatch.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            Task<AssetBundle> t = Task.Run(() => Parse(binary));
            Engine.s_Tickers.Add(() =>
            {
                // Progress stays at 0.5 until the background parse completes, and the bundle is
                // registered on the first tick after that.
                if (!t.IsCompleted) { r.m_Progress = 0.5f; return true; }
                r.assetBundle = Loaded(t.Result); r.Finish(); return false;
            });
            return r;
        }

        Entry Find(string name, Type type)
        {
            if (name == null) return null;
            string n = name.Replace('\\', '/'), ext = Path.GetExtension(n).ToLowerInvariant();
            if (Array.IndexOf(AssetFiles.Exts, ext) >= 0) n = n.Substring(0, n.Length - ext.Length); else ext = null;
            foreach (Entry e in m_Entries)
                if ((string.Equals(e.name, n, StringComparison.OrdinalIgnoreCase) || string.Equals(e.path, n, StringComparison.OrdinalIgnoreCase))
                    && (ext == null || ext == e.ext) && AssetFiles.Fits(e.ext, type)) return e;
            return null;
        }
        Object Make(Entry e, Type type)
        {
            Type key = type == typeof(Sprite) ? typeof(Sprite) : AssetFiles.TypeOf(e.ext);
            Object o;
            if (e.made.TryGetValue(key, out o) && o) return o;
            o = AssetFiles.Make(e.name, e.ext, e.data, type, (n, t) => LoadAsset(n, t));
            e.made[key] = o;
            return o;
        }
        void Check() { if (m_Destroyed) throw new MissingReferenceException("The AssetBundle has been unloaded"); }
        public Object mainAsset { get { Check(); Entry e = Find("main", typeof(Object)) ?? (m_Entries.Count > 0 ? m_Entries[0] : null); return e == null ? null : Make(e, typeof(Object)); } }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type) { Check(); Entry e = Find(name, type); return e == null ? null : Make(e, type); }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public Object[] LoadAllAssets(Type type)
        {
            Check(); List<Object> r = new List<Object>();
            foreach (Entry e in m_Entries) if (AssetFiles.Fits(e.ext, type)) r.Add(Make(e, type));
            return r.ToArray();
        }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            Engine.s_Tickers.Add(() => { r.asset = m_Destroyed ? null : LoadAsset(name, type); r.Finish(); return false; });
            return r;
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Entry e in m_Entries) foreach (Object o in e.made.Values) Engine.DestroyNow(o);
            m_Entries.Clear(); s_Loaded.RemoveRef(this); Engine.s_Assets.RemoveRef(this); m_Destroyed = true;
        }
        internal override long MemorySize() { long s = 0; foreach (Entry e in m_Entries) s += e.data.Length; return s; }
    }
    public partial class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public partial class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
