/*
 * Indexes the entries of a parsed file list under four keys, so a file can be found by full
 * relative path, by a format-independent path, by name with extension, or, for .ab and .gz files,
 * by bare name. Parse is a coroutine that fills these maps from FileListUtils output, filters
 * format variants through the static Formats table and yields when the frame runs over time. In
 * the secondary maps the first entry for a key wins and clashes are logged, while Merge lets
 * another list overwrite entries. The static part picks the list's file name from the language and
 * the texture quality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using EasySDK;

namespace resource
{
    public class FileList
    {
        public FileList()
        {
        }

        public static void SetQuality(int tex_quality)
        {
            Filename = GetFilename(tex_quality);
            Log.LogInfo("FileList.SetQuality, lang_id:{0}, tex_quality:{1}, fname:{2}", BuilderConfig.lang_id, tex_quality, Filename);
        }

        public static string GetFilename(int tex_quality)
        {
            string name_format = GetNameFormat(BuilderConfig.lang_id, tex_quality);
            return "filelist" + name_format + ".txt";
        }
        /// <summary>
        /// Any quality other than 1 counts as q2. E.g. cn with 1 gives filelist.txt and with 2
        /// filelist--q2.txt; en with 1 gives filelist--len.txt and with 2 filelist--len-q2.txt.
        /// </summary>
        private static string GetNameFormat(string lang_id, int tex_quality)
        {
            if (lang_id == "cn") {
                if (tex_quality == 1) {
                    return "";
                } else {
                    return "--q2";
                }
            } else {
                if (tex_quality == 1) {
                    return "--l" + lang_id;
                } else {
                    return "--l" + lang_id + "-q2";
                }
            }
        }
        public static string Filename;
        public static StringDictionary Formats = null;
        // 有相同的 key?
        bool _has_same_key = false;


        public bool HasError { get; private set; }

        public IEnumerator Parse(string base_path, string text, string skip_prefix)
        {
            // A null result from ParseFilelist sets HasError and ends the coroutine with all maps
            // unchanged.
            HasError = false;
            Dictionary<string, FileInfo> map = FileListUtils.ParseFilelist(base_path, text, skip_prefix);
            if (map == null)
            {
                HasError = true;
                yield break;
            }

            _has_same_key = false;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("检测到资源重复:\n");
            int sleep_count = 0;
            foreach (FileInfo info in map.Values)
            {
                string rel_pathname = info.rel_pathname;
                // Every entry goes into rel_pathname_map before the format filter runs,
                // overwriting any earlier entry, so a rejected variant is still found by its full
                // path.
                rel_pathname_map[rel_pathname] = info;

                // uni_pathname
                string fmts = info.fmts;
                if (fmts != null)
                {
                    if (Formats != null)
                    {
                        // For each Formats key found in fmts, its paired value must also appear in
                        // fmts; one miss rejects the entry, and continue then also skips the fname
                        // and short-name maps and the time check.
                        bool ok = true;
                        foreach (string key in Formats.Keys)
                        {
                            if (fmts.Contains(key))
                            {
                                string val = Formats[key];
                                if (!fmts.Contains(val))
                                {
                                    ok = false;
                                    break;
                                }
                            }
                        }

                        if (!ok)
                            continue;
                    }

                    // Keeps the directory part of rel_pathname, up to and including the last '/',
                    // and appends basename and ext; with no '/', LastIndexOf gives -1, so the
                    // prefix is empty.
                    string uni_pathname = rel_pathname.Substring(0, rel_pathname.LastIndexOf('/') + 1) + info.basename + info.ext;

                    AddToMap(uni_pathname_map, uni_pathname, info, sb);
                }

                // fname
                string fname = info.basename + info.ext;
                AddToMap(fname_map, fname, info, sb);

                // short_name
                if (info.ext == ".ab" || info.ext == ".gz")
                {
                    string short_name = info.basename;
                    AddToMap(short_name_map, short_name, info, sb);
                }

                // Every 101 entries the frame budget is checked, and the coroutine yields only
                // when FrameTime reports a timeout, so a quick parse can finish in one step.
                if (++sleep_count > 100)
                {
                    sleep_count = 0;
                    if (FrameTime.IsFrameTimeout)
                        yield return null;
                }
            }

            // The header line is always written, but the log goes out only if a clash was found.
            if (_has_same_key)
                Log.LogWarning(sb.ToString());
        }

        // return false: 发生冲突
        bool AddToMap(Dictionary<string, FileInfo> map, string key, FileInfo info, StringBuilder sb)
        {
            FileInfo existed_info;
            if (map.TryGetValue(key, out existed_info))
            {
                _has_same_key = true;
                sb.AppendFormat("  key:{0}, 位置1: {1}, 位置2: {2}\n",
                    key, existed_info.rel_pathname, info.rel_pathname);
                return false;
            }
            else
            {
                map.Add(key, info);
                return true;
            }
        }


        /// <summary>
        /// 添加, 替换旧的
        /// </summary>
        public void Merge(FileList other)
        {
            // Entries from other replace same-key entries in all four maps, unlike Parse, where
            // the first entry wins.
            foreach (KeyValuePair<string, FileInfo> kv in other.rel_pathname_map)
                rel_pathname_map[kv.Key] = kv.Value;

            foreach (KeyValuePair<string, FileInfo> kv in other.uni_pathname_map)
                uni_pathname_map[kv.Key] = kv.Value;

            foreach (KeyValuePair<string, FileInfo> kv in other.short_name_map)
                short_name_map[kv.Key] = kv.Value;

            foreach (KeyValuePair<string, FileInfo> kv in other.fname_map)
                fname_map[kv.Key] = kv.Value;
        }

        public void SetAllPv(int pv)
        {
            // Sets pv on the FileInfo objects themselves, which the other maps share.
            foreach (FileInfo info in rel_pathname_map.Values)
                info.pv = pv;
        }

        public void Remove(string rel_pathname)
        {
            // Only the full-path key is removed; the other three maps still return the entry.
            rel_pathname_map.Remove(rel_pathname);
        }

        public string Dump()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("FileList.Dump\n");
            sb.AppendFormat("  rel_pathname_map\n");
            foreach(KeyValuePair<string, FileInfo> kv in rel_pathname_map)
                sb.AppendLine(string.Format("    {0} -> {1}", kv.Key, kv.Value.rel_pathname));

            sb.AppendFormat("  fname_map\n");
            foreach(KeyValuePair<string, FileInfo> kv in fname_map)
                sb.AppendLine(string.Format("    {0} -> {1}", kv.Key, kv.Value.rel_pathname));

            sb.AppendFormat("  short_name_map\n");
            foreach(KeyValuePair<string, FileInfo> kv in short_name_map)
                sb.AppendLine(string.Format("    {0} -> {1}", kv.Key, kv.Value.rel_pathname));

            return sb.ToString();
        }

        /// <summary>
        /// 可以是 rel_pathname, uni_name, 也可以是 basename+ext
        /// </summary>
        public FileInfo GetFileInfo(string name)
        {
            // Lookups try full path, uni path, short name, then name with extension; e.g. a bare
            // name "main" that is not a full path or uni path finds the short-name entry made for
            // main.ab.
            FileInfo val = null;
            if (rel_pathname_map.TryGetValue(name, out val))
                return val;
            if (uni_pathname_map.TryGetValue(name, out val))
                return val;
            if (short_name_map.TryGetValue(name, out val))
                return val;
            if (fname_map.TryGetValue(name, out val))
                return val;

            return null;
        }

        /// <summary>
        /// 查找给定前缀开头的文件列表
        /// </summary>
        public IEnumerable<FileInfo> FindFiles(string prefix)
        {
            // Lazy; the prefix is matched against full relative paths as the map enumerates them.
            foreach(KeyValuePair<string, FileInfo> kv in rel_pathname_map)
            {
                if (kv.Key.StartsWith(prefix))
                    yield return kv.Value;
            }
        }

        public IEnumerable<FileInfo> GetAllFiles()
        {
            foreach(KeyValuePair<string, FileInfo> kv in rel_pathname_map)
            {
                yield return kv.Value;
            }
        }

        // 文件个数
        public int Count { get { return rel_pathname_map.Count; } }

        // rel_pathname -> FileInfo
        public Dictionary<string, FileInfo> rel_pathname_map = new Dictionary<string,FileInfo>();

        // 去掉文件名的part, 增加后缀 -> FileInfo
        Dictionary<string, FileInfo> uni_pathname_map = new Dictionary<string,FileInfo>();

        // 没有扩展名的文件名 (.ab, .gz)
        Dictionary<string, FileInfo> short_name_map = new Dictionary<string,FileInfo>();

        // 不带路径的文件名
        Dictionary<string, FileInfo> fname_map = new Dictionary<string,FileInfo>();
    }
}
