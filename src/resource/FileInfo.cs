using System;
using System.Collections.Generic;
using System.Text;

namespace resource
{
    /// <summary>
    /// One entry of a file list. The path is split when it is set: "atlas/common--q2.ab" gives
    /// basename "common", fmts "q2" and ext ".ab"; "data/lang/lang--len.txt.gz" gives basename
    /// "lang.txt", fmts "len" and ext ".gz". A name without "--" has fmts null.
    /// </summary>
    public class FileInfo
    {
        // 下载的根地址 (http://.../ 或 file:///.../), 与 rel_pathname 拼成 url
        public string basepath;
        public string basename;
        public string ext;
        // "--" 之后的格式串, 如 q2, len-q2
        public string fmts;
        public int size;
        public string version_str;
        // 需要此文件的资源版本 (FileListUtils.ParseVer), 0: 所有版本
        public uint res_ver;
        // 预览版本号 (FileList.SetAllPv)
        public int pv;
        // 与远程清单匹配, RemoveExpiredAssets 保留
        public bool valid;
        // 不在清单中的 http 地址
        public bool is_dynamic_added;

        string _rel_pathname;
        public string rel_pathname
        {
            get { return _rel_pathname; }
            set
            {
                _rel_pathname = value;
                SplitName(value, out basename, out fmts, out ext);
            }
        }

        public static void SplitName(string rel_pathname, out string basename, out string fmts, out string ext)
        {
            basename = fmts = ext = null;
            if (rel_pathname == null)
                return;
            string fname = rel_pathname.Substring(rel_pathname.LastIndexOf('/') + 1);
            int dot = fname.LastIndexOf('.');
            ext = dot >= 0 ? fname.Substring(dot) : "";
            string stem = dot >= 0 ? fname.Substring(0, dot) : fname;
            int dash = stem.IndexOf("--");
            if (dash < 0)
            {
                basename = stem;
                return;
            }
            // 格式串到下一个 '.' 为止, 其后的部分仍属于文件名
            int end = stem.IndexOf('.', dash);
            fmts = end < 0 ? stem.Substring(dash + 2) : stem.Substring(dash + 2, end - dash - 2);
            basename = stem.Substring(0, dash) + (end < 0 ? "" : stem.Substring(end));
        }

        public string GetDownloadUrl()
        {
            if (string.IsNullOrEmpty(basepath))
                return rel_pathname;
            if (basepath.EndsWith("/"))
                return basepath + rel_pathname;
            return basepath + "/" + rel_pathname;
        }

        // 本地缓存的条目是否与此(远程)条目同一版本
        public bool IsVersionMatch(FileInfo other)
        {
            return other != null && other.version_str == version_str && other.size == size;
        }

        public override string ToString()
        {
            return string.Format("FileInfo, rel_pathname:{0}, version:{1}, size:{2}, res_ver:{3}, pv:{4}, valid:{5}, basepath:{6}",
                rel_pathname, version_str, size, res_ver, pv, valid, basepath);
        }
    }

    /// <summary>
    /// File list text: one entry a line, "rel_pathname,version,size[,res_ver]". Blank lines and
    /// lines starting with '#' are skipped; a later line for the same path replaces an earlier
    /// one, so appended lines (CacheManager) override the older ones.
    /// </summary>
    public static class FileListUtils
    {
        // 格式错误返回 null
        public static Dictionary<string, FileInfo> ParseFilelist(string base_path, string text, string skip_prefix)
        {
            if (text == null)
                return null;
            var map = new Dictionary<string, FileInfo>();
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                string[] toks = line.Split(',');
                int size;
                if (toks.Length < 3 || toks.Length > 4 || toks[0].Length == 0 || !int.TryParse(toks[2].Trim(), out size) || size < 0)
                {
                    Log.LogError("ParseFilelist, bad line:{0}, text:{1}", i + 1, line);
                    return null;
                }
                string rel_pathname = toks[0].Trim();
                // 去掉前缀, 如 "android/atlas/a.ab" -> "atlas/a.ab"
                if (skip_prefix != null && rel_pathname.StartsWith(skip_prefix))
                    rel_pathname = rel_pathname.Substring(skip_prefix.Length);
                map[rel_pathname] = new FileInfo
                {
                    basepath = base_path,
                    rel_pathname = rel_pathname,
                    version_str = toks[1].Trim(),
                    size = size,
                    res_ver = toks.Length > 3 ? ParseVer(toks[3].Trim()) : 0,
                };
            }
            return map;
        }

        public static string FormatLine(string rel_pathname, string version, int size)
        {
            return string.Format("{0},{1},{2}\n", rel_pathname, version, size);
        }

        public static string SaveLocalFilelist(Dictionary<string, FileInfo> filelist)
        {
            var sb = new StringBuilder();
            foreach (var info in filelist.Values)
                sb.Append(FormatLine(info.rel_pathname, info.version_str, info.size));
            return sb.ToString();
        }

        /// <summary>
        /// "major.minor.revision" to one number, two digits a part: "1.02" gives 10200, "1.2.3"
        /// gives 10203. Null, empty or unreadable text gives 0.
        /// </summary>
        public static uint ParseVer(string ver)
        {
            if (string.IsNullOrEmpty(ver))
                return 0;
            string[] toks = ver.Split('.');
            if (toks.Length > 3)
                return 0;
            uint v = 0;
            for (int i = 0; i < 3; i++)
            {
                uint part = 0;
                if (i < toks.Length && (!uint.TryParse(toks[i], out part) || (i > 0 && part > 99)))
                {
                    Log.LogError("ParseVer, bad version:{0}", ver);
                    return 0;
                }
                v = v * 100 + part;
            }
            return v;
        }
    }
}
