/*
 * Drives the cross-promo banner against a local promo server that the game reaches through the
 * default HTTP proxy. With the server up, the ad's video is downloaded and one impression is
 * counted, and the banner shows the ad's title. A tap then counts a click and opens the store
 * address taken from the click URL. With the server down, the status turns offline and no current
 * ad is held.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using TalleRo.CrossPromo;
using TalleRo.CrossPromo.Core;
using UnityEngine;
using Xunit;

public class CrossPromoTests : GameTest
{
    [Fact]
    public void BannerPlaysTheAdThenCountsTheImpressionAndTheClick()
    {
        using var server = new PromoServer(0);
        // Port 0 lets the server pick a free port, and the proxy sends the game's requests there
        // instead of to the closed port set by GameTest.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        Start();

        Assert.True(StepUntil(() => LittleBitMore.CrossPromoStatus == CrossPromoEnums.CrossPromoStatus.Playing, 1));
        string campaign = LittleBitMore.CurrentAd.CampaignID;
        // The video is saved in the persistent data folder at its full length of 1024 bytes.
        Assert.Equal(1024, new FileInfo(Path.Combine(Application.persistentDataPath, "crosspromo.mp4")).Length);
        Assert.Equal(1, server.Impressions[campaign]);
        Assert.Equal(LittleBitMore.CurrentAd.Content.GameTitle, Text("CrossPromoTitle"));
        // The target store address must point to another app, not this one.
        Assert.DoesNotContain(Application.identifier, LittleBitMore.CurrentAd.TargetAppURL);

        Program.Tap("CrossPromoButton");

        Assert.Equal(1, server.Clicks[campaign]);
        Assert.StartsWith("market://details?id=", Application.LastOpenedURL);
        Assert.Equal(LittleBitMore.CurrentAd.TargetAppURL, Application.LastOpenedURL);

        // The campaign and the store address are read wherever they stand in the query.
        var ad = new CrossPromoClasses.AdPreset
        {
            ImpressionURL = "http://promo-server.example:5000/cpm/?campaignId=7&app=a",
            ClickURL = "http://promo-server.example:5000/cpc/?to=market%3A%2F%2Fdetails%3Fid%3Db&campaignId=7"
        };
        Assert.Equal("7", ad.CampaignID);
        Assert.Equal("market://details?id=b", ad.TargetAppURL);
    }

    [Fact]
    public void BannerGoesOfflineWithTheServerDown()
    {
        Start();

        // No server is started, so requests go to GameTest's closed loopback port and the status
        // must turn Offline within one simulated second.
        Assert.True(StepUntil(() => LittleBitMore.CrossPromoStatus == CrossPromoEnums.CrossPromoStatus.Offline, 1));
        Assert.Null(LittleBitMore.CurrentAd);
    }
}
