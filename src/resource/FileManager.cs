using System;
using System.IO;
using EasySDK;

namespace resource
{
    public static class FileManager
    {
        // 使用 jar:file:// asset 目录下读取文件
        public static bool UseJarSync = true;

        // 是否使用同步方式 LoadFromFile
        public static bool IsLoadAllFileSync = true;

        // 是否使用同步方式 LoadFromFile 加载 animat/*.ani
        public static bool IsLoadAllAnimSync = false;

        // 是否使用同步方式 LoadFromFile 加载 icons/*.lm3 等图片
        public static bool IsLoadAllImageSync = false;

        // 是否输出到调试界面
        public static bool DumpUnDone = false;


        public static void SetFilelist(FileList fl, bool append)
        {
            // With append and an existing list, the new list is merged in and its entries win;
            // otherwise it replaces the current list.
            if (append && _filelist != null)
            {
                _filelist.Merge(fl);
                return;
            }

            _filelist = fl;
        }

        public static void SetResVer(string res_ver, uint res_ver2)
        {
            // A res_ver2 of 0 turns the check off.
            if (res_ver2 == 0)
                return;

            string incompatible_basepath = string.Format("(资源版本不兼容! cur_ver:{0})", res_ver);
            foreach(FileInfo info in _filelist.rel_pathname_map.Values)
            {
                // An entry with a nonzero res_ver above res_ver2 gets a basepath starting with
                // '(', which makes GetLoadConfig skip the cached url; e.g. with res_ver2 5, an
                // entry at 7 is marked and entries at 0 or 5 are not.
                if (info.res_ver != 0) {
                    if (info.res_ver > res_ver2) {
                        info.basepath = incompatible_basepath;
                    }
                }
            }
        }

        // rel_pathname, uni_pathname, fname 等名字转成FileInfo
        static FileList _filelist = null;

        /// <summary>
        /// 返回名字对应的FileInfo
        /// </summary>
        public static FileInfo FindFileInfo(string name)
        {
            return _filelist.GetFileInfo(name);
        }

        /// <summary>
        /// 返回FileList的实例, 主要是方便遍历所有FileInfo
        /// </summary>
        /// <returns></returns>
        public static FileList GetFileList()
        {
            return _filelist;
        }

        public static bool HasFileInfo(string name)
        {
            return _filelist.GetFileInfo(name) != null;
        }


        /// <summary>
        /// 加载设置, 包括 local, remote 等
        /// </summary>
        public static LoadingConfig GetLoadConfig(FileInfo info, bool is_fastest)
        {
            string rel_pathname = info.rel_pathname;
            // A cached url wins unless the entry carries the '(' marker from SetResVer or the
            // cache has none.
            string url = CacheManager.GetCachedUrl(info.rel_pathname);
            if (info.basepath.StartsWith("("))
                url = null;
            if (url == null)
                url = info.GetDownloadUrl();

            bool is_ab = false;
            bool is_compress = false;
            IsAssetBundle(info.rel_pathname, out is_ab, out is_compress);

            bool support_file_sync = IsSupportLoadFileSync(url);

            // Sync file reading needs all three: a local scheme, is_fastest, and IsLoadFileSync.
            bool load_file_sync = support_file_sync & is_fastest && IsLoadFileSync(rel_pathname);

            // Any http prefix, https included, counts as remote.
            bool is_remote = url.StartsWith("http");

            LoadingConfig cfg = new LoadingConfig
            {
                is_ab = is_ab,
                is_compress = is_compress,
                is_remote = is_remote,
                url = url,
                support_file_sync = support_file_sync,
                load_file_sync = load_file_sync,
            };

            if (is_ab && !is_fastest)
                cfg.load_ab_async = true;
            
            return cfg;
        }

        public static void IsAssetBundle(string pathname, out bool is_ab, out bool is_compress)
        {
            is_ab = is_compress = false;

            // The extension includes the dot and is compared case-sensitively; each of the nine
            // listed extensions marks an asset bundle, and any other leaves both outputs false.
            string ext = Path.GetExtension(pathname);

            if (ext == ".ab")
            {
                is_ab = true;
                return;
            }

            if (ext == ".ani")
            {
                is_ab = true;
                return;
            }

            if (ext == ".mesh")
            {
                is_ab = true;
                return;
            }

            if (ext == ".mat")
            {
                is_ab = true;
                return;
            }

            if (ext == ".tex")
            {
                is_ab = true;
                return;
            }

            if (ext == ".lm")
            {
                is_ab = true;
                return;
            }

            if (ext == ".sdr")
            {
                is_ab = true;
                return;
            }

            if (ext == ".tl")
            {
                is_ab = true;
                return;
            }

            if (ext == ".da")
            {
                is_ab = true;
                return;
            }
        }

        public static bool IsSupportLoadFileSync(string url)
        {
            // 本地文件支持
            if (url.StartsWith("file:///"))
                return true;
            //
            // jar 支持
            if (UseJarSync && url.StartsWith("jar:file:///"))
                return true;

            return false;
        }

        public static bool IsLoadFileSync(string rel_pathname)
        {
            // This global flag, true by default, overrides the per-folder rules below.
            if (IsLoadAllFileSync)
                return true;

            if (rel_pathname.StartsWith("animat/"))
            {
                if (IsLoadAllAnimSync && rel_pathname.EndsWith(".ani"))
                    return true;
                return false;
            }
            else if (rel_pathname.StartsWith("icons/"))
            {
                if (IsLoadAllImageSync)
                    return true;
                if (rel_pathname.StartsWith("icons/bg_loading"))
                    return true;
                return false;
            }

            return false;
        }

        public static bool IsValidUrl(string url)
        {
            return url.StartsWith("http") || url.StartsWith("file:") || url.StartsWith("jar:");
        }

        /// <summary>
        /// 非http协议 (file:/// 或 jar)
        /// </summary>
        public static byte[] ReadAllBytes(string url, string rel_pathname, bool raise_error)
        {
            string path = null;
            byte[] bytes = null;
            if (url.StartsWith("file:///"))
            {
                path = url.Substring(8);
                if (File.Exists(path))
                    bytes = File.ReadAllBytes(path);

            }
            else if (url.StartsWith("jar:file:///"))
            {
                // For jar urls only rel_pathname matters, and the file is read from local_assets/
                // through EasyTools.
                path = "local_assets/" + rel_pathname;
                bytes = EasyTools.GetBytes(path);
            }

            // Other schemes also end here with null bytes.
            if (raise_error && bytes == null)
                Log.LogError("ReadAllBytes 失败, 未知的 url:{0}, fname:{1}", url, path);

            return bytes;
        }

        public static bool IsFileExist(string url, string rel_pathname)
        {
            // Checks existence the same way ReadAllBytes reads, and returns false for any other
            // scheme.
            if (url.StartsWith("file:///"))
                return File.Exists(url.Substring(8));

            if (url.StartsWith("jar:file:///"))
                return EasyTools.IsFileExists("local_assets/" + rel_pathname);

            return false;
        }
    }

} // namespace resource
