/*
 * Keeps one Pool per string key under a single root object, which the Instance getter creates
 * lazily and places far from the origin. NewPool builds a child container holding a Pool component
 * and registers it. GetPool looks a pool up, and ClearPools destroys every pool.
 */
using System.Collections.Generic;
using UnityEngine;
using SLua;
using Core.Utils;

namespace Core.Pool {
    [CustomLuaClass]
    public class PoolMgr : MonoBehaviour {
        //对象池字典
        private Dictionary<string, Pool> poolDic = new Dictionary<string, Pool> ();

        private static PoolMgr instance;
        public static bool IsInitialized = false;
        static GameObject m_ContainerRoot;

        public static PoolMgr Instance {
            get {
                if (instance == null) {
                    // m_ContainerRoot is only set here, so NewPool must be reached through
                    // Instance to have a parent for its containers.
                    m_ContainerRoot = new GameObject ("PoolMgr");
                    //藏在远处
                    m_ContainerRoot.transform.localPosition = Vector3.one * 10000f;

                    m_ContainerRoot.transform.localScale = Vector3.one;
                    instance = m_ContainerRoot.AddComponent<PoolMgr> ();
                }

                return instance;
            }
        }

        /// <summary>
        /// 创建新的对象池
        /// </summary>
        /// <param name="key"></param>
        /// <param name="seed"></param>
        /// <returns></returns>
        public Pool NewPool (string key, GameObject seed) {
            // A duplicate key returns the existing pool, and the new seed is ignored.
            if (poolDic.ContainsKey (key)) {
                return GetPool (key);
            }
            //创建池容器放入PoolMgr(Global)容器内
            GameObject container = GameTools.AddChild (m_ContainerRoot, "Pool_" + key);
            Pool pool = container.AddComponent<Pool> ();
            pool.Container = container;
            pool.Key = key;
            pool.Seed = seed;
            pool.GameObjectList = new List<GameObject> ();

            poolDic.Add (key, pool);

            return pool;
        }

        /// <summary>
        /// 获取对象池
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Pool GetPool (string key) {
            Pool pool;
            if (!poolDic.TryGetValue (key, out pool)) {
                Debug.LogError ("不存在对应键的对象池" + key);
                // Callers such as Element.Return receive null for an unknown key.
                return null;
            }
            return pool;
        }

        /// <summary>
        /// 清理全部对象池，游戏退出时调用
        /// </summary>
        public void ClearPools () {
            foreach (KeyValuePair<string, Pool> kvp in poolDic) {
                // Destroying the container also destroys its Pool component and its child objects.
                // The manager itself and its root stay.
                Destroy (kvp.Value.Container);
            }
            poolDic.Clear ();
        }
    }
}
