/*
 * Wraps one AssetBundle together with a cache of the objects loaded from it, kept in three forms:
 * the main object, the full array from AllObjs, and a per-name dictionary filled by LoadObj and
 * AddObj. Loaders fill these caches lazily and flag each object DontSave. UnloadAB releases the
 * bundle itself. After that, loads that need it log an error and return null, while objects
 * already cached stay readable. UnloadObjs destroys every cached object. CollectResUse and
 * DumpObjs report the cached objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace resource
{
	public class AssetBundleInfo
	{
		string _name;
		AssetBundle _ab;
		/// <summary>
		/// Set once UnloadAB has released the bundle, so the error log in AssertHasAB can tell a
		/// released bundle from one that was never given.
		/// </summary>
		bool _has_unload_ab;
		UnityEngine.Object _main_obj;
		UnityEngine.Object[] _obj_arr;
		Dictionary<string, UnityEngine.Object> _obj_dict;

		public AssetBundleInfo(string name, AssetBundle ab)
		{
			_name = name;
			_ab = ab;
		}

		public void CollectResUse(ResUseInfo info)
		{
			if (_main_obj != null)
			{
				info.AddObj(_main_obj);
			}
			if (_obj_arr != null)
			{
				foreach (UnityEngine.Object item in _obj_arr)
				{
					info.AddObj(item);
				}
			}
			if (_obj_dict != null)
			{
				foreach (var kv in _obj_dict)
				{
					info.AddObj(kv.Value);
				}
			}
		}

		public void DumpObjs(StringBuilder sb, string prefix)
		{
			if (_main_obj != null)
			{
				sb.AppendFormat("{0}main_obj:{1}\n", prefix, _main_obj.name);
			}
			if (_obj_arr != null)
			{
				for (int i = 0; i < _obj_arr.Length; ++i)
				{
					UnityEngine.Object item = _obj_arr[i];
					if (item != null)
					{
						sb.AppendFormat("{0}[{1}]:{2}\n", prefix, i, item.name);
					}
				}
			}
			if (_obj_dict != null)
			{
				foreach (var kv in _obj_dict)
				{
					if (kv.Value != null)
					{
						sb.AppendFormat("{0}[{1}]:{2}\n", prefix, kv.Key, kv.Value.name);
					}
				}
			}
		}

		public bool HasAB
		{
			get { return _ab != null; }
		}

		public bool HasObj
		{
			get { return _main_obj != null || _obj_arr != null || _obj_dict != null; }
		}

		public UnityEngine.Object MainObj
		{
			get
			{
				if (_main_obj == null)
				{
					if (!AssertHasAB("MainObj"))
					{
						return null;
					}
					// Prefers the bundle's mainAsset and falls back to an asset literally named
					// "main". A null result is not cached, so the next read asks the bundle again.
					_main_obj = _ab.mainAsset;
                    if (_main_obj == null)
                    {
						_main_obj = _ab.LoadAsset("main");
                    }
					if (_main_obj != null)
					{
						SetHideFlags(_main_obj);
					}
				}
				return _main_obj;
			}
		}
		/// <summary>
		/// Returns only what is already cached and never touches the bundle, so it still works
		/// after UnloadAB.
		/// </summary>
		public UnityEngine.Object LoadedMainObj
		{
			get { return _main_obj; }
		}

		public UnityEngine.Object[] AllObjs
		{
			get
			{
				if (_obj_arr == null)
				{
					AssertHasAB("AllObjs");
					// Loads every asset at once. Once this array exists, LoadObj searches only it.
					_obj_arr = _ab.LoadAllAssets();
					foreach (UnityEngine.Object item in _obj_arr)
					{
						SetHideFlags(item);
					}
				}
				return _obj_arr;
			}
		}

		public UnityEngine.Object LoadObj(string name)
		{
			if (name == "main" && _main_obj != null)
			{
				return _main_obj;
			}
			// Once AllObjs has filled the array, a name missing from it yields null without asking
			// the bundle.
			if (_obj_arr != null)
			{
				foreach (UnityEngine.Object obj in _obj_arr)
				{
					if (obj.name == name)
					{
						return obj;
					}
				}
				return null;
			}
			if (_obj_dict == null)
			{
				_obj_dict = new Dictionary<string, UnityEngine.Object>();
			}
			UnityEngine.Object asset;
			if (!_obj_dict.TryGetValue(name, out asset))
			{
				if (!AssertHasAB(name))
				{
					return null;
				}
				asset = _ab.LoadAsset(name);
				if (asset != null)
				{
					SetHideFlags(asset);
				}
				// A null result is stored too, so a missing name is looked up in the bundle only
				// once.
				_obj_dict.Add(name, asset);
			}
			return asset;
		}

		public void AddObj(string name, UnityEngine.Object obj)
		{
			if (name == "main")
			{
				_main_obj = obj;
			}
			else
			{
				if (_obj_dict == null)
				{
					_obj_dict = new Dictionary<string, UnityEngine.Object>();
				}
				// Dictionary.Add throws if the name is already cached, whether it was cached here
				// or by LoadObj.
				_obj_dict.Add(name, obj);
			}
			SetHideFlags(obj);
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			if (!AssertHasAB(name))
			{
				return null;
			}
			AssetBundleRequest ret = _ab.LoadAssetAsync(name, type);
			if (ret == null)
			{
				Log.LogError("LoadAsync failed, name:{0}, type:{1}, _name:{2}", name, type, _name);
			}
			return ret;
		}

		// false (and logged): the bundle was released, so nothing more can be loaded from it.
		bool AssertHasAB(string name2)
		{
			if (_ab == null)
			{
				Log.LogError("[REPORT]AssetHasAB failed!, _name:{0}, _has_unload_ab:{1}, name2:{2}", _name, _has_unload_ab, name2);
			}
			return _ab != null;
		}

        void SetHideFlags(UnityEngine.Object obj)
        {
			obj.hideFlags = HideFlags.DontSave;
        }

		public void UnloadAB(bool unload_all, bool check_time)
		{
			if (_ab == null)
			{
				return;
			}
			// Unload(true) also destroys objects loaded from the bundle. Unload(false) keeps them,
			// so the cached references stay usable.
			_ab.Unload(unload_all);
			_ab = null;
			_has_unload_ab = true;
		}

		public void UnloadObjs()
		{
			if (_main_obj != null)
			{
				UnloadObj(_main_obj);
				_main_obj = null;
			}
			if (_obj_arr != null)
			{
				foreach (UnityEngine.Object item in _obj_arr)
				{
					UnloadObj(item);
				}
				_obj_arr = null;
			}
			if (_obj_dict != null)
			{
				foreach (var kv in _obj_dict)
				{
					UnloadObj(kv.Value);
				}
				_obj_dict = null;
			}
		}

		private void UnloadObj(UnityEngine.Object obj)
		{
            if (obj != null)
            {
				// The true argument allows destroying assets, not just scene instances.
				UnityEngine.Object.DestroyImmediate(obj, true);
			}
		}
	}
}
