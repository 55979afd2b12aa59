/*
 * Keeps one DownloadItem per resolved file path and advances the unfinished ones each frame.
 * GetDownload resolves a name through FileManager, reuses a cached item unless it was destroyed,
 * and queues unfinished items in _loading_list. Loop calls Update once per step, and Update
 * advances queued items in list order under separate caps for remote downloads and for everything
 * else. Finished items go to ProcessDone, which records statistics and errors and runs their
 * callbacks through EndLoading. List order acts as priority, and Speedup moves an item to the
 * front.
 */
using resource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace resource
{
    public static class DownloadManager
    {
        public static void Init()
        {
            Task.Run(Loop());
        }


        /// <summary>
        /// Keyed by rel_pathname, which for an unlisted http name is the full url.
        /// </summary>
        static WeakDictionary<string, DownloadItem> _cache = new WeakDictionary<string, DownloadItem>();
        static List<DownloadItem> _loading_list = new List<DownloadItem>();
        static bool _need_sort = false;


        public static int GetLoadingRemoteCount()
        {
            return _loading_remote_count;
        }
        public static int GetLoadingLocalCount()
        {
            return _loading_local_count;
        }
        public static int GetLoadingWaitCount()
        {
            return _loading_wait_count;
        }

        /// <summary>
        /// The threshold is 10, counted since Update last reset newItemsThisFrame.
        /// </summary>
        public static bool IsTooManyNewItemsThisFrame { get { return newItemsThisFrame >= 10; } }


        // 统计
        public static int totalItems = 0;
        public static int totalSize = 0;
        // 并发下载数
        public static int maxLoadingRemote = 10;
        public static int maxLoadingLocal = 30;
        public static int idleCount = 0; // 空闲帧的个数


        #region 方便调试

        /// <summary>
        /// Same value as GetLoadingRemoteCount.
        /// </summary>
        public static int GetLoading1Count()
        {
            return _loading_remote_count;
        }

        /// <summary>
        /// Same value as GetLoadingLocalCount.
        /// </summary>
        public static int GetLoading2Count()
        {
            return _loading_local_count;
        }

        public static void SetPriorityChanged()
        {
            _need_sort = true;
        }

        /// <summary>
        /// Items not in the list, because they are done or were never queued, are left alone.
        /// </summary>
        public static void Speedup(DownloadItem item)
        {
            // 原先在LoadList中提到前面
            if (_loading_list.Remove(item))
                _loading_list.Insert(0, item);
        }


        // 本帧加载中/等待的个数
        static int _loading_remote_count = 0;
        static int _loading_local_count = 0;
        static int _loading_wait_count = 0;
        public static string GetLoadErrorDetail()
        {
            if (hasError == false)
                return "";

            return string.Format("Load Error, url:{0}\nmsg:{1}", LastErrorUrl, LastErrorMsg);
        }

        #endregion

        public static bool hasError = false;
        public static string LastErrorUrl = null;
        public static string LastErrorMsg = null;



        public static DownloadItem GetDownload(string name, bool is_fastest = false)
        {
            DownloadItem item = null;
            FileInfo info = FileManager.FindFileInfo(name);
            if (info == null)
            {
                // Names missing from the file list are accepted only if they start with http,
                // compared case-sensitively; they get a FileInfo made here, with the url itself as
                // rel_pathname and an empty basepath.
                if (name.StartsWith("http", false, null))
                {
                    item = _cache.Get(name);
                    // A destroyed item is replaced, as for a listed file below.
                    if (item == null || item.HasDestroy)
                    {
                        item = null;
                        info = new FileInfo
                        {
                            basepath = "",
                            rel_pathname = name,
                            is_dynamic_added = true,
                        };
                    }
                }
                else {
                    Log.LogError("Can't find FileInfo, name:{0}", name);
                    // Any other unknown name gets a lost item that is already done with an error;
                    // it is neither cached nor queued.
                    return new DownloadItem(name);
                }
            }

            if (item == null)
            {
                item = _cache.Get(info.rel_pathname);
                // A destroyed entry is replaced by a new item under the same key.
                if (item == null || item.HasDestroy)
                {
                    NameList.Add(info.rel_pathname);
                    item = new DownloadItem(info, is_fastest);

                    _cache.Add(info.rel_pathname, item);

                    newItemsThisFrame++;
                }
            }

            // Items that finished in their constructor are not queued, and the Contains check
            // keeps an item from being queued twice.
            if (!item.IsDone && !_loading_list.Contains(item))
                _loading_list.Add(item);

            return item;
        }

        /// <summary>
        /// DownloadItem.ClearAll 时调用, 业务不要调用此接口
        /// </summary>
        public static void RemoveCache(DownloadItem item)
        {
            _cache.Remove(item.info.rel_pathname);
        }


        static IEnumerator Loop()
        {
            // Runs without end, one Update per yield; an exception that
            // MyExpception.HandleException does not accept is rethrown, which ends the iterator.
            while (true) {
                try {
                    Update();

                    BaseBundle.UpdateLoading();
                } catch (Exception ex) {
                    if (!MyExpception.HandleException(ex))
                        throw;
                }

                yield return null;
            }
        }

        // 当前帧新出现的物项
        public static int newItemsThisFrame = 0;

        static void Update()
        {
            // The counters restart every frame, so the getters report the most recent Update.
            _loading_remote_count = _loading_local_count = _loading_wait_count = 0;
            newItemsThisFrame = 0;

            if (_need_sort)
            {
                _need_sort = false;
			}

            for (int i = 0; i < _loading_list.Count; i++)
            {
                DownloadItem item = _loading_list[i];

                // Remote items count against maxLoadingRemote only until their file arrives; after
                // that, bundle creation counts against maxLoadingLocal. Items over a cap are
                // skipped this frame and counted as waiting, keeping their place; e.g. with 12
                // remote items queued, the first 10 step and 2 wait.
                if (item.IsRemote && !item.HasLoadFile)
                {
                    if (_loading_remote_count >= maxLoadingRemote)
                    {
                        _loading_wait_count++;
                        continue;
                    }
                    _loading_remote_count++;
                    item.UpdateLoading();
                }
                else
                {
                    if (_loading_local_count >= maxLoadingLocal)
                    {
                        _loading_wait_count++;
                        continue;
                    }
                    _loading_local_count++;
                    item.UpdateLoading();
                }

                if (item.IsDone)
                {
                    // The next item shifts into slot i, and i-- keeps it from being skipped.
                    _loading_list.Remove(item);
                    i--;
                    ProcessDone(item);
                }
            }

            // Counts consecutive frames in which no item was stepped; e.g. three empty frames
            // after a busy one give 3.
            idleCount = (_loading_local_count + _loading_remote_count) > 0 ? 0 : (idleCount + 1);
        }

        static void Trace(string state, DownloadItem item)
        {
        }

        static void ProcessDone(DownloadItem item)
        {
            totalItems++;
            if (item.HasError)
            {
                hasError = true;
                LastErrorUrl = item.Url;
                LastErrorMsg = item.Error;

                Log.LogError("Load Error, url: {0}, ips:{1}, err:{2}", item.Url, DnsUtils.GetIpsFromUrl(item.Url), item.Error);
            }
            else
            {
                // Only successful loads add to totalSize, using the final byte count.
                totalSize += (int)item.GetTotal();
            }
            item.EndLoading();
        }

        public static void CancelAll()
        {
            // The list is cleared first so that no item is stepped after its state is torn down.
            _loading_list.Clear();

            // 把所有下载杀死 (AB情况下会导致AB内存错乱)
            var all = DebugGetAllDownloads();
            foreach (DownloadItem item in all)
                item.ClearAll();
        }

        /// <summary>
        /// 供自动出错检测用, 业务代码不要调用这个接口
        /// </summary>
        public static List<DownloadItem> DebugGetAllDownloads()
        {
            return _cache.GetAllValues();
        }

        public static void DumpItems(StringBuilder sb, string prefix)
        {
            sb.AppendFormat("{0}DumpItems:\n", prefix);
            foreach (DownloadItem item in _cache.GetAllValues())
            {
                sb.AppendFormat("{0}  {1}\n", prefix, item.ToString());
            }
        }

        public static void DebugGetDownloadInfo(out int numItems,
            out int num_remote,
            out int num_local,
            out int num_wait)
        {
            // numItems counts the cached items; the other three values come from the last Update.
            var all = DownloadManager.DebugGetAllDownloads();
            numItems = all.Count;
            num_remote = _loading_remote_count;
            num_local = _loading_local_count;
            num_wait = _loading_wait_count;
        }

        /// <summary>
        /// Receives the rel_pathname of every newly created item; built with the argument 1000.
        /// </summary>
        static public MaxSizeList<string> NameList = new MaxSizeList<string>(1000);
    }
}
