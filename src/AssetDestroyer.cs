/*
 * Queues Unity objects for destruction from any caller and destroys them in one batch whenever
 * Update runs. The lock guards only the queue, so DestroyImmediate (with asset destruction
 * allowed) runs outside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using resource;
using U = UnityEngine;

public static class AssetDestroyer
{
	static List<U.Object> _list = new List<U.Object>();

	public static void Destroy(U.Object obj)
	{
		lock (_list) 
		{
			_list.Add(obj);
		}
	}

    public static void Update()
    {
        U.Object[] objs = null;
        lock (_list) 
        {
            if (_list.Count > 0)
            {
				objs = _list.ToArray();
				_list.Clear();
            }
        }
		if (objs != null) 
		{
			foreach (var obj in objs) 
			{
				if (obj != null) 
				{
					U.Object.DestroyImmediate(obj,true);
				}
			}
		}
    }
}
