/*
 * Keeps idle clones of one Seed object so they can be reused instead of instantiated each time.
 * NewElement clones Seed, tags the clone with an Element carrying Key, deactivates it and appends
 * it to GameObjectList, which holds only idle objects. Borrow takes the first idle object,
 * creating one if none is left, and activates it. Return checks the key, parks the object again
 * and appends it. PoolMgr sets Container, Key, Seed and GameObjectList before any of these run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SLua;
using System;
using Core.Utils;

namespace Core.Pool {
    ///<summary>
    ///池对象
    ///2.知识点：
    /// 1.对象池（享元模式）：重用到的对象不会被销毁而持续存储在一个容器内，当需要重用时，
    ///   池子给予你一个可以重用的而非新建一个实例，这样的好处是减少游戏内存碎片和减少
    ///   再次申请内存的时耗，池子里的对象离开池子时叫Borrow,对象回到池子时叫Return
    /// 2.Coroutine:协程
    /// 3.被Borrow出去的对象会添加到一个新的List内，对象释放时，从新的List移除添加到Pool的List内
    ///</summary>
    [CustomLuaClass]
    public class Pool : MonoBehaviour {

        public GameObject Container {
            get;
            set;
        }

        /// <summary>
        /// 池中对象的key
        /// </summary>
        public string Key {
            get;
            set;
        }

        /// <summary>
        /// 缓冲池对象的TF
        /// </summary>
        public GameObject Seed {
            get;
            set;
        }

        /// <summary>
        /// 存储池对象
        /// </summary>
        public List<GameObject> GameObjectList {
            get;
            set;
        }

        /// <summary>
        /// 立即添加N个对象
        /// </summary>
        /// <param name="total"></param>
        public void AddObjectImmediately (int total) {
            for (int i = 0; i < total; i++) {
                NewElement ();
            }
        }

        /// <summary>
        /// 每帧创建N个对象
        /// </summary>
        /// <param name="total"></param>
        /// <param name="numOfFrameLoad"></param>
        public void AddObjectContinuously (int total, int numOfFrameLoad) {
            // A batch size of zero would divide by zero when the number of frames is computed, so
            // it is rejected.
            if (numOfFrameLoad == 0) {
                Debug.LogError ("每帧加载数量不能为0");
                return;
            }

            StartCoroutine (AddContinuously (total, numOfFrameLoad));

        }

        /// <summary>
        /// 逐帧创建N个对象
        /// </summary>
        /// <param name="total"></param>
        /// <param name="numOfFrameLoad"></param>
        /// <returns></returns>
        IEnumerator AddContinuously (int total, int numOfFrameLoad) {
            //需要载入次数
            int needLoadTimes = Mathf.CeilToInt ((float) total / numOfFrameLoad);
            //除不尽的数量
            int remainder = total % numOfFrameLoad;
            //已经载入的次数
            int loadedTimes = 0;

            // Example: total 10 at four per frame gives three passes of 4, 4 and 2 (remainder 2);
            // total 8 gives two passes of 4 with remainder 0.
            while (loadedTimes < needLoadTimes) {
                //当前此帧要载入的数量,如果是最后一次且有除不尽的数量，则载入除不尽的数量，反之，每帧载入数量
                int curFrameNeedLoadNum = (loadedTimes == needLoadTimes - 1 && remainder != 0) ? remainder : numOfFrameLoad;

                for (int i = 0; i < curFrameNeedLoadNum; i++) {
                    NewElement ();
                }

                loadedTimes++;
                // Yields once per batch, so each batch is created in a separate frame.
                yield return 0;
            }
        }

        /// <summary>
        /// 新建对象添加到池中
        /// </summary>
        GameObject NewElement () {

            var go = Instantiate (Seed);
            //设置为容器子物体
            Reset (go);
            // The Element tag lets Return and the GameObject.Return extension route the object
            // back to this pool by Key.
            var element = go.AddComponent<Element> ();
            element.Key = this.Key;

            GameObjectList.Add (go);

            return go;
        }

        /// <summary>
        /// 重设transform
        /// </summary>
        /// <param name="go"></param>
        void Reset (GameObject go) {
            go.MoveToParent (this.Container);
            go.SetActive (false);
        }

        /// <summary>
        /// Optional hooks. onBorrowedElement runs after activation in Borrow. onBeforeReturnElement
        /// runs before the key check in Return, so it also fires for rejected objects.
        /// onReturnedElement runs after the object is parked.
        /// </summary>
        public System.Action<GameObject> onBorrowedElement;
        public System.Action<GameObject> onBeforeReturnElement;
        public System.Action<GameObject> onReturnedElement;

        //借出池中的对象---递归调用
        public GameObject Borrow () {

            GameObject go = null;
            // When no idle object exists, NewElement appends a fresh one, so index 0 is that new
            // object and the RemoveAt below still removes it.
            if (GameObjectList.Count > 0) {
                go = GameObjectList[0];
            } else {
                go = NewElement ();
            }
            //从池中移除
            GameObjectList.RemoveAt (0);
            //递归
            if (go == null) {
                // A destroyed entry compares equal to null in Unity and has already been removed.
                // Borrow therefore retries, using up one entry per call until it finds a live
                // object or creates a new one.
                go = Borrow ();
            }
            go.SetActive (true);

            if (onBorrowedElement != null) {
                onBorrowedElement (go);
            }

            return go;
        }

        //回池
        public void Return (GameObject go) {
            if (onBeforeReturnElement != null) {
                onBeforeReturnElement (go);
            }

            // Objects without an Element, or with a different Key, are refused and left as they
            // are.
            var element = go.GetComponent<Element> ();
            //判断回收对象的Key是否一致
            if (element == null || element.Key != this.Key) {
                Debug.LogError ("试图回收不属于该对象池的物体");
                return;
            }

            Reset (go);
            GameObjectList.Add (go);

            //上层
            if (onReturnedElement != null) {
                onReturnedElement (go);
            }

        }

    }
}
