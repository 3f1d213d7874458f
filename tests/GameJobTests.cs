/*
 * Plays the stadium game through its scene, host loop and taps, and checks its rules end to end.
 * Each test calls Start, then sets GameInfo fields or taps named objects, steps simulated time,
 * and reads back either component fields or substrings of Program.State text. Restart quits so the
 * game saves, runs an optional action on the saved files or prefs, and starts again; several tests
 * use this to check what a restore brings back. Ads, network reachability and the clock are
 * switched through the host and the test setup so that each gated path can be reached.
 */
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using GameAnalyticsSDK;
using JalsaZo.Numbers;
using SimpleUtils;
using UnityEngine;
using Waypoints;
using Xunit;

public class GameJobTests : GameTest
{
    [Fact]
    public void NewGameStartsAtLevelOneWithOneFanAndTheTutorial()
    {
        Start();

        string state = Program.State();
        // Upgrade buttons appear in the state text as 'Name: LVL.n $cost', and these checks match
        // substrings of that text.
        Assert.Contains("stadium 0 | money $0 | level 1 ", state);
        Assert.Contains("PriceButton: LVL.1 $3", state);
        Assert.Contains("SpeedButton: LVL.1 $2", state);
        Assert.Contains("AthleteButton: LVL.1 $2", state);
        Assert.Contains("FansButton: LVL.1 $3", state);
        Assert.Contains("fans 1", state);
        // On a new game the single fan and the progress bar both carry isFirst 2, and three
        // objects tagged Help are present.
        Assert.Equal(2, All<Fan>().Single().isFirst);
        Assert.Equal(2, Game.ProgressBar.isFirst);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Help").Length);
    }

    [Fact]
    public void AthletesSpawnUpToTheirLevelAndEachFinishPays()
    {
        Start();
        // Raising the athlete level spawns athletes up to that count, and later the count must
        // stay at three rather than keep growing.
        Game.location[0].AthleteLevel = 3;

        Assert.True(StepUntil(() => All<Sportman>().Length == 3, 10));
        long before = Game.Money;
        MoneyAnimation[] earlier = All<MoneyAnimation>();
        // Only popups created after this point count, so a '+$5' left from an earlier finish is
        // not taken for a new one.
        Assert.True(StepUntil(() => All<MoneyAnimation>().Except(earlier).Any(m => m.MoneyLabel.text == "+$5"), 30));
        // The check uses >= because other earnings can arrive during the same steps.
        Assert.True(Game.Money >= before + Game.AthleteMoneyGrowth);
        Step(20);
        Assert.Equal(3, All<Sportman>().Length);
    }

    [Fact]
    public void RunnerChangesLaneAtABusyPoint()
    {
        Start();
        WaypointFollower runner = null;
        Assert.True(StepUntil(() => (runner = All<WaypointFollower>().FirstOrDefault()) != null, 5));
        // The first runner starts on lane chunk 1.
        Assert.Equal(1, runner.CurrentWaypointChunkIndex);

        // The point after the one it runs to is taken: it moves out to the next lane.
        GameObject.Find("Lane1").GetComponent<WaypointChunk>().GetWaypoint(2).isBusy = true;
        // Waypoint 2 of Lane1 is marked busy before the runner reaches index 2, so it must have
        // moved to chunk 2 by then.
        Assert.True(StepUntil(() => runner.CurrentFollowIndex >= 2, 5));

        Assert.Equal(2, runner.CurrentWaypointChunkIndex);
    }

    [Fact]
    public void RunnerReachingAnotherFromBehindPassesItsBoostOn()
    {
        Start();
        Game.location[0].AthleteLevel = 2;
        Assert.True(StepUntil(() => All<WaypointFollower>().Length == 2, 10));
        WaypointFollower behind = All<WaypointFollower>()[0], ahead = All<WaypointFollower>()[1];

        // The second runner is placed 0.3 units from the first on y, so contact is found in a
        // single frame.
        ahead.transform.position = behind.transform.position + new Vector3(0, 0.3f, 0);
        behind.SpeedForce = 2;
        ahead.SpeedForce = 0;
        EngineHost.Frame();

        // The rear runner hands all its speed force to the one ahead, which ends up close to 2
        // after that frame.
        Assert.Equal(0, behind.SpeedForce);
        Assert.True(ahead.SpeedForce > 1.9f);
    }

