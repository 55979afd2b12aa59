/*
 * Lazily created singleton that wraps Unity Ads: initialisation, readiness checks, showing an ad
 * with result callbacks, and a banner that is polled until ready. Show stores the caller's
 * callbacks on the shared instance, and HandleShowResult calls the one that matches the result,
 * then Clean clears success and failure. The banner coroutine and HideBanner share one stop flag.
 */
using System;
using System.Collections;
using SLua;
using Spark;
using UnityEngine;
using UnityEngine.Advertisements;

[CustomLuaClass]
public class UnityAdManager
{
    private bool stopCheckBanner;
    private static UnityAdManager instance;

    public static UnityAdManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UnityAdManager();
            }
            return instance;
        }
    }

    private UnityAdManager()
    {
        
    }

    public void InitAd(string gameId)  
    {
        // Initialisation happens only on supported platforms and only once, and test mode is
        // always off.
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            bool testMode = false;
            Advertisement.Initialize(gameId, testMode);
        }
    }

    public bool IsReady(string placement)
    {
        // Check if UnityAds ready before calling Show method:
        return Advertisement.IsReady(placement);
    }

    public Action onFail;
    public Action onSuc;
    public Action onSkiped;
    /// <summary>
    /// The callbacks live on the single shared instance, so a second Show before the first result
    /// arrives replaces the first caller's callbacks.
    /// </summary>
    public void Show(string placement, Action finished, Action failed, Action skiped)
    {
        if (IsReady(placement))
        {
            onSuc = finished;
            onFail = failed;
            onSkiped = skiped;
            ShowOptions options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };
            // An empty placement string is passed to the SDK as null.
            if(string.IsNullOrEmpty(placement))
                placement = null;
            
            Advertisement.Show(placement, options);
        }
        else
        {
            // When the ad is not ready, failed is called at once; Clean runs only if a failure
            // callback was given.
            if (failed != null)
            {
                failed();
                Clean();
            }
        }
    }

    public void ShowBannerWhenReady(string banner, int bannerPosition)
    {
        SparkHelper.StartCoroutine(CheckBanner(banner, bannerPosition));
    }

    /// <summary>
    /// Readiness is polled every 0.2 seconds until the banner is ready or HideBanner sets the stop
    /// flag. A stop that arrives while waiting means the banner is never shown.
    /// </summary>
    IEnumerator CheckBanner(string banner, int bannerPosition)
    {
        stopCheckBanner = false;
        while (!IsReady(banner))
        {
            if (stopCheckBanner)
            {
                break;
            }
            yield return new WaitForSeconds(0.2f);
        }

        if (!stopCheckBanner)
        {
            Advertisement.Banner.Show(banner);
            // The int is cast straight to the BannerPosition enum, so callers must pass one of its
            // underlying values.
            Advertisement.Banner.SetPosition((BannerPosition)bannerPosition);
        }
    }

    public void HideBanner()
    {
        stopCheckBanner = true;
        Advertisement.Banner.Hide(false);
    }

    /// <summary>
    /// The matching callback runs before the log line and before Clean, so a callback that calls
    /// Show again has its new success and failure callbacks cleared by the Clean that follows.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (onSuc != null)
                {
                    onSuc();
                }
                Debug.Log("Video completed. User rewarded ");
                break;
            case ShowResult.Skipped:
                if (onSkiped != null)
                {
                    onSkiped();
                }
                Debug.LogWarning("Video was skipped.");
                break;
            case ShowResult.Failed:
                if (onFail != null)
                {
                    onFail();
                }
                Debug.LogError("Video failed to show.");
                break;
        }

        Clean();
    }

    void Clean()
    {
        onFail = null;
        onSuc = null;
    }
}
