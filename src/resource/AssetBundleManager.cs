/*
 * Keeps one AssetBundleInfo per bundle name, together with the item id of the download item that
 * currently owns it. Unload requests are only queued, under a lock so they may come from any
 * thread. Update carries them out later, when DownloadManager reports enough idle slots. Each
 * request carries the item id it was made for, so a request made before Reuse handed the entry to
 * a new owner is dropped.
 */
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using UnityEngine;

namespace resource
{
    public static class AssetBundleManager
    {
		public class Info
        {
			public string name;
			public int item_id;
			public AssetBundleInfo ab;
        }

		public class RemoveInfo
        {
			public string name;
			public int item_id;
			public bool unload_all;
        }
        static Dictionary<string, Info> _infos = new Dictionary<string, Info>();
		static List<RemoveInfo> _dead_list = new List<RemoveInfo>();

		public static AssetBundleInfo Reuse(string name, int item_id)
        {
			Info info;
			if (_infos.TryGetValue(name, out info))
            {
				//completer被复用
				info.item_id = item_id;
				return info.ab;
            }
			return null;
        }
		public static AssetBundleInfo Add(string name, int item_id, AssetBundle ab)
        {
			Info info = new Info { name = name, item_id = item_id, ab = new AssetBundleInfo(name, ab) };
			// Dictionary.Add throws if the name is already registered, so Reuse must miss before
			// Add is called.
			_infos.Add(name, info);
			return info.ab;
		}

		public static void Unload(string name, int item_id, bool unload_all)
        {
			RemoveInfo info = new RemoveInfo { name = name, item_id = item_id, unload_all = unload_all };
			lock(_dead_list)
            {
				_dead_list.Add(info);
            }
		}

        public static void Update()
        {
			int cnt = DownloadManager.idleCount;
			// Queued unloads wait while DownloadManager.idleCount is below five. For example, with
			// idleCount 3 nothing is processed on this call.
			if (cnt < 5)
            {
				return;
            }

			RemoveInfo[] tmp = null;
			lock (_dead_list)
            {
				if (_dead_list.Count > 0)
                {
					// The queue is copied and emptied inside the lock, and the unloads run outside
					// it, so new requests are not blocked meanwhile.
					tmp = _dead_list.ToArray();
					_dead_list.Clear();
				}
            }
			if (tmp == null)
            {
				return;
            }
			foreach(RemoveInfo info in tmp)
            {
				UnloadNow(info.name, info.item_id, info.unload_all);
			}
        }

		static void UnloadNow(string name, int item_id, bool unload_all)
        {
			Info info;
			// An item id mismatch means the entry was reused after this request was queued, so the
			// request is ignored.
			if (_infos.TryGetValue(name, out info) && info.item_id == item_id)
			{
				AssetBundleInfo ab = info.ab;
				if (unload_all)
				{
					//all移除缓存
					_infos.Remove(name);
					ab.UnloadAB(true, true);
					ab.UnloadObjs();
				}
                else
                {
					//有资源, 移除AB,释放内存
					ab.UnloadAB(false, true);
				}
			}
        }

        public static void Clear()
        {
			foreach (Info info in _infos.Values)
			{
				// Runs at once and leaves the pending queue alone. Requests still queued later
				// find no entry and do nothing.
				info.ab.UnloadAB(true, false);
				info.ab.UnloadObjs();
			}
			_infos.Clear();
		}

        public static void Dump(StringBuilder sb, string prefix)
        {
			string obj_prefix = prefix + "    ";
			sb.AppendFormat("{0}AssetBundleManager\n", prefix);
			foreach (Info info in _infos.Values)
			{
				AssetBundleInfo ab = info.ab;
				sb.AppendFormat("{0}  name:{1}, has_ab:{2}, has_obj:{3}\n", prefix, info.name, ab.HasAB, ab.HasObj);
				if (ab.HasObj)
				{
					ab.DumpObjs(sb, obj_prefix);
				}
			}
		}

		/// <summary>
		/// Calls to this method are kept only in builds that define UNITY_EDITOR.
		/// </summary>
		[Conditional("UNITY_EDITOR")]
		static void Trace(string fmt, params object[] args)
        {
        }
    }
}
