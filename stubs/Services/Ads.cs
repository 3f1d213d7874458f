// Stand-ins for the ad SDK (Appodeal), the game's ad and purchase controller (AdsController) and the
// maker's ad helpers (JalsaZo.Ads.xAds). No ad network is reached: an ad counts as loaded until a
// test unloads it, and the no-ads purchase stays unpaid unless a test's own call sets it.
using System;
using System.Collections.Generic;
using JalsaZo.Saves.Variables;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        public static bool Loaded = true;

        public static bool canShow(int adTypes) => Loaded;
    }
}

public class AdsController : MonoBehaviour
{
    public static AdsController Instance;

    public sbool NoAds;

    public readonly List<string> Shown = new List<string>();

    void Awake()
    {
        Instance = this;
        NoAds = new sbool("NoAds", false);
    }

    public void ShowRewardedVideo(Action callback) => Show("rewarded video", AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, callback);

    public void ShowInterstitial(Action callback) => Show("interstitial", AppodealAds.Unity.Api.Appodeal.INTERSTITIAL, callback);

    void Show(string kind, int type, Action callback)
    {
        if (!AppodealAds.Unity.Api.Appodeal.canShow(type)) return;
        Shown.Add(kind);
        Debug.Log("Ads: " + kind + " shown");
        callback?.Invoke();
    }
}

namespace JalsaZo.Ads.xAds
{
    public static class RewardedVideoStatus
    {
        public static bool CanWatch => AppodealAds.Unity.Api.Appodeal.canShow(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
    }

    public class xAdsButton : MonoBehaviour
    {
        protected UnityEngine.UI.Button myButton;
        protected Animator myAnimator;

        void Awake()
        {
            myButton = GetComponent<UnityEngine.UI.Button>();
            myAnimator = GetComponent<Animator>();
        }
    }
}
