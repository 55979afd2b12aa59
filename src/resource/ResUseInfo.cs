/*
 * Groups Unity objects under named buckets so their runtime memory can be measured per owner.
 * ResUseMap creates a bucket the first time a name is asked for, and sources add their objects to
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

namespace resource
{
    public class ResUseInfo
    {
        string _name;
        List<UnityEngine.Object> _objs;

        public ResUseInfo(string name)
        {
            _name = name;
            _objs = new List<UnityEngine.Object>();
        }

        public void AddObj(UnityEngine.Object obj)
        {
            // Nulls and objects already listed are skipped, so an object shared by several sources
            // is counted once per bucket. Contains is a linear scan.
            if (obj!=null && !_objs.Contains(obj))
            {
                _objs.Add(obj);
            }
        }

        public List<UnityEngine.Object> GetObjs()
        {
            return _objs;
        }

        public int Size()
        {
            int size = 0;
            foreach (UnityEngine.Object obj in _objs)
            {
                // Sums Profiler.GetRuntimeMemorySize of each listed object at the time of the
                // call.
                size += Profiler.GetRuntimeMemorySize(obj);
            }
            return size;
        }
    }

    public class ResUseMap
    {
        Dictionary<string, ResUseInfo> _maps;

        public ResUseMap()
        {
            _maps = new Dictionary<string, ResUseInfo>();
        }

        public Dictionary<string, ResUseInfo> GetDict()
        {
            return _maps;
        }

        public ResUseInfo GetOrCreate(string name)
        {
            ResUseInfo info;
            if (!_maps.TryGetValue(name, out info))
            {
                info = new ResUseInfo(name);
                _maps.Add(name, info);
            }
            return info;
        }
    }
}