    [Fact]
    public void FansCheerEveryFiveSecondsAndFasterUnderTheSpeedBooster()
    {
        Start();
        // With no athletes, only the starting fan earns: in 20 seconds it pays exactly three times
        // FanaticMoneyGrowth.
        Game.location[0].AthleteLevel = 0;

        Step(20);
        Assert.Equal(3 * Game.FanaticMoneyGrowth, Game.Money);

        // A BonusSpeedFactor of 3 speeds up the cheering, so the same 20 seconds must pay more
        // than 10.
        Game.BonusSpeedFactor = 3;
        long before = Game.Money;
        Step(20);
        Assert.True(Game.Money - before > 10);
    }

    [Fact]
    public void NearbyCheeringFansShareOnePopup()
    {
        Start();
        Game.location[0].AthleteLevel = 0;
        // The starting fan is destroyed and a frame passes, so only the two fans spawned in
        // adjacent cells 0 and 1 remain.
        UnityEngine.Object.Destroy(All<Fan>().Single().gameObject);
        EngineHost.Frame();
        Game.location[0].FansLevel = 2;
        Game.SpawnFanzone.CurrentFans = 0;
        Game.SpawnFanzone.Spawn(new FanData { Cell = 0, Skin = 3 });
        Game.SpawnFanzone.Spawn(new FanData { Cell = 1, Skin = 4 });

        // In 6.5 seconds each fan cheers once; both payouts share one popup that reads 'x 2' and
        // '+$1'.
        Step(6.5f);

        Assert.Equal(2 * Game.FanaticMoneyGrowth, Game.Money);
        MoneyAnimation popup = Assert.Single(All<MoneyAnimation>());
        Assert.Equal("x 2", popup.CountLabel.text);
        Assert.Equal("+$1", popup.MoneyLabel.text);
    }

    [Fact]
    public void UpgradeButtonsBuyWhenAffordableAndStopAtMax()
    {
        Start();
        Game.Money = 100;

        // Each tuple holds the button name, its cost at level 1 and the price it shows at level 2.
        foreach (var (name, cost, next) in new[] { ("PriceButton", 3, "$10"), ("SpeedButton", 2, "$6"), ("AthleteButton", 2, "$6"), ("FansButton", 3, "$10") })
        {
            long before = Game.Money;
            Program.Tap(name);
            Assert.Equal(before - cost, Game.Money);
            Assert.Contains(name + ": LVL.2 " + next, Program.State());
        }

        // With only 5 left, the $10 upgrades are refused and neither the money nor the levels
        // change.
        Game.Money = 5;
        Program.Tap("PriceButton");
        Program.Tap("FansButton");
        Assert.Equal(5, Game.Money);
        Assert.Contains("PriceButton: LVL.2 $10", Program.State());
        Assert.Contains("FansButton: LVL.2 $10", Program.State());

        // At level 99 one more tap buys level 100; a further tap takes no money and the label
        // reads MAX.
        Game.location[0].SpeedLevel = 99;
        Game.Money = 1_000_000;
        Program.Tap("SpeedButton");
        long atMax = Game.Money;
        Program.Tap("SpeedButton");
        Assert.Equal(atMax, Game.Money);
        Assert.Contains("SpeedButton: LVL.100 MAX", Program.State());
    }

    [Fact]
    public void OneTapBuysOnceAfterARestoredSaveWithMoney()
    {
        Start();
        Game.Money = 100;
        Restart();

        // After a restore with $100, one tap must buy exactly one level: level 2 and $98, at a
        // cost of $2.
        Program.Tap("AthleteButton");

        Assert.Equal(2, Game.location[0].AthleteLevel);
        Assert.Equal(98, Game.Money);
    }

