/*
 * Fills the local cache from the network and from the app package. CacheLoader gets its file list
 * and byte totals from Init, then Load2Cache runs as a coroutine. Each frame it keeps up to ten
 * WWWLoaderEx downloads going and commits finished ones through CacheManager.UpdateToCache, and
 * progress counts both finished and partial bytes. LocalAssetsInstall.Install only logs and sets
 * its progress to 0 of 1. _Install_Ios copies packaged files from streaming assets into the
 * cleared cache folder and writes a new filelist.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections;

namespace resource
{
    /// <summary>
    /// Init must be called before Load2Cache, which reads _lost_list and _lost_num.
    /// </summary>
    public class CacheLoader : IProgress
    {
        public class LoadInfo
        {
            /// <summary>
            /// Pairs a running download with the entry it is fetching, so a finished slot knows
            /// which file to commit.
            /// </summary>
            public WWWLoaderEx loader;
            public FileInfo file_info;
        }

        List<FileInfo> _lost_list;
        int _lost_num;
        /// <summary>
        /// Total bytes across the whole list; GetTotal reports it.
        /// </summary>
        int _lost_size;

        int _loaded_num;
        int _loaded_size;

        string _last_error;

        bool _is_done;

        /// <summary>
        /// Read at the top of each loop pass in Load2Cache.
        /// </summary>
        bool _skip;

        public void Skip()
        {
            _skip = true;
        }

        public float GetLoaded()
        {
            // Includes partial bytes of downloads still running, as computed in Load2Cache.
            return _loaded_size;
        }

        public float GetTotal()
        {
            return _lost_size;
        }

        // 下载完成
        public bool IsDone
        {
            get { return _is_done; }
        }

        // 出错
        public bool HasError
        {
            // Holds the most recent failure; later successes in the same run do not clear it.
            get { return !string.IsNullOrEmpty(_last_error); }
        }

        public string LastError
        {
            get { return _last_error; }
        }

        /// <summary>
        /// 初始化信息
        /// </summary>
        public void Init(List<FileInfo> lost_list)
        {
            // Counts every entry in the list, whether or not it will actually be downloaded.
            _lost_list = lost_list;
            _lost_num = 0;
            _lost_size = 0;
            foreach (var info in lost_list)
            {
                _lost_num++;
                _lost_size += info.size;
            }
        }

        /// <summary>
        /// 上下载完成的资源到缓存列表
        /// </summary>
        public IEnumerator Load2Cache()
        {
            Log.LogInfo("Load2Cache, lost_num:{0}, lost_size:{1:N0}", _lost_num, _lost_size);

            _loaded_num = 0;
            _loaded_size = 0;
            _last_error = null;

            // _is_done is set only from this callback passed to Task.SetLeave.
            Task.SetLeave(() =>
            {
                _is_done = true;
                Log.LogInfo("Load2Cache, done");
            });

            // 生成下载的文件列表
            int idx = 0;
            // idx is shared with the loop and moves forward only. Entries that are not http or are
            // no longer lost are skipped, and once an IO error is recorded no further files are
            // handed out.
            Func<FileInfo> GetNextFileInfo = () =>
            {
                if (CacheManager.IOExceptionError != null)
                {
                    return null;
                }
                while (idx < _lost_num)
                {
                    var next = _lost_list[idx++];
                    if (next.basepath.StartsWith("http") && CacheManager.IsLosted(next.rel_pathname))
                    {
                        return next;
                    }
                }
                return null;
            };

            // 下载
            int loaded_size_commit = 0;

            // Ten download slots; any empty slot is refilled in the same pass that finds it empty.
            int batch_count = 10;
            var load_infos = new LoadInfo[batch_count];

            float time_dump = 0;
            float time_start = Time.time;

            string backup_ip = BaseApp.GetPlatform_ResIp();

            int num_report_err = 3;
            while (true)
            {
                // Checked once per frame, at the top of each pass; the running downloads are freed.
                if (_skip)
                {
                    foreach (var running in load_infos)
                    {
                        if (running != null)
                            running.loader.Dispose();
                    }
                    break;
                }
                // Rebuilt every pass from the partial progress of downloads that are still
                // running.
                int cur_loaded_size = 0;
                bool all_done = true;
                int predownloading_num = 0;

                for (int i = 0; i < batch_count; i++)
                {
                    var load_info = load_infos[i];
                    if (load_info == null)
                    {
                        var file_info = GetNextFileInfo();
                        if (file_info != null)
                        {
                            var url = file_info.GetDownloadUrl();

                            load_info = new LoadInfo();
                            load_info.loader = new WWWLoaderEx(url, file_info.size, backup_ip);
                            load_info.file_info = file_info;
                            load_infos[i] = load_info;
                        }
                    }

                    if (load_info != null)
                    {
                        var loader = load_info.loader;
                        var info = load_info.file_info;

                        all_done = false;

                        // A finished download is counted, its outcome recorded, and then disposed,
                        // and its slot is freed for the next file.
                        if (loader.IsDone)
                        {
                            _loaded_num++;

                            // 所有文件都放入缓冲中
                            loaded_size_commit += info.size;

                            if (loader.HasError)
                            {
                                _last_error = loader.DetailError;
                                num_report_err--;
                                Log.LogError("LoadUpdate error, error:{0}", _last_error);
                            }
                            else
                            {
                                // A false return keeps CacheManager's reason, such as a size
                                // mismatch or a failed write.
                                if (!CacheManager.UpdateToCache(info.rel_pathname, loader.Bytes))
                                {
                                    _last_error = "UpdateToCache failed:" + CacheManager.UpdateToCache_Error;
                                    num_report_err--;
                                }
                            }
                            loader.Dispose();
                            load_infos[i] = null;
                        }
                        else
                        {
                            var loaded = loader.GetLoaded();
                            cur_loaded_size += (int)loaded;
                            predownloading_num++;
                        }
                    }
                }
                // For example, three finished files of 100 bytes each plus running downloads at 40
                // and 10 bytes gives 350.
                _loaded_size = loaded_size_commit + cur_loaded_size;

                float time = Time.time;
                // time_dump starts at 0, so the first pass logs, and after that at most one log
                // every 30 seconds.
                if (time > time_dump)
                {
                    time_dump = time + 30;
                    string text = string.Format("time:{0}, num:{1}/{2}, size:{3}/{4}", time - time_start, _loaded_num, _lost_num, _loaded_size, _lost_size);
                    Log.LogInfo("Load2Cache, {0}", text);
                }

                // The loop ends when a pass finds every slot empty and no file left to start, so
                // running downloads drain first.
                if (all_done)
                {
                    break;
                }
                // Resumes on the next frame.
                yield return null;
            }
        }
    }

    // 从app包中安装资源
    class LocalAssetsInstall : IProgress
    {
        /// <summary>
        /// Becomes true only when _Install_Ios finishes.
        /// </summary>
        public bool InstallOk
        {
            get { return _done; }
        }

        int _total;
        int _current;
        bool _done;

        /// <summary>
        /// 安装本地资源
        /// </summary>
        public IEnumerator Install(Dictionary<string, FileInfo> flist_data)
        {
            Log.LogGameState("LocalAssetsInstall.Install");
            _current = 0;
            _total = 1;
            yield break;
        }

        void SaveFileList(string text)
        {
            // Replaces filelist.txt entirely instead of appending to it.
            File.WriteAllText(CacheManager.GetLocalFilelistName(), text);
        }

        #region ios else

        IEnumerator _Install_Ios(Dictionary<string, FileInfo> flist_data)
        {
            _current = 0;
            _total = flist_data.Count;
            Log.LogGameState("_Install_Ios, total:{0}", _total);

            // Clears the cache folder first; File.Copy below does not overwrite, so it needs the
            // destination to be free.
            CacheManager.ClearCache();
            var sb = new StringBuilder();
            string src_path = UnityEngine.Application.streamingAssetsPath + "/local_assets/";
            string dst_path = CacheManager.GetAssetPath();
            foreach (var info in flist_data.Values)
            {
                var src = src_path + info.rel_pathname;
                var dst = dst_path + info.rel_pathname;
                // Files missing from the package are neither copied nor listed, but they still
                // count toward _current.
                if (File.Exists(src))
                {
                    sb.Append(FileListUtils.FormatLine(info.rel_pathname, info.version_str, info.size));
                    CacheManager.CheckDirectory(dst);
                    System.IO.File.Copy(src, dst);
                }

                _current++;
                // Yields once per 100 entries, so 250 entries pause twice.
                if (_current % 100 == 0)
                {
                    yield return null;
                }
            }
            SaveFileList(sb.ToString());
            _done = true;
        }

        #endregion ios else

        #region IProgress

        public float GetLoaded()
        {
            return _current;
        }

        public float GetTotal()
        {
            return _total;
        }

        #endregion IProgress
    }
}
