// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network; a shown ad "plays" for one frame and then reports Finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public enum BannerPosition { TOP_LEFT, TOP_CENTER, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, CENTER }

    public partial class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static partial class Advertisement
    {
        static AdRunner _runner;
        static readonly List<Pending> _pending = new List<Pending>();

        /// <summary>
        /// Always true here; Unity Ads reports whether the running platform is supported.
        /// </summary>
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        // An empty game id leaves ads uninitialised.
        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = !string.IsNullOrEmpty(gameId);
            Debug.Log("Advertisement stand-in: initialized " + isInitialized + ", gameId:" + gameId);
        }

        /// <summary>
        /// Any placement id counts as ready once initialised; Unity Ads answers per placement, once
        /// its content has loaded.
        /// </summary>
        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("Advertisement stand-in: show " + (placementId ?? "(default)") + " => " + result + " next frame");
            Later(() =>
            {
                if (showOptions != null && showOptions.resultCallback != null)
                    showOptions.resultCallback(result);
            });
        }

        // The result is reported from a hidden behaviour's Update on a later frame, as a real ad would.
        // A runner destroyed by an engine reset takes its unreported results with it.
        static void Later(Action a)
        {
            if (_runner == null)
            {
                _pending.Clear();
                var go = new GameObject("UnityAdsStandIn");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<AdRunner>();
            }
            _pending.Add(new Pending { frame = Time.frameCount, action = a });
        }

        internal static void RunPending()
        {
            var due = _pending.FindAll(p => p.frame < Time.frameCount);
            _pending.RemoveAll(p => p.frame < Time.frameCount);
            foreach (var p in due)
                p.action();
        }

        struct Pending { public int frame; public Action action; }

        public static partial class Banner
        {
            public static string ShownPlacement { get; private set; }
            public static BannerPosition Position { get; private set; }

            public static void Show(string placementId)
            {
                ShownPlacement = placementId ?? "banner";
                Debug.Log("Advertisement stand-in: banner " + ShownPlacement + " shown");
            }

            /// <summary>
            /// The destroy flag is ignored; in Unity Ads true also destroys the banner.
            /// </summary>
            public static void Hide(bool destroy = false)
            {
                ShownPlacement = null;
            }

            public static void SetPosition(BannerPosition position)
            {
                Position = position;
            }
        }
    }

    public partial class AdRunner : MonoBehaviour
    {
        void Update()
        {
            Advertisement.RunPending();
        }
    }
}