    [Fact]
    public void LevelUpPopupPaysAndLevelsOpenStadiumsAndTheRatePrompt()
    {
        Start();
        Game.location[0].AthleteLevel = 0;
        // Athletes are set to 0 so no other income changes the amounts; MoneyUp by the level cost
        // makes the level-up button appear.
        Game.MoneyUp(Game.CostLevel);
        Assert.Contains("| LevelUpButton", Program.State());

        Program.Tap("LevelUpButton");
        // The popup shows the reward of 35 together with its doubled value of 70.
        Assert.Matches("LevelUpPopup .*: 35 \\(x2 70\\)", Program.State());
        long before = Game.Money;
        Program.Tap("LevelUpCollect");
        Assert.Equal(2, Game.Level);
        Assert.Equal(before + 35, Game.Money);
        Assert.False(Game.LevelUpPopup.IsOpen);
        Assert.False(Game.ProgressBar.IsLevelUp);

        Game.MoneyUp(Game.CostLevel);
        Program.Tap("LevelUpButton");
        before = Game.Money;
        long shown = Game.LevelUpPopup.Amount;
        // The doubled collect goes through the ad, so time is stepped before the level and money
        // are read.
        Program.Tap("LevelUpCollectX2");
        Step(0.6f);
        Assert.Equal(3, Game.Level);
        Assert.Equal(before + 2 * shown, Game.Money);

        int prompts = JalsaZo.RateUs.RateUs.Shown;
        // Reaching level 5 shows the rate prompt once; level 10 opens stadium 1 but not stadium 2
        // and flags a new location on the stadium button.
        Game.Level = 5;
        Assert.Equal(prompts + 1, JalsaZo.RateUs.RateUs.Shown);
        Game.Level = 10;
        Assert.True(Game.location[1].isOpen);
        Assert.False(Game.location[2].isOpen);
        Assert.True(Game.StadiumButtom.NewLocation);
    }

    [Fact]
    public void StadiumListLoadsOnlyOpenStadiumsAndOthersEarnOffScreen()
    {
        Start();
        Program.Tap("StadiumButton");
        // At the start only stadium 0 is open, so tapping Stadium1 leaves the current location at
        // 0.
        Assert.Contains("StadiumList: 0 open 1 closed", Program.State());
        Program.Tap("Stadium1");
        EngineHost.Frame();
        Assert.Equal(0, Game.CurrentLocation);

        Game.location[0].FansLevel = 4;
        Step(0.1f);
        Game.Level = 10;
        // At level 10 stadium 1 is open; the switch takes two frames and leaves the level
        // unchanged.
        Program.Tap("Stadium1");
        EngineHost.Frame();
        EngineHost.Frame();
        Assert.Equal(1, Game.CurrentLocation);
        Assert.Equal(10, Game.Level);
        // A first visit fills the stadium by its own levels.
        Step(2);
        Assert.Single(All<Fan>());
        Assert.Single(All<Sportman>());

        // With stadium 1 on screen, stadium 0's earnings are written to the console, and the
        // captured text must contain 'money: 18'.
        Game.location[0].PriceLevel = 10;
        Game.location[0].AthleteLevel = 10;
        Assert.Contains("money: 18", Capture(() => Step(2.1f)));
    }

    [Fact]
    public void BonusTicketsGiveBoostersAfterTheAdAndExpireUntapped()
    {
        Start();
        Game.Level = 3;
        // From level 3 a ticket appears within 21 seconds, and its State decides which booster it
        // grants.
        Assert.True(StepUntil(() => All<BonusTicket>().Length == 1, 21));
        EngineHost.Frame();
        BonusTicket.States state = All<BonusTicket>()[0].State;
        // For the third kind of booster, the check is that waypoint 7 of Lane0 has become a
        // finish.
        Waypoint doubleFinish = GameObject.Find("Lane0").GetComponent<WaypointChunk>().GetWaypoint(7);
        Func<bool> boosted = () => state == BonusTicket.States.Money ? Game.BonusMoneyFactor == 3
            : state == BonusTicket.States.Speed ? Game.BonusSpeedFactor == 3 : doubleFinish.isFinish;

        Program.Tap("HitArea");
        // The tap goes through an ad, so 0.6 seconds pass before the ticket is gone and the
        // booster is active; 60 seconds later the booster has worn off.
        Step(0.6f);
        Assert.Empty(All<BonusTicket>());
        Assert.True(boosted());
        Assert.Contains("booster " + state + " 0", Program.State());
        Assert.Contains("Booster " + state + " taked", GameAnalytics.Events);
        Step(60);
        Assert.False(boosted());

        Assert.True(StepUntil(() => All<BonusTicket>().Length == 1, 21));
        // A ticket that is not tapped disappears after 10 seconds.
        Step(10.1f);
        Assert.Empty(All<BonusTicket>());

        // With no ad loaded, no ticket appears at all.
        Appodeal.Loaded = false;
        Step(21);
        Assert.Empty(All<BonusTicket>());
    }

