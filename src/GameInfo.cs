/*
 * Runs a stadium idle game from one scene object, holding money, experience, level, per-stadium
 * upgrade levels and timed boosters, and publishing itself through the static current. Awake loads
 * the saved GameData or seeds a new game, and Start pays an offline reward for the time since the
 * last save. While playing, FixedUpdate pays passive income from other unlocked stadiums and
 * offers booster tickets; each offer is gated on an ad being available, and a reward handler then
 * starts a BonusTimer. The Money and CurrentExp setters refresh the upgrade buttons and progress
 * bar, so they must not run before the location array exists. Losing focus, pausing or quitting
 * saves the game and schedules reminder notifications whose amounts reuse the offline reward
 * formula.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using JalsaZo.Saves.Variables;
using Waypoints;
using UI;
using Spawns;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using SimpleUtils;

public class GameInfo : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; FixedUpdate does nothing until it is assigned.
    /// </summary>
    public static GameInfo current;
    
    [Header("Buttons")]
    public LocalLevelUpButton PriceButton;
    public LocalLevelUpButton SpeedButton;
    public LocalLevelUpButton AthleteButton;
    public Button FansButton;
    
    [Header("Components")]
    public ProgressBar ProgressBar;
    public MoneyHolder MoneyHolder;
    public SpawnPoint SpawnPoint;
    public SpawnFanzone SpawnFanzone;
    public StadiumButton StadiumButtom;
    public LevelUpPopup BackRewardPopup;

    public LevelUpPopup LevelUpPopup;

    /// <summary>
    /// Backing field for Level; it is written only through the setter, so stadium unlocks and the
    /// unlock effect stay in step.
    /// </summary>
    private long level;

    public long Level
    {
        get { return level; }
        // Location 0 is skipped because it is never locked. A stadium opens once the level reaches
        // its AvailableLevel, which is 10 times its index unless save data replaced it, so
        // location 1 opens at level 10 and location 2 at level 20.
        set
        {
            level = value;
            if (level == 5)
            {
                JalsaZo.RateUs.RateUs.Show();
            }
            GACustom.current.LevelUp(level, CurrentLocation + 1);

            bool OpenNewLocation = false;
            for (int i = 1; i < location.Length; i++)
            {
                if (location[i].AvailableLevel <= value && location[i].isOpen == false)
                {
                    location[i].isOpen = OpenNewLocation = true;
                }
            }
            if (OpenNewLocation)
            {
                ParticleSystem effect = Instantiate(Resources.Load<ParticleSystem>("UI/StarBurst2D"));
                effect.transform.localScale = new Vector3(3f, 3f, 1f);
                Destroy(effect.gameObject, effect.main.duration);
            }
            // This flag is written on every level change, so it is cleared again when a level
            // opens nothing new.
            StadiumButtom.NewLocation = OpenNewLocation;
        }
    }

    /// <summary>
    /// Local time, used for the saved file-time stamp and the offline-gap calculation.
    /// </summary>
    public DateTime CurrentTime { get { return DateTime.Now; } }

    public LocationInfo[] location;

    /// <summary>
    /// Index into location for the stadium being played; index 10 is handled as the bonus stadium.
    /// </summary>
    public int CurrentLocation = 0;

    private GameData GameData;
    /// <summary>
    /// Unix seconds of the last focus loss, pause or quit, read by LaunchNotifications.
    /// </summary>
    public slong lastExitTime;
    /// <summary>
    /// Day of the month when the last daily check ran, used to detect a new day.
    /// </summary>
    private sint lastDailyBonusDay;

    public FileSystem FileSystem;

    bool IsBonusStadium = false;

    /// <summary>
    /// One timer per value of BonusTicket.States, created in Awake and looked up by state.
    /// </summary>
    BonusTimer[] Bonuses;
    /// <summary>
    /// The ticket currently on screen, or null; only one exists at a time and BonusShowAfterAd
    /// destroys it.
    /// </summary>
    BonusTicket CurrentBonusTicket;

    /// <summary>
    /// Set to 3 while the Speed booster runs and to 1 otherwise, by StatusEffectHandler.
    /// </summary>
    public long BonusSpeedFactor = 1;
    /// <summary>
    /// Set to 3 while the Money booster runs, and applied to income and to the offline reward.
    /// </summary>
    public long BonusMoneyFactor = 1;

    Transform DoubleFinish;

    /// <summary>
    /// Last computed offline reward, paid once or twice by the BackRewardPopup callbacks.
    /// </summary>
    public long BackRewardAmount = 0;

    /// <summary>
    /// Prevents overlapping focus-check coroutines; it is cleared before starting one and set again
    /// when that coroutine finishes.
    /// </summary>
    bool canCheckAFK = true;

    public float LastMouseTime;

    private void Awake()
    {
        // Both values are persisted under the given keys; the day defaults to today, so a first
        // run is not treated as a new day.
        lastExitTime = new slong("LastExitTime", 0);
        lastDailyBonusDay = new sint("LastDailyBonusDay", DateTimeOffset.Now.Day);

        if (Bonuses == null)
        {
            // The timers are spaced 2 units apart on x and raised 0.8 on y. Each reports start and
            // end of its effect through StatusEffectHandler, and all of them start hidden.
            Bonuses = new BonusTimer[Enum.GetValues(typeof(BonusTicket.States)).Length];
            for (int i = 0; i < Bonuses.Length; i++)
            {
                Bonuses[i] = Instantiate(Resources.Load<BonusTimer>("UI/BonusTimer"));
                Bonuses[i].State = (BonusTicket.States)Enum.GetValues(typeof(BonusTicket.States)).GetValue(i);
                Vector3 pos = Bonuses[i].transform.position;
                pos.x = pos.x + 2 * i;

                pos.y = pos.y + 0.8f;

                Bonuses[i].transform.position = pos;
                Bonuses[i].CallbackStatusEffect = StatusEffectHandler;
                Bonuses[i].IsShow = false;
            }
        }

        // current is assigned before the setters below run, because they call back into this
        // object's state.
        current = this;

        FileSystem = new FileSystem();
        GameData = FileSystem.Load();

        ProgressBar.CallbackLvlUpClick = OpenLevelPopup;

        PriceButton.OnClick = SpeedButton.OnClick = AthleteButton.OnClick = FansButton.OnClick = LocationInfoLevelUpHandler;

        // There is one location slot per scene in the build. The defaults give each upgrade level
        // 1 and unlock level 10 × index, and saved locations then overwrite them slot by slot.
        location = new LocationInfo[SceneManager.sceneCountInBuildSettings];
        for (int i = 0; i < location.Length; i++)
        {
            location[i].FansLevel = location[i].PriceLevel = location[i].SpeedLevel = location[i].AthleteLevel = 1;
            location[i].AvailableLevel = 10 * i;
        }

        // Returning player: tagged help objects are removed, then money, level and experience are
        // restored and the current stadium's athletes and fans are respawned from their saved
        // records.
        if (GameData != null)
        {
            GameObject[] helps = GameObject.FindGameObjectsWithTag("Help");
            foreach (GameObject h in helps)
            {
                Destroy(h);
            }

            for (int j = 0; j < GameData.locations.Length; j++)
            {
                location[j] = GameData.locations[j];
            }

            // The crowd counters are zeroed before the saved athletes and fans are spawned back
            // in.
            SpawnFanzone.CurrentFans = 0;
            SpawnPoint.CurrentSportmans = 0;
            Money = GameData.Money;
            Level = GameData.Level;
            CurrentExp = GameData.CurrentExp;

            for (int a = 0; a < GameData.athletes[CurrentLocation].Length; a++)
            {
                SpawnPoint.Spawn(GameData.athletes[CurrentLocation][a]);
            }

            for (int f = 0; f < GameData.fans[CurrentLocation].Length; f++)
            {
                SpawnFanzone.Spawn(GameData.fans[CurrentLocation][f]);
            }

            ProgressBar.isFirst = 0;
            FansButton.isFirst = 0;

            // Saved timers marked None were inactive when saved and are skipped by
            // BonusTickerShow; the others resume with their remaining seconds.
            if (GameData.Bonuses != null)
            {
                for (int b = 0; b < GameData.Bonuses.Length; b++)
                {
                    BonusTickerShow(GameData.Bonuses[b].Bonus, GameData.Bonuses[b].Duration);
                }
            }
            
            if (GACustom.current.IsFirstStart)
            {
                GACustom.current.IsFirstStart = false;
            }

            FixBugUpdate.FixMoney((int)Level, location);
        }
        else
        {
            // New game: level 1 with no money or experience, one fan slot and a single spawned
            // fan.
            Level = 1;
            CurrentExp = 0;
            Money = 0;
            SpawnFanzone.MaxFans = 1;
            SpawnFanzone.CurrentFans = 0;
            SpawnFanzone.Spawn(null);

            if (StadiumButtom.isFirst == null)
            {
                StadiumButtom.isFirst = new sint("StadiumButton_isFirst", 1);
            }
            StadiumButtom.isFirst.Value = 1;
            FansButton.isFirst = 2;
            ProgressBar.isFirst = 2;
        }

        Debug.Log(String.Format("CurrentExp: {0} | Money: {1}", CurrentExp, Money));

        // Negative saved values are clamped to zero before the UI is refreshed.
        if (CurrentExp <= 0)
        {
            CurrentExp = 0;
        }

        if (Money <= 0)
        {
            Money = 0;
        }

        // MoneyUp(0) and the self-assignment of CurrentExp re-run the setters, so buttons and the
        // progress bar show the final restored values.
        BonusStadium();
        MoneyUp(0);
        CurrentExp = CurrentExp;
    }

    /// <summary>
    /// At location 10 this marks the bonus stadium. On the first visit it stores Level/10 with
    /// integer division, so level 37 stores 3, and K and LocationNumber then price the stadium as
    /// location 3. A stored 0 cannot be told apart from unset, so below level 10 it is rewritten on
    /// each call.
    /// </summary>
    public void BonusStadium()
    {
        IsBonusStadium = false;
        if (CurrentLocation == 10 && PlayerPrefs.GetInt("BonusStadiumFirstStart", 0) == 0)
        {
            PlayerPrefs.SetInt("BonusStadiumFirstStart", Mathf.FloorToInt(Level / 10));
            PlayerPrefs.Save();
        }

        if (CurrentLocation == 10)
        {
            IsBonusStadium = true;
        }
    }

    void Start()
    {
        // The reminders scheduled by LaunchNotifications at the last exit are cancelled once the
        // game is running again.
        JalsaZo.Device.xNotifications.Launch();
        JalsaZo.Device.xNotifications.CancelAll();
        LoadAFKReward();
    }

    /// <summary>
    /// This only runs with save data, so a fresh install gets no offline reward or daily popup.
    /// </summary>
    public void LoadAFKReward()
    {

        if (GameData == null)
        {
            return;
        }

        DateTime data = CurrentTime;

        // File time counts 100-nanosecond ticks, so dividing by 10^7 gives seconds; a 90-second
        // gap is 900,000,000 ticks, which becomes 90.
        long time = (data.ToFileTimeUtc() - GameData.LastTime) / 1000 / 1000 / 10;
        // Only the day of the month is compared, so any calendar change of that number counts as a
        // new day.
        bool isNewDay = lastDailyBonusDay.Value != DateTimeOffset.Now.Day;

        if (DailyBonusSaver.GetDay() == 0 && isNewDay)//open start bonus station
        {
            PlayerPrefs.SetInt("bonus_stadium_0", 1);
            PlayerPrefs.Save();
        }

        // The daily popup appears only for reward days 1 through 15 and at most once per new day,
        // because the day is stored below.
        if (isNewDay && (DailyBonusSaver.GetDay() > 0 && DailyBonusSaver.GetDay() < 16))
        {
            DailyBonusPopup.current.Show();
        }


        // Gaps of one minute or less give no offline reward.
        if (time > 60)
        {
            ShowStartupBonus(time);
        }
        // The day is recorded after both checks, so a second call on the same day opens nothing.
        lastDailyBonusDay.Value = DateTimeOffset.Now.Day;
    }

    /// <summary>
    /// Income is summed for every unlocked stadium, including the current one, over the absent
    /// seconds. The result is then reduced as described and capped at the cost of the current
    /// level, so at level 1 the reward never exceeds 36.
    /// </summary>
    private void ShowStartupBonus(long time = 0)
    {
        BackRewardAmount = 0;

        for (int i = 0; i < location.Length; i++)
        {
            if (location[i].AvailableLevel <= Level)
                BackRewardAmount += time * EarnPerSeconds(i);
        }

        // The offline reward is a tenth of what the unlocked stadiums would have earned at full
        // rate, scaled by the money booster. For example, 600 s at 20 per second gives 12000, then
        // 1200 with no booster.
        BackRewardAmount = BackRewardAmount * BonusMoneyFactor / 10;

        // The cap keeps one absence from paying more than a full level's experience requirement.
        BackRewardAmount = BackRewardAmount > CostLevel ? CostLevel : BackRewardAmount;

        BackRewardPopup.Amount = BackRewardAmount;
        if (BackRewardAmount > 0)
        {
            BackRewardPopup.IsOpen = true;
        }
        // The callbacks are reassigned even when the amount is zero and the popup stays closed.
        BackRewardPopup.CallbackCollect = BackRewardCollect;
        BackRewardPopup.CallbackCollectX2 = BackRewardCollectX2;
    }

    /// <summary>
    /// Reward days 1–15 map to fixed gifts: level-up money, a booster, or a new-stadium hint on day
    /// 7. Booster days create a ticket, hide it and apply it at once through BonusShowAfterAd
    /// without an ad. Any other day only plays the burst effect.
    /// </summary>
    public void DailyBonus(int day)
    {
        switch (day)
        {
            case 1:
            case 2:
            case 3:
            case 8:
            case 10:
            case 12:
            case 14:
            case 15:

                Money += LevelUpMoney;
                break;

            case 4:
            case 11:
                DailyBonus(BonusTicket.States.Speed);

                CurrentBonusTicket.IsShow = false;
                BonusShowAfterAd();
                break;
            case 5:
            case 9:
                DailyBonus(BonusTicket.States.DoubleFinish);

                CurrentBonusTicket.IsShow = false;
                BonusShowAfterAd();
                break;
            case 6:
            case 13:
                DailyBonus(BonusTicket.States.Money);
                CurrentBonusTicket.IsShow = false;
                BonusShowAfterAd();
                break;
            case 7:
                StadiumButtom.NewLocation = true;
                break;
        }

        ParticleSystem effect = Instantiate(Resources.Load<ParticleSystem>("UI/StarBurst2D"));
        effect.transform.localScale = new Vector3(3.5f, 3.5f, 1f);
        Destroy(effect.gameObject, effect.main.duration);
    }

    /// <summary>
    /// A ticket is offered only if the ad it would need can be shown. When the ads controller
    /// exists and ads are on, that ad is a rewarded video; otherwise it is an interstitial.
    /// </summary>
    private void ShowBonus(BonusTicket.States State)
    {
        if ((AdsController.Instance && !AdsController.Instance.NoAds.Value) ? !Appodeal.canShow(Appodeal.REWARDED_VIDEO) : !Appodeal.canShow(Appodeal.INTERSTITIAL))
            return;

        CurrentBonusTicket = Instantiate(Resources.Load<BonusTicket>("UI/BonusTicket"));
        CurrentBonusTicket.State = State;
        CurrentBonusTicket.CallbackClick = BonusTickerClickHandler;
        CurrentBonusTicket.IsShow = true;
    }

    /// <summary>
    /// Same as ShowBonus but without the ad-availability check, so daily rewards always create
    /// their ticket.
    /// </summary>
    private void DailyBonus(BonusTicket.States State) // offline bonus
    {
        CurrentBonusTicket = Instantiate(Resources.Load<BonusTicket>("UI/BonusTicket"));
        CurrentBonusTicket.State = State;
        CurrentBonusTicket.CallbackClick = BonusTickerClickHandler;
        CurrentBonusTicket.IsShow = true;
    }

    /// <summary>
    /// The availability check is repeated at click time because the ad may have stopped loading
    /// since the ticket appeared. BonusShowAfterAd runs as the ad's completion callback.
    /// </summary>
    private void BonusTickerClickHandler()
    {
        if ((AdsController.Instance && !AdsController.Instance.NoAds.Value) ? !Appodeal.canShow(Appodeal.REWARDED_VIDEO) : !Appodeal.canShow(Appodeal.INTERSTITIAL))
            return;

        GACustom.current.Booster(Enum.GetName(typeof(BonusTicket.States), CurrentBonusTicket.State));
        if (AdsController.Instance.NoAds.Value)
        {
            AppodealGameAd.current.Interstitial(BonusShowAfterAd);
        }
        else
        {
            AppodealGameAd.current.Rewarded(BonusShowAfterAd);
        }
    }

    /// <summary>
    /// The null guard covers a callback arriving after the ticket was already consumed. Otherwise
    /// the ticket's state starts a 60-second timer, the matching particle effect plays, and the
    /// ticket is destroyed.
    /// </summary>
    private void BonusShowAfterAd()
    {
        if (CurrentBonusTicket == null)
        {
            return;
        }

        BonusTickerShow(CurrentBonusTicket.State, 60);

        ParticleSystem effect = null;

        switch (CurrentBonusTicket.State)
        {
            case BonusTicket.States.Money:

                effect = Instantiate(Resources.Load<ParticleSystem>("UI/ParticleBonusMoney"));
                break;
            case BonusTicket.States.Speed:

                effect = Instantiate(Resources.Load<ParticleSystem>("UI/ParticleBonusSpeed"));
                break;

            case BonusTicket.States.DoubleFinish:

                effect = Instantiate(Resources.Load<ParticleSystem>("UI/ParticleBonusDoubleFinish"));
                break;
        }

        if (effect != null)
        {
            Destroy(effect.gameObject, effect.main.duration);
        }

        Destroy(CurrentBonusTicket.gameObject);
        CurrentBonusTicket = null;
    }

    /// <summary>
    /// Turns on the timer whose state matches and sets its remaining time. None and any state
    /// without a timer are ignored, and calling it again on a running timer resets its time.
    /// </summary>
    void BonusTickerShow(BonusTicket.States bonus, float duration)
    {
        if (BonusTicket.States.None == bonus)
            return;

        BonusTimer FoundBonus = null;

        for (int i = 0; i < Bonuses.Length; i++)
        {
            if (Bonuses[i].State == bonus)
            {
                FoundBonus = Bonuses[i];
                break;
            }
        }

        if (FoundBonus == null)
        {
            return;
        }

        FoundBonus.IsShow = true;
        FoundBonus.ShowingTimeCurrent = duration;

    }

    /// <summary>
    /// Called by each BonusTimer when its effect starts (true) or ends (false). Money and Speed
    /// triple their factor while active, and DoubleFinish shows the extra finish object and marks
    /// up to 4 flagged child waypoints as finish lines.
    /// </summary>
    void StatusEffectHandler(BonusTicket.States BonusState, bool Status)
    {
        switch (BonusState)
        {
            case BonusTicket.States.Money:
                BonusMoneyFactor = Status ? 3 : 1;
                break;

            case BonusTicket.States.Speed:
                BonusSpeedFactor = Status ? 3 : 1;
                break;

            case BonusTicket.States.DoubleFinish:
                int count = 0;
                Waypoint[] wp = GetComponentsInChildren<Waypoint>();

                // The first call only creates the DoubleFinish object; later calls show or hide it
                // according to Status.
                if (DoubleFinish == null)
                {
                    DoubleFinish = Instantiate(Resources.Load<Transform>("DoubleFinish"));
                }
                else
                {
                    DoubleFinish.gameObject.SetActive(Status);
                }

                for (int i = 0; i < wp.Length; i++)
                {
                    if (wp[i].isDoubleFinish)
                    {
                        wp[i].isFinish = Status;
                        count++;
                        if (count == 4)
                            break;
                    }
                }
                break;

        }

        Debug.Log("Status effect: " + BonusState + " is " + Status);
    }

    void BackRewardCollect()
    {
        MoneyUp(BackRewardAmount);
    }

    void BackRewardCollectX2()
    {
        MoneyUp(BackRewardAmount * 2);
    }

    /// <summary>
    /// Focus state, with TimerFocusOut holding the realtime clock at the moment focus was lost.
    /// </summary>
    bool isFocus = false;
    public float TimerFocusOut = 0;

    public bool IsFocus
    {
        get
        {
            return isFocus;
        }
        set
        {
            isFocus = value;
            if (!isFocus)
            {
                TimerFocusOut = Time.realtimeSinceStartup;
            }

            // Each change starts at most one check. The coroutine looks at focus half a second
            // later, and if focus is back it treats the time since TimerFocusOut as time away.
            if (canCheckAFK)
            {
                canCheckAFK = false;
                StartCoroutine(Coroutine_CheckAFK());
            }
        }
    }

    /// <summary>
    /// Time away is subtracted from every booster timer. Over 60 seconds away also pays an offline
    /// reward for the whole gap, in whole seconds.
    /// </summary>
    IEnumerator Coroutine_CheckAFK()
    {
        yield return new WaitForSeconds(0.5f);
        if (isFocus)
        {
            for (int i = 0; i < Bonuses.Length; i++)
            {
                Bonuses[i].ShowingTimeCurrent -= Time.realtimeSinceStartup - TimerFocusOut;
            }

            if (Time.realtimeSinceStartup - TimerFocusOut > 60)
            {
                ShowStartupBonus((long)(Time.realtimeSinceStartup - TimerFocusOut));
            }
        }
        canCheckAFK = true;
    }




    private void OnApplicationFocus(bool hasFocus)
    {
        IsFocus = hasFocus;
        // Losing focus saves and schedules reminders like a quit, except while the game is paused
        // with a zero time scale.
        if (hasFocus == false && Time.timeScale != 0)
        {
            OnApplicationQuit();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && Time.timeScale != 0)
        {
            OnApplicationQuit();
        }
    }

    /// <summary>
    /// The exit time is stored before Save and LaunchNotifications, which uses it for the 8-hour
    /// spacing of reminders.
    /// </summary>
    void OnApplicationQuit()
    {
        lastExitTime.Value = DateTimeOffset.Now.ToUnixTimeSeconds();
        Save();
        LaunchNotifications();
    }

    /// <summary>
    /// Only the current stadium's athletes and fans are rebuilt from the live children of this
    /// object; entries for other stadiums keep what was loaded. Hidden booster timers are written
    /// as None with their leftover time.
    /// </summary>
    public void Save()
    {
        if (GameData == null) GameData = new GameData();

        Sportman[] sportmans = GetComponentsInChildren<Sportman>();
        Fan[] fans = GetComponentsInChildren<Fan>();

        if (GameData.athletes == null)
        {
            GameData.athletes = new List<AthleteData[]>();
        }

        if (GameData.fans == null)
        {
            GameData.fans = new List<FanData[]>();
        }

        for (int i = 0; i < location.Length; i++)
        {
            // Missing per-location slots are appended empty so CurrentLocation can be indexed below.
            if (i >= GameData.athletes.Count || GameData.athletes[i] == null)
            {
                GameData.athletes.Add(new AthleteData[0]);
            }
            if (i >= GameData.fans.Count || GameData.athletes[i] == null)
            {
                GameData.fans.Add(new FanData[0]);
            }
        }

        GameData.athletes[CurrentLocation] = new AthleteData[sportmans.Length];
        for (int s = 0; s < sportmans.Length; s++)
        {
            GameData.athletes[CurrentLocation][s] = new AthleteData();
            GameData.athletes[CurrentLocation][s].x = sportmans[s].transform.position.x;
            GameData.athletes[CurrentLocation][s].y = sportmans[s].transform.position.y;
            GameData.athletes[CurrentLocation][s].Skin = sportmans[s].CurrentSkin;
            // The waypoint chunk, follow index and rotation are stored so the runner can resume
            // from the same point of its track on load.
            GameData.athletes[CurrentLocation][s].ChunkIndex = sportmans[s].GetComponent<WaypointFollower>().CurrentWaypointChunkIndex;
            GameData.athletes[CurrentLocation][s].FollowIndex = sportmans[s].GetComponent<WaypointFollower>().CurrentFollowIndex;

            GameData.athletes[CurrentLocation][s].rw = sportmans[s].GetComponent<WaypointFollower>().transform.rotation.w;
            GameData.athletes[CurrentLocation][s].rx = sportmans[s].GetComponent<WaypointFollower>().transform.rotation.x;
            GameData.athletes[CurrentLocation][s].ry = sportmans[s].GetComponent<WaypointFollower>().transform.rotation.y;
            GameData.athletes[CurrentLocation][s].rz = sportmans[s].GetComponent<WaypointFollower>().transform.rotation.z;
        }

        GameData.fans[CurrentLocation] = new FanData[fans.Length];
        for (int f = 0; f < fans.Length; f++)
        {
            GameData.fans[CurrentLocation][f] = new FanData();
            GameData.fans[CurrentLocation][f].Skin = fans[f].CurrentFan;
            GameData.fans[CurrentLocation][f].Cell = fans[f].Cell;
        }

        GameData.locations = location;

        GameData.CurrentExp = CurrentExp;
        GameData.Money = Money;
        GameData.Level = Level;
        GameData.CurrentLocation = CurrentLocation;
        // Stored as file time so LoadAFKReward can subtract it from the file time at the next
        // launch.
        GameData.LastTime = CurrentTime.ToFileTimeUtc();

        GameData.Bonuses = new BonusData[Bonuses.Length];

        for (int i = 0; i < Bonuses.Length; i++)
        {
            GameData.Bonuses[i] = new BonusData();
            GameData.Bonuses[i].Bonus = Bonuses[i].IsShow ? Bonuses[i].State : BonusTicket.States.None;
            GameData.Bonuses[i].Duration = Bonuses[i].ShowingTimeCurrent;
        }

        FileSystem.Save(GameData);
        Debug.Log("Data saved!");
    }

    #region LocationInfo

    /// <summary>
    /// name is the clicked button's name. Each upgrade stops at level 100 and buys one level when
    /// the money covers the cost, and the press is reported to GACustom whether or not the purchase
    /// succeeded.
    /// </summary>
    void LocationInfoLevelUpHandler(string name)
    {
        Debug.Log(name);
        switch (name)
        {
            case "PriceButton":
                if (location[CurrentLocation].PriceLevel >= 100)
                    return;
                if (Buy(CostPrice))
                    location[CurrentLocation].PriceLevel++;
                GACustom.current.PressButton(name, location[CurrentLocation].PriceLevel, CurrentLocation + 1);
                break;

            case "SpeedButton":
                if (location[CurrentLocation].SpeedLevel >= 100)
                    return;
                if (Buy(CostSpeed))
                    location[CurrentLocation].SpeedLevel++;
                GACustom.current.PressButton(name, location[CurrentLocation].SpeedLevel, CurrentLocation + 1);
                break;

            case "FansButton":
                if (location[CurrentLocation].FansLevel >= 100)
                    return;
                if (Buy(CostFans))
                    location[CurrentLocation].FansLevel++;
                GACustom.current.PressButton(name, location[CurrentLocation].FansLevel, CurrentLocation + 1);
                break;

            case "AthleteButton":
                if (location[CurrentLocation].AthleteLevel >= 100)
                    return;
                if (Buy(CostAthlete))
                    location[CurrentLocation].AthleteLevel++;
                GACustom.current.PressButton(name, location[CurrentLocation].AthleteLevel, CurrentLocation + 1);
                break;
        }
        // Buy already ran the Money setter, but before the level rose; reassigning money refreshes
        // the buttons with the new level's prices.
        Money = money;
    }

    /// <summary>
    /// Money is deducted only when it covers the whole cost; otherwise nothing changes and false is
    /// returned.
    /// </summary>
    public bool Buy(long Cost)
    {
        if (Money >= Cost)
        {
            Money -= Cost;
            return true;
        }

        return false;
    }

    #endregion



    long currentExp;



    public long CurrentExp
    {
        get
        {
            return currentExp;
        }
        set
        {
            // The progress bar value is the level plus the fraction of CostLevel earned, capped at
            // 1. At level 3, CostLevel is 116, so 58 experience shows 3.5.
            currentExp = value;

            ProgressBar.Progress = Level + ((float)currentExp / CostLevel >= 1 ? 1 : ((float)currentExp / CostLevel));

            // Reaching the cost only flags a level-up; the level rises when the popup is
            // collected.
            if (currentExp >= CostLevel)
            {
                ProgressBar.IsLevelUp = true;
            }
        }
    }

    long money;

    public long Money
    {
        get
        {
            return money;
        }
        // Every change of money updates the holder display, recomputes all four upgrade buttons
        // for the current stadium, and reports the total.
        set
        {
            money = value;
            MoneyHolder.Money = money;
            SetButtonInfo(PriceButton.gameObject, location[CurrentLocation].PriceLevel, CostPrice);
            SetButtonInfo(SpeedButton.gameObject, location[CurrentLocation].SpeedLevel, CostSpeed);
            SetButtonInfo(AthleteButton.gameObject, location[CurrentLocation].AthleteLevel, CostAthlete);
            SetButtonInfo(FansButton.gameObject, location[CurrentLocation].FansLevel, CostFans);
            GACustom.current.Money(money, CurrentLocation + 1);
        }
    }

    /// <summary>
    /// Earnings count both as money and as experience towards the next level.
    /// </summary>
    public void MoneyUp(long value)
    {
        Money += value;
        CurrentExp += value;
    }

    /// <summary>
    /// Level 100 is the cap: the button is marked unaffordable and shown as maxed. A
    /// LocalLevelUpButton component takes priority over the Button component.
    /// </summary>
    void SetButtonInfo(GameObject button, long Level, long Price)
    {
        Button objButton = button.GetComponent<Button>();
        LocalLevelUpButton lvlButton = button.GetComponent<LocalLevelUpButton>();

        if (lvlButton != null)
        {
            lvlButton.MoneyEnough = (Level != 100) && (Money >= Price);
            lvlButton.Cost = Price;
            lvlButton.Level = Level;

            if (Level == 100)
            {
                lvlButton.Max();
            }
        }
        else
        {
            objButton.MoneyEnough = (Level != 100) && (Money >= Price);
            objButton.Cost = Price;
            objButton.Level = Level;

            if (Level == 100)
            {
                objButton.Max();
            }
        }
    }

    #region LevelUpGameWindow

    /// <summary>
    /// Opened from the progress bar's level-up click, which is wired in Awake.
    /// </summary>
    private void OpenLevelPopup()
	{
		LevelUpPopup.CallbackCollect = YouCanLevelUp;
		LevelUpPopup.CallbackCollectX2 = YouCanLevelUpX2;

		LevelUpPopup.IsOpen = true;
		LevelUpPopup.Amount = LevelUpMoney;
	}

    /// <summary>
    /// Money is added before Level++, so the payout uses the old level; at level 1 that is 35, or
    /// 70 from the X2 path. Experience is reset after the increment so the bar shows the new level.
    /// </summary>
    private void YouCanLevelUp()
    {
        LevelUpPopup.IsOpen = false;
        Money += LevelUpMoney;
        Level++;
        CurrentExp = 0;
        ProgressBar.IsLevelUp = false;
    }

    private void YouCanLevelUpX2()
    {
        LevelUpPopup.IsOpen = false;
        Money += LevelUpMoney * 2;
        Level++;
        CurrentExp = 0;
        ProgressBar.IsLevelUp = false;
    }

    #endregion



    #region FormuleCost

    /// <summary>
    /// Cost grows with PriceLevel^1.8 and with the stadium factors. At location 0, PriceLevel 1
    /// costs 3 and PriceLevel 2 costs 10 (3 × 3.48, truncated).
    /// </summary>
    public long CostPrice
    {
        get
        {
            return (long)(3f * Mathf.Pow(location[CurrentLocation].PriceLevel, 1.8f) * K * LocationNumber);
        }
    }

    /// <summary>
    /// Index plus one for normal stadiums; the bonus stadium uses the stored Level/10 value plus
    /// one.
    /// </summary>
    public int LocationNumber
    {
        get
        {
            if (!IsBonusStadium)
            {
                return CurrentLocation + 1;
            }
            else
            {
                return (PlayerPrefs.GetInt("BonusStadiumFirstStart", 0)) + 1;
            }
        }
    }

    /// <summary>
    /// Like CostPrice but scaled by LocationNumber squared. At location 1 with SpeedLevel 1 this is
    /// 2 × 5 × 4 = 40.
    /// </summary>
    public long CostSpeed
    {
        get
        {
            return (long)(2f * Mathf.Pow(location[CurrentLocation].SpeedLevel, 1.65f) * K * LocationNumber * LocationNumber);
        }
    }
    public long CostAthlete
    {
        get
        {
            return (long)(2f * Mathf.Pow(location[CurrentLocation].AthleteLevel, 1.7f) * K * LocationNumber * LocationNumber);
        }
    }
    public long CostFans
    {
        get
        {
            return (long)(3f * Mathf.Pow(location[CurrentLocation].FansLevel, 1.75f) * K * LocationNumber * LocationNumber);
        }
    }
    /// <summary>
    /// Experience needed to level up. The growth rate drops at levels 10, 30 and 50, and each
    /// branch repeats the earlier factors so the curve is continuous: level 1 needs 36, level 2
    /// needs 64, level 10 about 7,140.
    /// </summary>
    public long CostLevel
    {
        get
        {
            if (Level <= 10)
            {
                return (long)(20 * Mathf.Pow(1.8f, Level));
            }
            else if (Level <= 30)
            {
                return (long)(20 * Mathf.Pow(1.8f, 10) * Mathf.Pow(1.37f, Level - 10));
            }
            else if (Level <= 50)
            {
                return (long)(20 * Mathf.Pow(1.8f, 10) * Mathf.Pow(1.37f, 20) * Mathf.Pow(1.25f, Level - 30));
            }
            else
            {
                return (long)(20 * Mathf.Pow(1.8f, 10) * Mathf.Pow(1.37f, 20) * Mathf.Pow(1.25f, 20) * Mathf.Pow(1.12f, Level - 50));
            }
        }
    }

    /// <summary>
    /// Money paid for a level-up, built with the same continuous piecewise pattern as CostLevel:
    /// level 1 pays 35 and level 2 pays 53.
    /// </summary>
    public long LevelUpMoney
    {
        get
        {
            if (Level <= 10)
            {
                return (long)(10 + 15 * Mathf.Pow(1.7f, Level));
            }
            else if (Level <= 35)
            {
                return (long)(10 + 15 * Mathf.Pow(1.7f, 10) * Mathf.Pow(1.32f, Level - 10));
            }
            else if (Level <= 50)
            {
                return (long)(10 + 15 * Mathf.Pow(1.7f, 10) * Mathf.Pow(1.32f, 25) * Mathf.Pow(1.22f, Level - 35));
            }
            else
            {
                return (long)(10 + 15 * Mathf.Pow(1.7f, 10) * Mathf.Pow(1.32f, 25) * Mathf.Pow(1.22f, 15) * Mathf.Pow(1.13f, Level - 50));
            }
        }
    }

    /// <summary>
    /// Income per athlete event is five times the fan amount. With PriceLevel 2 at location 0 this
    /// is 10 for an athlete and 2 for a fan, tripled during the Money booster.
    /// </summary>
    public long AthleteMoneyGrowth
    {
        get
        {
            return 5 * location[CurrentLocation].PriceLevel * K * BonusMoneyFactor;
        }
    }

    public long FanaticMoneyGrowth
    {
        get
        {
            return location[CurrentLocation].PriceLevel * K * BonusMoneyFactor;
        }
    }

    /// <summary>
    /// Each stadium is 5 times pricier and richer than the one before: K is 1, 5 and 25 for
    /// locations 0 to 2.
    /// </summary>
    public long K
    {
        get
        {
            return (long)Mathf.Pow(5, IsBonusStadium ? PlayerPrefs.GetInt("BonusStadiumFirstStart", 0) : CurrentLocation);
        }
    }

    /// <summary>
    /// Estimated income per second of a stadium. The athletes' share scales with AthleteLevel and a
    /// speed factor from 1.5 to 5, and the fans' share counts fans beyond the first. Example at
    /// location 0 with levels Athlete 10, Price 2, Speed 1 and Fans 3: (10 × 10 × 1.535 + 2 × 2 ×
    /// 12) / 60 = 201.5 / 60, which gives 3.
    /// </summary>
    public long EarnPerSeconds(int locationIndex)
    {
        int index = locationIndex;
        if (locationIndex == 10)
        {
            index = PlayerPrefs.GetInt("BonusStadiumFirstStart", 0);
        }

        long athleteMoney = 5 * location[locationIndex].PriceLevel * (long)Mathf.Pow(5, index) * BonusMoneyFactor;
        long fanMoney = location[locationIndex].PriceLevel * (long)Mathf.Pow(5, index) * BonusMoneyFactor;

        return (long)((location[locationIndex].AthleteLevel * athleteMoney * (1.5f + 3.5f * (location[locationIndex].SpeedLevel / 100f)) + ((location[locationIndex].FansLevel - 1) * fanMoney) * 12) / 60f);
    }

    #endregion FormuleCost

    /// <summary>
    /// EarnTime counts fixed-step time for passive income. BonusTime is static, so it survives
    /// scene reloads, and a booster offer comes every BonusTimeConstant seconds.
    /// </summary>
    float EarnTime = 0;
    private static float BonusTime = 0;
    float BonusTimeConstant = 20;
    private static long CurrentBonusIndexShow = 0;

    private void FixedUpdate()
    {
        if (current == null)
        {
            return;
        }

        // Once per accumulated second, every other unlocked stadium pays its estimated income
        // through MoneyUp, so it also adds experience.
        if (EarnTime >= 1)
        {
            EarnTime = 0;
            for (int i = 0; i < location.Length; i++)
            {
                if (i != CurrentLocation && location[i].AvailableLevel <= Level)
                {
                    MoneyUp(EarnPerSeconds(i) * BonusMoneyFactor);
                    Debug.Log(String.Format("money: {0}", EarnPerSeconds(i) * BonusMoneyFactor));
                }
            }
        }
        EarnTime += Time.fixedDeltaTime;

        if (BonusTime >= BonusTimeConstant)
        {
            BonusTime = 0;
            // Offers start above level 2 and rotate through the first three values returned by
            // Enum.GetValues for BonusTicket.States, using the static counter.
            if (Level > 2)
            {
                Array ar = Enum.GetValues(typeof(BonusTicket.States));
                ShowBonus((BonusTicket.States)ar.GetValue((CurrentBonusIndexShow++) % 3));


            }
        }

        BonusTime = BonusTime + Time.deltaTime;

    }


    #region Notifications

    /// <summary>
    /// Reminders are rebuilt from scratch on each exit. There is one daily-gift reminder per title,
    /// at 20:00 on consecutive days, and one offline-bonus reminder per shuffled body, at 10:00 on
    /// consecutive days.
    /// </summary>
    public void LaunchNotifications()
    {
        JalsaZo.Device.xNotifications.CancelAll();
        string[] titles = new string[] { "Your daily gift is waiting for you! Come in and take it!", "Bonus Stadium is ready for you! Come in and take it!" };
        string[] bodies = new string[] { "Offline bonus is ready for you! Сome back and take ${0}!", "Come back right now to get ${0}!", "Are you ready to get your offline bonus ${0}?", "Play right now to get bonus ${0}" };

        JalsaZo.Numbers.xRandom.Randomize(bodies);

        if (DailyBonusSaver.GetDay() < 16)
        {
            for (int i = 0; i < titles.Length; i++)
            {
                DateTimeOffset time;

                // If today's gift was already taken, or it is 20:00 or later, the first gift
                // reminder moves to tomorrow evening; day 7 uses the bonus stadium title.
                if (DailyBonusSaver.LastRewardPickTime.Day == DateTimeOffset.Now.Day || DateTimeOffset.Now.Hour >= 20)
                {
                    time = DateTimeOffset.Now.AddDays(1);
                }
                else
                {
                    time = DateTimeOffset.Now;
                }

                var temp = new DateTimeOffset(time.Year, time.Month, time.Day, 20, 0, 0, DateTimeOffset.Now.Offset);
                temp = temp.AddDays(i);
                // Delays are passed to the scheduler in minutes.
                long delayTime = (temp.ToUnixTimeSeconds() - DateTimeOffset.Now.ToUnixTimeSeconds()) / 60;
                JalsaZo.Device.xNotifications.Add(titles[(DailyBonusSaver.GetDay() == 7) ? 1 : 0], (int)delayTime, JalsaZo.Time.xTime.AFK.AFKSessionParam.Minuts);
            }
        }

        for (int i = 0; i < bodies.Length; i++)
        {
            var temp = new DateTimeOffset(DateTimeOffset.Now.Year, DateTimeOffset.Now.Month, DateTimeOffset.Now.Day, 10, 0, 0, DateTimeOffset.Now.Offset);

            // A 10:00 slot less than 8 hours after the last exit, or before it, moves to the next
            // day. An exit at 21:00 therefore gives a first reminder at 10:00 tomorrow.
            if (temp.ToUnixTimeSeconds() - lastExitTime.Value < 60 * 60 * 8)
            {
                temp = temp.AddDays(1);
            }

            temp = temp.AddDays(i);

            // Here time is in seconds, as passed to ShowStartupBonus; the reminder's delay is in
            // minutes.
            long time = (temp.ToUnixTimeSeconds() - DateTimeOffset.Now.ToUnixTimeSeconds());
            long money = 0;
            for (int j = 0; j < location.Length; j++)
            {
                if (location[j].AvailableLevel <= Level)
                    money += time * EarnPerSeconds(j);
            }

            // The same tenth-and-cap rule as ShowStartupBonus, so the amount in the reminder
            // matches what the player would collect after that wait.
            money = money * BonusMoneyFactor / 10;
            money = money > CostLevel ? CostLevel : money;

            JalsaZo.Device.xNotifications.Add(String.Format(bodies[i], JalsaZo.Numbers.xShrink.Shrink(money)), (int)(time / 60), JalsaZo.Time.xTime.AFK.AFKSessionParam.Minuts);
        }
    }

    #endregion Notifications
}
