/*
 * Each physics step, the rewarded-ad button is enabled only when a video can be watched and the
 * network is reachable, and its animator runs only while it is enabled.
 */
using JalsaZo.Ads.xAds;
using UnityEngine;

public class AppodealButton : xAdsButton
{
    void FixedUpdate()
    {
        myButton.interactable = RewardedVideoStatus.CanWatch
                                && Application.internetReachability != NetworkReachability.NotReachable;
        if (myAnimator)
            myAnimator.enabled = myButton.interactable;
    }

}
