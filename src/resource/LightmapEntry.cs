/*
 * Lets several groups of lightmaps share Unity's single global lightmap array. When created, each
 * entry reserves a contiguous run of slots, out of 254, in a shared FlagArray. It holds its own
 * LightmapData per slot and shifts renderers' lightmap indices by its start slot. Whenever an
 * entry's visibility changes, or a visible entry is destroyed, the static Apply rebuilds
 * LightmapSettings.lightmaps from every created, visible entry. The call order is Create, then
 * SetData and SetLightmapProps, then SetVisible; before Create, those calls log an error and do
 * nothing.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace resource
{
    public class LightmapEntry
    {
        /// <summary>
        /// One flag per slot of _all_datas. A set flag means a created entry owns that slot.
        /// </summary>
        private static FlagArray _flag_list = new FlagArray(MAX_DATA);
        /// <summary>
        /// Every created entry, in creation order. Apply and Dump walk this list.
        /// </summary>
        private static List<LightmapEntry> _created_list = new List<LightmapEntry>();

        //根据实际使用情况, 再生成最终的数组
        private static LightmapData[] _all_datas = new LightmapData[MAX_DATA];
        //创建时会有多余的项, 直接使用空数据
        private static LightmapData _empty_data = new LightmapData();

        string _name;
        int _data_start;
        int _data_count;
        LightmapData[] _data_arr;
        bool _is_created;
        bool _is_visible;
        public int DataStart
        {
            get { return _data_start; }
        }
        public bool IsCreated
        {
            get { return _is_created; }
        }
        public bool IsVisible
        {
            get { return _is_visible; }
        }

        const int MAX_DATA = 254;

        public LightmapEntry(string name, int num_data)
        {
            // An entry always reserves at least one slot, so a count of 0 or less becomes 1.
            if (num_data < 1)
            {
                num_data = 1;
            }
            _name = name;
            _data_start = -1;
            _data_count = num_data;
            _data_arr = new LightmapData[num_data];
            _is_created = false;
            _is_visible = false;
        }

        public override string ToString()
        {
            return string.Format("  name:{0}, data_start:{1}, data_count:{2}, is_created:{3}, is_visible:{4}", _name, _data_start, _data_count, _is_created, _is_visible);
        }

        public bool Create(bool raise_error)
        {
            if (!_is_created)
            {
                // Find gives the start of a free run of _data_count slots, or a negative value
                // when none fits. In that case the entry stays uncreated and Create may be called
                // again.
                _data_start = _flag_list.Find(_data_count);
                if (_data_start >= 0)
                {
                    _is_created = true;
                    _created_list.Add(this);
                    // Marks the slots as taken, so later Create calls get a different run.
                    _flag_list.Set(_data_start, _data_count, true);
                }
                else if (raise_error)
                {
                    Log.LogError("LightmapEntry.Create failed! this:{0}", this);
                    Dump();
                }
            }
            return _is_created;
        }

        public void Destroy()
        {
            if (_is_created)
            {
                _is_created = false;
                _created_list.Remove(this);
                _flag_list.Set(_data_start, _data_count, false);
                // A visible entry's maps leave the global lightmaps, and a new Create starts hidden.
                if (_is_visible)
                {
                    _is_visible = false;
                    Apply();
                }
            }
        }

        public void SetData(int idx, LightmapData data)
        {
            if (!_is_created)
            {
                Log.LogError("LightmapEntry.SetData, 当前无效");
                return;
            }
            // idx is relative to this entry, from 0 up to the count given to the constructor minus
            // 1. The data only reaches the global array at the next Apply.
            _data_arr[idx] = data;
        }

        public void SetData(int idx, LightmapDataBehaviour bhv)
        {
            LightmapData data = new LightmapData();
            data.lightmapColor = bhv.lightmapColor;
            data.lightmapDir = bhv.lightmapDir;
            SetData(idx, data);
        }

        public void SetVisible(bool visible)
        {
            if (!_is_created)
            {
                Log.LogError("LightmapEntry.Apply, 当前无效");
                return;
            }
            // Apply runs only on a real change, so setting the same value again costs nothing.
            if (_is_visible != visible)
            {
                _is_visible = visible;
                Apply();
            }
        }

        static List<MeshRenderer> _mr_list = new List<MeshRenderer>();
        public void SetLightmapProps(GameObject go)
        {
            if (!_is_created)
            {
                Log.LogError("LightmapEntry.SetLightmapProps, 当前无效");
                return;
            }
            // The shared static list is filled here and cleared at the end, so calls must not
            // overlap.
            go.GetComponentsInChildren(true, _mr_list);
            foreach (MeshRenderer mr in _mr_list)
            {
                // Renderers hold an index within this entry's maps, and adding the start moves it
                // to the global slot: index 1 with start 3 becomes 4. Each call shifts again, so
                // it must run once per object.
                mr.lightmapIndex += _data_start;
            }
            _mr_list.Clear();
        }

        static void Apply()
        {
            int max_opt_idx = -1;

            //将当前可见的lightmap合并到all_datas数组
            for (int i = 0; i < _all_datas.Length; ++i)
            {
                // Every slot is reset first, so slots of hidden or destroyed entries hold empty
                // data rather than old maps.
                _all_datas[i] = _empty_data;
            }
            for (int i = 0; i < _created_list.Count; ++i)
            {
                LightmapEntry info = _created_list[i];
                if (!info._is_visible)
                {
                    continue;
                }
                for (int j = 0; j < info._data_count; ++j)
                {
                    int pos = info._data_start + j;
                    _all_datas[pos] = info._data_arr[j];
                    if (pos > max_opt_idx)
                    {
                        max_opt_idx = pos;
                    }
                }
            }

            //最好用max_opt_idx+1的数列设置lightmap, 已经验证不能用_all_datas替代
            int cnt = max_opt_idx + 1;
            // Only the slots up to the highest visible one are passed on. One visible entry with
            // start 3 and count 2 gives five items, with slots 0 to 2 holding empty data. With
            // nothing visible, the array is empty.
            LightmapData[] datas = new LightmapData[cnt];
            for (int i = 0; i < cnt; ++i)
            {
                datas[i] = _all_datas[i];
            }
            LightmapSettings.lightmaps = datas;
        }

        public static void Dump()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("LightmapEntry.Dump\n");
            foreach (LightmapEntry info in _created_list)
            {
                sb.AppendFormat("  {0}\n", info);
            }
            Log.LogInfo(sb.ToString());
        }
    }

}