    [Fact]
    public void DailyBonusShowsOnANewDayPaysAndMovesOn()
    {
        // Gives a day from 1 to 28 that is never today's day: today 5 gives 6, today 28 gives 1,
        // and today 31 gives 4.
        int otherDay = DateTimeOffset.Now.Day % 28 + 1;
        Start();
        Restart(() => PlayerPrefs.SetInt("LastDailyBonusDay", otherDay));
        Assert.Contains("DailyBonusPopup: Day 1 35", Program.State());

        long before = Game.Money;
        Program.Tap("DailyBonusCollect");
        // Collecting pays LevelUpMoney and advances the saved day to 2.
        Assert.Equal(before + Game.LevelUpMoney, Game.Money);
        Assert.Equal(2, DailyBonusSaver.GetDay());
        Assert.DoesNotContain("DailyBonusPopup", Program.State());

        Restart(() =>
        {
            PlayerPrefs.SetInt("LastDailyBonusDay", otherDay);
            // With the saved day set to 16, no popup appears even on a new day.
            DailyBonusSaver.SetDay(16);
        });
        Assert.DoesNotContain("DailyBonusPopup", Program.State());
    }

    /// <summary>
    /// Rewrites the saved LastTime as if the game had closed the given span ago; it is called
    /// inside Restart, after the quit has saved and before the next start.
    /// </summary>
    static void SaveAwayFor(TimeSpan away)
    {
        var files = new FileSystem();
        GameData data = files.Load();
        data.LastTime = DateTime.Now.Subtract(away).ToFileTimeUtc();
        files.Save(data);
    }

    // Locked stadiums earn nothing.
    static long EarnPerSecond => Enumerable.Range(0, Scene.Count).Where(i => Game.location[i].AvailableLevel <= Game.Level).Sum(i => Game.EarnPerSeconds(i));

    [Fact]
    public void OfflineRewardIsATenthOfTheEarningsCappedAtTheLevelCost()
    {
        Start();
        // At level 50, a 10-minute absence pays a tenth of 600 seconds' earnings, and up to one
        // extra second is allowed for time passing during the restart.
        Game.Level = 50;
        Restart(() => SaveAwayFor(TimeSpan.FromMinutes(10)));
        Assert.True(Game.BackRewardPopup.IsOpen);
        Assert.InRange(Game.BackRewardPopup.Amount, 600 * EarnPerSecond / 10, 601 * EarnPerSecond / 10);
        long before = Game.Money, reward = Game.BackRewardPopup.Amount;
        Program.Tap("BackRewardCollect");
        Assert.Equal(before + reward, Game.Money);

        // After 100 days away the reward is capped at CostLevel, and the doubled collect pays
        // twice that once the ad has run.
        Restart(() => SaveAwayFor(TimeSpan.FromDays(100)));
        Assert.Equal(Game.CostLevel, Game.BackRewardPopup.Amount);
        before = Game.Money;
        Program.Tap("BackRewardCollectX2");
        Step(0.6f);
        Assert.Equal(before + 2 * Game.CostLevel, Game.Money);

        // Fifty seconds away is too short to offer any reward.
        Restart(() => SaveAwayFor(TimeSpan.FromSeconds(50)));
        Assert.False(Game.BackRewardPopup.IsOpen);
    }

    [Fact]
    public void ReturningToFocusAfterMoreThanAMinuteOffersTheReward()
    {
        Start();
        Game.Level = 50;

        // Losing focus and regaining it 120 simulated seconds later offers a tenth of 120 seconds'
        // earnings.
        EngineHost.SendToAll("OnApplicationFocus", false);
        EngineHost.AdvanceClock(120);
        EngineHost.SendToAll("OnApplicationFocus", true);
        Step(0.6f);

        Assert.True(Game.BackRewardPopup.IsOpen);
        Assert.Equal(120 * EarnPerSecond / 10, Game.BackRewardPopup.Amount);
    }

