/*
 * Sends GameAnalytics and Facebook app events. The first instance to wake initialises
 * GameAnalytics and activates the Facebook SDK, initialising it first if needed, and then becomes
 * current. Resuming from pause activates the app again, and each event method builds its event
 * name by joining a type with a value.
 */
using UnityEngine;
using GameAnalyticsSDK;
using Facebook.Unity;

public class GACustom : MonoBehaviour
{
    public bool IsFirstStart = true;
    /// <summary>
    /// This instance is created with new rather than by Unity, so it tests false as a Unity object,
    /// which lets Awake in the first scene instance run setup and replace it.
    /// </summary>
    public      static GACustom current = new GACustom();

    private void Awake()
    {
        if (current)
            return;
        GameAnalytics.Initialize();
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(delegate()
            {
                FB.ActivateApp();
            });
        }
        current = this;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(delegate()
                {
                    FB.ActivateApp();
                });
            }
        }
    }

    public void PressButton(string name, long level, int location)
    {
    }

    public void LevelUp(long level, int location)
    {
        GameAnalytics.NewDesignEvent("LEVEL UP " + level);

        // LevelUp logs to Facebook only after initialisation, while Booster and the ad events log
        // without that check.
        if (FB.IsInitialized)
        {
            FB.LogAppEvent("LEVEL UP " + level);
        }
    }

    public void Money(decimal money, int location)
    {
    }

    public void Booster(string type)
    {
        GameAnalytics.NewDesignEvent("Booster " + type + " taked");
        FB.LogAppEvent("Booster " + type + " taked");
    }

    public void RewardedAd()
    {
        GameAnalytics.NewDesignEvent("Rewarded ad successfully");
        FB.LogAppEvent("Rewarded ad successfully");
    }
    
    public void InterstitialAd()
    {
        GameAnalytics.NewDesignEvent("Interstitial ad successfully");
        FB.LogAppEvent("Interstitial ad successfully");
    }

    void Update()
    {
    }
}
