/*
 * Keeps one persistent ad entry point: the first instance survives scene loads, starts AppsFlyer
 * and becomes current. Rewarded and Interstitial save the game, store the caller's callback and
 * then ask AdsController to show the ad. The completion handler starts a coroutine that waits half
 * a second before running the stored callback, and the rewarded path logs its analytics event just
 * before that callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JalsaZo.Ads.xAds;
using UnityEngine;

public class AppodealGameAd : MonoBehaviour
{
    public static AppodealGameAd current;

    private System.Action CallbackRewarded;

    private System.Action CallbackInterstitial;

    private void Awake()
    {
        // Any later instance returns without becoming current or surviving scene loads, so only
        // the first one owns the ad callbacks; later instances are not destroyed here.
        if (current != null)
            return;
        DontDestroyOnLoad(gameObject);
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        current = this;
    }
    
    public void Rewarded(Action action = null)
    {
        GameInfo.current.Save();
        CallbackRewarded = action;
        AdsController.Instance.ShowRewardedVideo(RewardedHandler);
    }

    public void Interstitial(Action action = null)
    {
        GameInfo.current.Save();
        GACustom.current.InterstitialAd();
        CallbackInterstitial = action;
        AdsController.Instance.ShowInterstitial(InterstitialHandler);
    }


    private void RewardedHandler()
    {
        StartCoroutine(Coroutine_RewardedHandler());
    }

    private void InterstitialHandler()
    {
        StartCoroutine(Coroutine_InterstitialHandler());
    }

    IEnumerator Coroutine_InterstitialHandler()
    {
        yield return new WaitForSeconds(0.5f);
        CallbackInterstitial?.Invoke();
    }

    IEnumerator Coroutine_RewardedHandler()
    {
        yield return new WaitForSeconds(0.5f);
        GACustom.current.RewardedAd();
        CallbackRewarded?.Invoke();
    }
}