    [Fact]
    public void PauseSavesAndTheNextStartRestoresTheGame()
    {
        Start();
        Game.location[0].AthleteLevel = 2;
        Game.location[0].FansLevel = 3;
        Game.Level = 4;
        Game.Money = 1234;
        // DailyBonus(6) leaves BonusMoneyFactor at 3, and this must survive the save.
        Game.DailyBonus(6);
        Assert.True(StepUntil(() => All<Sportman>().Length == 2 && All<Fan>().Length == 3, 10));
        long money = Game.Money;

        // The host is reset without a quit, so the pause alone must have saved.
        EngineHost.SendToAll("OnApplicationPause", true);
        EngineHost.Reset();
        Scene.Start();

        Assert.Equal(money, Game.Money);
        Assert.Equal(4, Game.Level);
        Assert.Equal(2, Game.location[0].AthleteLevel);
        Assert.Equal(3, Game.location[0].FansLevel);
        Assert.Equal(2, All<Sportman>().Length);
        Assert.Equal(3, All<Fan>().Length);
        Assert.Equal(3, Game.BonusMoneyFactor);

        // A save whose money overflowed below zero comes back with the level-up money.
        EngineHost.Reset();
        // A negative money value written into the save must be replaced by LevelUpMoney on the
        // next start.
        var files = new FileSystem();
        GameData data = files.Load();
        data.Money = -5;
        files.Save(data);
        Scene.Start();
        Assert.Equal(Game.LevelUpMoney, Game.Money);
    }

    [Fact]
    public void QuitSchedulesRemindersAndTheNextStartCancelsThem()
    {
        Start();
        Game.Level = 50;

        Restart(() =>
        {
            // These checks run inside Restart: after the quit has scheduled the reminders and
            // before the start cancels them.
            var reminders = JalsaZo.Device.xNotifications.Pending;
            Assert.Equal(6, reminders.Count);
            Assert.Equal(2, reminders.Count(r => r.Text.Contains("daily gift")));
            // The offline-bonus reminders promise what the offline reward would pay after their delay.
            Assert.All(reminders.Where(r => r.Text.Contains("$")), r =>
            {
                long seconds = (long)(r.Due - DateTimeOffset.Now).TotalSeconds;
                // The due time is measured some time after scheduling, so offsets of -1 to 60
                // seconds are tried; each candidate is a tenth of that many seconds' earnings, in
                // the game's shortened money form.
                Assert.Contains(Enumerable.Range(-1, 62).Select(d => "$" + ((seconds + d) * EarnPerSecond / 10).Shrink()), r.Text.Contains);
            });
        });

        Assert.Empty(JalsaZo.Device.xNotifications.Pending);
    }

    [Fact]
    public void AdButtonsNeedAnAdAndTheNetworkAndAdsAreReported()
    {
        Start();
        Game.MoneyUp(Game.CostLevel);
        Program.Tap("LevelUpButton");
        EngineHost.Frame();
        var x2 = GameObject.Find("LevelUpCollectX2").GetComponent<UnityEngine.UI.Button>();
        // The doubled-reward button is clickable only while an ad is loaded and the network is
        // reachable, and a tap on it while disabled leaves the level at 1.
        Assert.True(x2.interactable);

        Appodeal.Loaded = false;
        EngineHost.Frame();
        Assert.False(x2.interactable);
        Program.Tap("LevelUpCollectX2");
        Step(0.6f);
        Assert.Equal(1, Game.Level);

        Appodeal.Loaded = true;
        Application.internetReachability = NetworkReachability.NotReachable;
        EngineHost.Frame();
        Assert.False(x2.interactable);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        EngineHost.Frame();
        Program.Tap("LevelUpCollectX2");
        Step(0.6f);
        Assert.Equal(2, Game.Level);
        Assert.Contains("Rewarded ad successfully", GameAnalytics.Events);
        Assert.Contains("LEVEL UP 2", Facebook.Unity.FB.Events);

        // With the no-ads purchase a ticket takes an interstitial instead.
        AdsController.Instance.NoAds.Value = true;
        // Level 3 lets a ticket spawn; with NoAds set, tapping it records an interstitial.
        Game.Level = 3;
        Assert.True(StepUntil(() => All<BonusTicket>().Length == 1, 21));
        EngineHost.Frame();
        Program.Tap("HitArea");
        Step(0.6f);
        Assert.Equal("interstitial", AdsController.Instance.Shown.Last());
        Assert.Contains("Interstitial ad successfully", GameAnalytics.Events);
    }

    [Fact]
    public void LabelsShowTheCurrentLanguageAndTheKeyWhereTheTableLacksIt()
    {
        Start();
        Game.MoneyUp(Game.CostLevel);
        Program.Tap("LevelUpButton");
        DailyBonusPopup.current.Show();
        EngineHost.Frame();

        // The level-up labels come from the current language's table, while DailyBonusTitle shows
        // the plain text 'Daily bonus'.
        Assert.Equal("升级", Text("LevelUpTitle"));
        Assert.Equal("领取", Text("LevelUpCollectLabel"));
        Assert.Equal("Daily bonus", Text("DailyBonusTitle"));
    }
}
