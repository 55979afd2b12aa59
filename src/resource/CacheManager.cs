/*
 * Tracks which files in a remote file list already exist on disk with a matching version.
 * InitCache loads filelist.txt from the asset path into _local_filelist and creates the maps, so
 * it must run before BuildCacheList. BuildCacheList checks each remote entry against the local
 * list, then the extra list, putting matches into _cached_map and everything else into
 * _losted_map. Downloads then go through UpdateToCache, which writes the bytes, moves the entry
 * from lost to cached, and appends a line to filelist.txt. Only RemoveExpiredAssets rewrites that
 * file as a whole, and ClearCache deletes the directory and drops every map.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using System.Text;

namespace resource
{
    public static class CacheManager
    {
        /// <summary>
        /// Set by GetAssetPath; GetLocalFilelistName, UpdateToCache and RemoveExpiredAssets read
        /// the field directly, so GetAssetPath or InitCache has to run first.
        /// </summary>
        static string _asset_path;
        // 缓存的文件, 与filelist匹配
        static Dictionary<string, FileInfo> _cached_map;

        // 丢失的文件, 与filelist不匹配
        static Dictionary<string, FileInfo> _losted_map;

        // 本地文件清单信息, filelist.txt
        static Dictionary<string, FileInfo> _local_filelist;

        // 主包中的filelist
        static Dictionary<string, FileInfo> _extra_filelist;

        /// <summary>
        /// Reset at the start of each UpdateToCache and set only when that call returns false.
        /// </summary>
        public static string UpdateToCache_Error;
        /// <summary>
        /// Set on an IOException while writing and never cleared here; CacheLoader stops starting
        /// new downloads once it is non-null.
        /// </summary>
        public static string IOExceptionError;

        public static string GetAssetPath()
        {
            if (_asset_path == null)
            {
                _asset_path = App.GetAssetPath();
            }
            return _asset_path;
        }

        //清理ResPath中的内容.
        public static void ClearCache()
        {
            Log.LogGameState("CacheManager.ClearCache");
            var path = GetAssetPath();
            if (Directory.Exists(path))
            {
                // The recursive delete removes every cached file and filelist.txt along with the
                // folder.
                Directory.Delete(path, true);
            }
            // The path is recomputed and the maps are nulled, so InitCache must run again before
            // any lookup.
            _asset_path = null;
            GetAssetPath(); // 更新变量
            _cached_map = null; // 这些的清空表示下次要重载
            _losted_map = null;
            _local_filelist = null;
            _extra_filelist = null;
        }

        // 初始化路径
        public static void InitCache()
        {
            GetAssetPath();

            _cached_map = new Dictionary<string, FileInfo>();
            _losted_map = new Dictionary<string, FileInfo>();
            _local_filelist = new Dictionary<string, FileInfo>();

            var filelist_name = GetLocalFilelistName();
            if (File.Exists(filelist_name))
            {
                var base_path = "file:///" + _asset_path;
                string text = File.ReadAllText(filelist_name);
                try
                {
                    _local_filelist = FileListUtils.ParseFilelist(base_path, text, null);
                }
                catch (Exception ex)
                {
                    // On a parse failure the local list is emptied and its file deleted, so
                    // BuildCacheList can only match files through the extra list.
                    Log.LogError("InitCache, 本地 filelist 错误, fname:{0}, err:{1}", filelist_name, ex.Message);
                    _local_filelist.Clear();
                    File.Delete(filelist_name);
                }
            }
            // Resets the extra list; SetExtraFilelist has to come after InitCache and before
            // BuildCacheList for it to count.
            _extra_filelist = null;
            Log.LogGameState("CacheManager.InitCache, local_files:{0}", _local_filelist.Count);
        }

        /// <summary>
        /// 设置额外的filelist
        /// </summary>
        public static void SetExtraFilelist(Dictionary<string, FileInfo> filelist)
        {
            _extra_filelist = filelist;
        }

        // 清理已过期的本地资源
        public static void RemoveExpiredAssets()
        {
            // Entries whose valid flag is false are collected first, because the dictionary cannot
            // be changed while it is being enumerated; BuildCacheList and UpdateToCache set that
            // flag for files they keep.
            var remove = new List<string>();
            foreach (var item in _local_filelist)
            {
                if (!item.Value.valid)
                {
                    remove.Add(item.Key);
                }
            }
            Log.LogGameState("RemoveExpiredLocalFiles, count:{0}", remove.Count);

            if (remove.Count == 0)
            {
                return;
            }

            foreach (var key in remove)
            {
                _local_filelist.Remove(key);
                // Each key is a path relative to the asset folder.
                File.Delete(Path.Combine(_asset_path, key));
            }

            {
                var filelist_name = GetLocalFilelistName();
                // The list file is rewritten from the remaining entries only when something was
                // removed.
                string text = FileListUtils.SaveLocalFilelist(_local_filelist);
                File.WriteAllText(filelist_name, text);
            }
        }

        //为远程文件列表建立缓存
        public static void BuildCacheList(Dictionary<string, FileInfo> remote_filelist)
        {
            foreach (var remote_info in remote_filelist.Values)
            {
                FileInfo local_info;
                // A local file needs both a matching path and IsVersionMatch. It is also marked
                // valid so that RemoveExpiredAssets keeps it.
                if (_local_filelist.TryGetValue(remote_info.rel_pathname, out local_info) && remote_info.IsVersionMatch(local_info))
                {
                    local_info.valid = true;
                    _cached_map[remote_info.rel_pathname] = local_info;
                }
                else if (_extra_filelist != null && _extra_filelist.TryGetValue(remote_info.rel_pathname, out local_info) && remote_info.IsVersionMatch(local_info))
                {
                    local_info.valid = true;
                    _cached_map[remote_info.rel_pathname] = local_info;
                }
                else
                {
                    // Lost entries keep the remote FileInfo, with its remote base path, so they
                    // can be downloaded later.
                    _losted_map[remote_info.rel_pathname] = remote_info;
                }
            }
            Log.LogGameState("BuildCacheList, cached:{0}, losted:{1}", _cached_map.Count, _losted_map.Count);
        }

        public static string GetCachedUrl(string rel_pathname)
        {
            FileInfo info;
            // Returns the stored entry's URL, which is local after UpdateToCache; a miss returns
            // null and is logged only outside the editor.
            if (_cached_map.TryGetValue(rel_pathname, out info))
            {
                return info.GetDownloadUrl();
            }
            if (!Application.isEditor)
            {
                Log.LogError("GetCachedUrl failed! rel_pathname:{0}", rel_pathname);
            }
            return null;
        }

        //把下载完成的资源文件更新到缓存列表.
        //src文件是通过基础服务器http下载的文件
        public static bool UpdateToCache(string rel_pathname, byte[] bytes)
        {
            UpdateToCache_Error = null;
            FileInfo info = null;
            // Returns true with nothing to do when the file is not lost, or when its base path is
            // not an http URL.
            if (!_losted_map.TryGetValue(rel_pathname, out info))
            {
                return true;
            }
            if (!info.basepath.StartsWith("http"))
            {
                return true;
            }
            // The length must equal the listed size exactly; for example, 1,000 bytes against a
            // listed 1,024 fails without writing anything.
            if (bytes.Length != info.size)
            {
                UpdateToCache_Error = string.Format("size not match, rel_pathname:{0} remote:{1:N0}, local:{2:N0}", rel_pathname, bytes.Length, info.size);
                return false;
            }

            Log.LogGameState("UpdateToCache, save: {0}", rel_pathname);

            string local_path = Path.Combine(_asset_path, info.rel_pathname);
            // Creates the parent folder for nested relative paths before writing.
            CheckDirectory(local_path);
            try
            {
                File.WriteAllBytes(local_path, bytes);
            }
            catch (Exception ex)
            {
                UpdateToCache_Error = string.Format("WriteAllBytes failed. rel_pathname:{0} msg:{1}", rel_pathname, ex.Message);
                if (ex is IOException)
                {
                    IOExceptionError = ex.Message;
                }
                return false;
            }
            // Changing the base path makes GetCachedUrl return the local file from now on.
            info.basepath = "file:///" + _asset_path;
            info.valid = true;

            _losted_map.Remove(rel_pathname);
            _cached_map[rel_pathname] = info;
            // Adding the entry to _local_filelist keeps RemoveExpiredAssets from deleting the new
            // file.
            _local_filelist[rel_pathname] = info;

            string filelist_name = GetLocalFilelistName();
            string line = FileListUtils.FormatLine(info.rel_pathname, info.version_str, info.size);
            // A line is appended only after the write has succeeded, so a failed write leaves
            // filelist.txt unchanged.
            File.AppendAllText(filelist_name, line);
            return true;
        }

        // 将版本标记为 0
        public static void InvalidCache(FileInfo info)
        {
            // Only the list file changes; the in-memory maps keep the entry as they are.
            string filelist_name = GetLocalFilelistName();
            // 新文件肯定是本地没有的, 追加版本 0 到文件中用来覆盖
            var text = FileListUtils.FormatLine(info.rel_pathname, "0", 0);
            File.AppendAllText(filelist_name, text);
        }

        // 缓存汇报
        public static bool ReportCacheError(FileInfo info)
        {
            // Moves the entry back to lost so GetLostedFiles returns it again; a second report
            // finds it gone from the cache and returns false.
            if (_cached_map.ContainsKey(info.rel_pathname))
            {
                // 连续汇报的话只会处理一次
                _cached_map.Remove(info.rel_pathname);
                _losted_map.Add(info.rel_pathname, info);
                return true;
            }
            return false;
        }

        public static void CheckDirectory(string pathname)
        {
            string folder = Path.GetDirectoryName(pathname);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// A res_ver of 0 means no limit; for example, res_ver 5 returns only lost files whose
        /// res_ver is at most 5.
        /// </summary>
        public static List<FileInfo> GetLostedFiles(uint res_ver)
        {
            if (res_ver == 0)
            {
                res_ver = uint.MaxValue; // 最大值
            }
            var files = new List<FileInfo>();
            foreach (var item in _losted_map.Values)
            {
                if (item.res_ver <= res_ver) // 只更新包body的版本
                {
                    files.Add(item);
                }
            }
            return files;
        }

        public static bool IsCached(string rel_pathname)
        {
            return _cached_map.ContainsKey(rel_pathname);
        }

        public static bool IsLosted(string rel_pathname)
        {
            return _losted_map.ContainsKey(rel_pathname);
        }

        public static string DumpLost()
        {
            var sb = new StringBuilder();
            sb.AppendLine("DumpLost:");
            foreach (var x in _losted_map)
            {
                sb.AppendLine(x.Value.ToString());
            }
            return sb.ToString();
        }

        public static int GetLostNum() { return _losted_map.Count; }

        public static int GetCachedNum() { return _cached_map.Count; }

        /// <summary>
        /// Built from the _asset_path field, which GetAssetPath must have set.
        /// </summary>
        public static string GetLocalFilelistName()
        {
            return Path.Combine(_asset_path, "filelist.txt");
        }
    }
}
