/*
 * Tags a pooled GameObject with its pool's Key so that Return can find that pool through PoolMgr
 * and give the object back.
 */
using Core.Utils;
using UnityEngine;
using SLua;

namespace Core.Pool {
    [CustomLuaClass]
    public class Element : MonoBehaviour {
        string key;
        public string Key  {
            get {
                return key;
            }
            set {
                key = value;
            }
        }

        public void Return () {
            PoolMgr.Instance.GetPool (key).Return (this.gameObject);
        }

    }
}
