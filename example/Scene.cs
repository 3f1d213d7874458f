// Unity's part, done in code: the prefabs and the stadium scene that the game's scripts look for, by
// the names, tags and Resources paths they use. Sprites are blank placeholders.
using System;
using System.Linq;
using Spawns;
using TalleRo.CrossPromo;
using TMPro;
using UI;
using UnityEngine;
using Waypoints;

public static class Scene
{
    // One build scene per stadium; index 10 is the bonus stadium.
    public const int Count = 11;

    /// <summary>
    /// One text per daily-bonus day, read as DailyRewards[day - 1] for the cells Day1 to Day15, so
    /// it needs at least 15 entries.
    /// </summary>
    static readonly string[] DailyRewards =
    {
        "Daily money", "Daily money", "Daily money", "Speed x3", "Finish x2", "Money x3", "Stadium", "Daily money",
        "Finish x2", "Daily money", "Speed x3", "Daily money", "Money x3", "Daily money", "Daily money"
    };

    // Registers the prefabs and the scenes, then opens the saved stadium, else 0.
    public static void Start()
    {
        Register();
        // When Load gives null, the null-conditional and ?? fall back to stadium 0.
        Build(new SimpleUtils.FileSystem().Load()?.CurrentLocation ?? 0);
    }

    public static void Register()
    {
        // GameInfo wakes after the scene's other scripts, as in the project's script execution order.
        EngineHost.ExecutionOrder[typeof(GameInfo)] = 100;
        // Count and Build go to EngineHost.RegisterScenes; Build takes a stadium index, the same
        // number StadiumButton.OpenStadium passes to SceneManager.LoadScene.
        EngineHost.RegisterScenes(Count, Build);

        // Prefabs are registered under the Resources paths the game's scripts load, e.g.
        // UI/ButtonParticles for the upgrade buttons and Fans/Fan in SpawnFanzone; these particle
        // ones need only a ParticleSystem.
        foreach (string path in new[] { "UI/StarBurst2D", "UI/ParticleBonusMoney", "UI/ParticleBonusSpeed", "UI/ParticleBonusDoubleFinish", "UI/ButtonParticles" })
        {
            Prefab(path).AddComponent<ParticleSystem>();
        }
        Prefab("DoubleFinish");

        GameObject money = Prefab("UI/MoneyAnimation");
        var moneyAnimation = money.AddComponent<MoneyAnimation>();
        // The money_up state is given length 1, the same as MoneyAnimation's default Lifetime,
        // after which the popup destroys itself.
        money.AddComponent<Animator>().AddState("money_up", 1f);
        moneyAnimation.MoneyLabel = Label("Money", money.transform);
        moneyAnimation.CountLabel = Label("Count", money.transform);

        GameObject timer = Prefab("UI/BonusTimer");
        var bonusTimer = timer.AddComponent<BonusTimer>();
        bonusTimer.ShowingTimeTotal = 60;
        bonusTimer.State_Money = Image("State_Money", timer.transform);
        bonusTimer.State_Speed = Image("State_Speed", timer.transform);
        bonusTimer.State_DoubleFinish = Image("State_DoubleFinish", timer.transform);
        bonusTimer.TimeLabel = Make("TimeLabel", timer.transform).AddComponent<UnityEngine.UI.Text>();

        // The ticket is built with a RectTransform and placed at y 2.5; AnimationEvents sits on
        // the same object as the progress Animator, whose state carries the AnimationComplete
        // name.
        GameObject ticket = Prefab("UI/BonusTicket", true);
        ticket.transform.position = new Vector3(0, 2.5f, 0);
        var bonusTicket = ticket.AddComponent<BonusTicket>();
        bonusTicket.HitArea = Make("HitArea", ticket.transform).AddComponent<UnityEngine.UI.Button>();
        bonusTicket.State_Speed = Image("State_Speed", ticket.transform);
        bonusTicket.State_Money = Image("State_Money", ticket.transform);
        bonusTicket.State_DoubleFinish = Image("State_DoubleFinish", ticket.transform);
        GameObject progress = Make("Progress", ticket.transform);
        bonusTicket.ProgressAnimator = progress.AddComponent<Animator>();
        bonusTicket.ProgressAnimator.AddState("progress", 10f, null, "AnimationComplete");
        progress.AddComponent<AnimationEvents>();

        GameObject runner = Prefab("Sportmans/Sportman");
        runner.tag = "Player";
        runner.AddComponent<WaypointFollower>().PrefabMoneyGrowth = moneyAnimation;
        // Three blank skins; Sportman indexes this array, so a skin index must be 0 to 2.
        runner.AddComponent<Sportman>().Skins = Enumerable.Range(0, 3).Select(i => Sprite.Blank("athlete_" + i)).ToArray();
        runner.AddComponent<ParticleSystem>();
        runner.AddComponent<SpriteRenderer>();
        runner.AddComponent<Collider2D>().radius = 0.15f;
        // Four sensors sit 0.3 from the centre, one per side, with radius 0.1 against the body's
        // 0.15; only Up is marked as the front.
        foreach (var (name, x, y) in new[] { ("Up", 0f, 0.3f), ("Back", 0f, -0.3f), ("Right", 0.3f, 0f), ("Left", -0.3f, 0f) })
        {
            GameObject sensor = Make(name, runner.transform, x, y);
            sensor.AddComponent<Collider2D>().radius = 0.1f;
            sensor.AddComponent<WaypointFollowerPulse>().isFront = name == "Up";
        }

        GameObject fan = Prefab("Fans/Fan");
        fan.AddComponent<Fan>().PrefabMoneyGrowth = moneyAnimation;
        var fanAnimator = fan.AddComponent<Animator>();
        // Eighteen states, fan_0 to fan_17, each of length 1 and carrying the same three names.
        for (int i = 0; i < 18; i++)
        {
            fanAnimator.AddState("fan_" + i, 1f, "Direction", "MoneyUp", "AnimationComplete");
        }
        fan.AddComponent<SpriteRenderer>();
        fan.AddComponent<LineRenderer>().enabled = false;
    }

    public static void Build(int location)
    {
        // Both Start and a scene load come through here, since Register hands Build to
        // RegisterScenes.
        EngineHost.BuildScene(() => BuildObjects(location));
    }

    static void BuildObjects(int location)
    {
        GameObject camera = Make("Main Camera");
        // The MainCamera tag lets Camera.main find this camera, which Program.Tap uses to turn
        // world positions into screen points.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        Make("GACustom").AddComponent<GACustom>();
        Make("AdsController").AddComponent<AdsController>();
        Make("AppodealGameAd").AddComponent<AppodealGameAd>();
        // Each dictionary maps keys to shown words in pairs; the English one maps every key to
        // itself.
        Make("Translator").AddComponent<Translator>().Dictionaries = new[]
        {
            Words(Translator.Languages.EN, "Level up", "Level up", "Welcome back", "Welcome back", "Stadiums", "Stadiums", "Collect", "Collect"),
            Words(Translator.Languages.CH, "Level up", "升级", "Welcome back", "欢迎回来", "Stadiums", "体育场", "Collect", "领取")
        };

        GameObject promo = Make("LittleBitMore", null, 0, 4.5f);
        var littleBitMore = promo.AddComponent<LittleBitMore>();
        littleBitMore.TitleLabel = Label("CrossPromoTitle", promo.transform);
        littleBitMore.Button = Make("CrossPromoButton", promo.transform).AddComponent<UnityEngine.UI.Button>();
        littleBitMore.ButtonLabel = Label("CrossPromoButtonLabel", littleBitMore.Button.transform);

        foreach (string help in new[] { "HelpAthlete", "HelpFans", "HelpButtonAthlete" })
        {
            // The Help tag is what Program.State searches for when it lists hints.
            Make(help).tag = "Help";
        }

        GameObject root = Make("GameInfo");
        var game = root.AddComponent<GameInfo>();
        game.CurrentLocation = location;
        // The three upgrade buttons and the fans button sit in a row at y -4.2, 1.4 apart: x -2.1,
        // -0.7, 0.7 and 2.1.
        game.PriceButton = LevelUpButton("PriceButton", root.transform, -2.1f);
        game.SpeedButton = LevelUpButton("SpeedButton", root.transform, -0.7f);
        game.AthleteButton = LevelUpButton("AthleteButton", root.transform, 0.7f);
        game.FansButton = FansButton(root.transform);

        GameObject bar = Make("ProgressBar", root.transform, 0, 4f);
        game.ProgressBar = bar.AddComponent<ProgressBar>();
        game.ProgressBar.LevelLabel = Label("Level", bar.transform);
        game.ProgressBar.Fill = Make("Fill", bar.transform).transform;
        game.ProgressBar.LevelUpButton = Make("LevelUpButton", bar.transform).AddComponent<UnityEngine.UI.Button>();
        // The level-up button starts hidden, so IsLevelUp reads false; HelpLevelUp is its child
        // and hides with it.
        game.ProgressBar.LevelUpButton.gameObject.SetActive(false);
        game.ProgressBar.Help = Make("HelpLevelUp", game.ProgressBar.LevelUpButton.transform).transform;

        GameObject holder = Make("MoneyHolder", root.transform, 0, 3.5f);
        game.MoneyHolder = holder.AddComponent<MoneyHolder>();
        game.MoneyHolder.MoneyLabel = Label("Money", holder.transform);

        GameObject stadiums = Make("StadiumButton", root.transform, -2.1f, 3.5f);
        game.StadiumButtom = stadiums.AddComponent<StadiumButton>();
        // This UI Button is the one StadiumButton.Awake fetches with GetComponent for the list
        // toggle.
        stadiums.AddComponent<UnityEngine.UI.Button>();
        game.StadiumButtom.NewMarker = Make("NewLocation", stadiums.transform);
        GameObject panel = Make("StadiumList", stadiums.transform);
        Label("StadiumListTitle", panel.transform, "Stadiums");
        game.StadiumButtom.popupPanel = panel.transform;
        // Buttons Stadium0 to Stadium10 are made in index order, so button i opens scene i through
        // StadiumButton's handler.
        game.StadiumButtom.Stadiums = Enumerable.Range(0, Count).Select(i => Make("Stadium" + i, panel.transform).AddComponent<UnityEngine.UI.Button>()).ToArray();
        // The list starts hidden; each press of the stadium button flips it.
        panel.SetActive(false);

        game.BackRewardPopup = Popup("BackReward", root.transform, "Welcome back");
        game.LevelUpPopup = Popup("LevelUp", root.transform, "Level up");
        DailyBonusPopup(root.transform);

        GameObject track = Make("Track", root.transform, 0, 0.5f);
        for (int lane = 0; lane < 4; lane++)
        {
            Lane(track.transform, lane);
        }
        game.SpawnPoint = Make("SpawnPoint", track.transform, -1.2f, -1.55f).AddComponent<SpawnPoint>();

        GameObject zone = Make("FanZone", root.transform, 0, 3f);
        game.SpawnFanzone = zone.AddComponent<SpawnFanzone>();
        for (int seat = 0; seat < 32; seat++)
        {
            // Seats fill 8 columns of 0.8 from x -2.8 to 2.8 and 4 rows by integer division, e.g.
            // seat 13 sits at x 1.2, y 0.8; SpawnFanzone counts a seat free while it has no child.
            Make("Seat" + seat, zone.transform, -2.8f + 0.8f * (seat % 8), 0.8f * (seat / 8));
        }
    }

    // A lane of the oval track: straight points (the lane-change points) without NeedRotate, curve
    // points with it; the finish in the middle of the near straight, the double finish on the far one.
    static void Lane(Transform track, int lane)
    {
        GameObject chunk = Make("Lane" + lane, track);
        // Lane radii grow by 0.35 from 1.2, so lanes 0 to 3 have 1.2, 1.55, 1.9 and 2.25; half is
        // the half-length of each straight.
        float radius = 1.2f + 0.35f * lane, half = 1.2f;
        for (int i = 0; i < 12; i++)
        {
            // Points 0 to 5 belong to side 0 and 6 to 11 to side 1; within a side, steps 0 to 2
            // lie on the straight and 3 to 5 on the curve.
            int side = i / 6, step = i % 6;
            float x, y;
            bool straight = step < 3;
            if (straight)
            {
                // Side 0 runs along y = -radius at x -1.2, 0, 1.2; side 1 runs back along y =
                // +radius at x 1.2, 0, -1.2.
                x = (side == 0 ? 1 : -1) * half * (step - 1);
                y = (side == 0 ? -1 : 1) * radius;
            }
            else
            {
                // Curve points sit 45 degrees apart around the end centres x = +half for side 0
                // and x = -half for side 1, e.g. lane 0, point 4 has angle 0 and lands at (2.4,
                // 0).
                double angle = Math.PI * ((side == 0 ? -0.5 : 0.5) + 0.25 * (step - 2));
                x = (side == 0 ? half : -half) + radius * (float)Math.Cos(angle);
                y = radius * (float)Math.Sin(angle);
            }
            var point = Make("Point" + i, chunk.transform, x, y).AddComponent<Waypoint>();
            point.NeedRotate = !straight;
            // Point 1 is (0, -radius), mid near straight, and point 7 is (0, +radius), mid far
            // straight.
            point.isFinish = i == 1;
            point.isDoubleFinish = i == 7;
        }
        // The chunk component goes on after all twelve points exist under it.
        chunk.AddComponent<WaypointChunk>();
    }

    static LocalLevelUpButton LevelUpButton(string name, Transform parent, float x)
    {
        GameObject go = Make(name, parent, x, -4.2f);
        go.AddComponent<UnityEngine.UI.Button>();
        go.AddComponent<Animator>().AddState("pulse", 1f, "Speed");
        var button = go.AddComponent<LocalLevelUpButton>();
        // Resources.Load finds ButtonParticles only because Start calls Register before Build.
        button.Particles = Resources.Load<ParticleSystem>("UI/ButtonParticles");
        button.StateRenderer = Image("State", go.transform);
        button.Growth = Image("Growth", go.transform);
        // The label names, such as SpeedButtonLevel, are the ones Program.State looks up.
        button.LevelLabel = Label(name + "Level", go.transform);
        button.PriceLabel = Label(name + "Price", go.transform);
        button.STATE_GROWTH = Sprite.Blank("button_growth");
        button.STATE_DEFAULT = Sprite.Blank("button_default");
        return button;
    }

    static Button FansButton(Transform parent)
    {
        GameObject go = Make("FansButton", parent, 2.1f, -4.2f);
        go.AddComponent<Animator>().AddState("pulse", 1f, "Speed");
        // This Button is not UnityEngine.UI.Button, and the object gets no UI button, so
        // Program.Tap reaches it by a mouse press.
        var button = go.AddComponent<Button>();
        button.StateRenderer = go.AddComponent<SpriteRenderer>();
        button.StateRenderer.size = new Vector3(1.2f, 1.2f, 0);
        button.Growth = Make("Growth", go.transform).AddComponent<SpriteRenderer>();
        button.Particles = Resources.Load<ParticleSystem>("UI/ButtonParticles");
        button.LevelLabel = Label("FansButtonLevel", go.transform);
        button.PriceLabel = Label("FansButtonPrice", go.transform);
        button.STATE_GROWTH = Sprite.Blank("fans_growth");
        button.STATE_DEFAULT = Sprite.Blank("fans_default");
        return button;
    }

    static LevelUpPopup Popup(string name, Transform parent, string title)
    {
        // Every object is named from the prefix, e.g. LevelUp gives LevelUpPopup, LevelUpAmount
        // and LevelUpCollectX2.
        GameObject go = Make(name + "Popup", parent);
        var popup = go.AddComponent<LevelUpPopup>();
        // The title label is made before the collect label, so it is the first TranslateThis under
        // the popup, which Program.State relies on.
        Label(name + "Title", go.transform, title);
        popup.AmountLabel = Label(name + "Amount", go.transform);
        popup.AmountX2Label = Label(name + "AmountX2", go.transform);
        popup.Collect = Make(name + "Collect", go.transform).AddComponent<UnityEngine.UI.Button>();
        Label(name + "CollectLabel", popup.Collect.transform, "Collect");
        GameObject x2 = Make(name + "CollectX2", go.transform);
        x2.AddComponent<UnityEngine.UI.Button>();
        x2.AddComponent<Animator>().AddState("pulse", 1f);
        // The UI Button must be on CollectX2's object, since LevelUpPopup.Awake gets it from
        // there.
        popup.CollectX2 = x2.AddComponent<AppodealButton>();
        go.SetActive(false);
        return popup;
    }

    static void DailyBonusPopup(Transform parent)
    {
        GameObject go = Make("DailyBonusPopup", parent);
        var popup = go.AddComponent<DailyBonusPopup>();
        popup.DayIcons = Enumerable.Range(1, 15).Select(i => Sprite.Blank("day_" + i)).ToArray();
        popup.Icon = Image("Icon", go.transform);
        popup.DayLabel = Label("DailyBonusDay", go.transform);
        popup.BonusLabel = Label("DailyBonusReward", go.transform);
        popup.Collect = Make("DailyBonusCollect", go.transform).AddComponent<UnityEngine.UI.Button>();
        Label("DailyBonusTitle", go.transform, "Daily bonus");
        for (int day = 1; day <= 15; day++)
        {
            GameObject cell = Make("Day" + day, go.transform);
            var ui = cell.AddComponent<DelayBonusUI>();
            ui.Day = day;
            // Select, Bonus and Current get a RectTransform so the casts succeed.
            ui.Select = (RectTransform)Make("Select", cell.transform, 0, 0, true).transform;
            ui.Bonus = (RectTransform)Make("Bonus", cell.transform, 0, 0, true).transform;
            ui.Current = (RectTransform)Make("Current", cell.transform, 0, 0, true).transform;
            ui.CurrentLabel = Label("Day" + day + "Reward", cell.transform);
            ui.CurrentLabel.text = DailyRewards[day - 1];
        }
        go.SetActive(false);
    }

    static Translator.DictionaryPreset Words(Translator.Languages language, params string[] pairs)
    {
        // An odd count drops the last string, e.g. 8 strings give 4 words and 9 also give 4.
        return new Translator.DictionaryPreset
        {
            Language = language,
            Words = Enumerable.Range(0, pairs.Length / 2).Select(i => new Translator.WordPreset { Key = pairs[2 * i], Word = pairs[2 * i + 1] }).ToArray()
        };
    }

    static GameObject Prefab(string path, bool rect = false)
    {
        // The object is named by the last path segment, e.g. UI/MoneyAnimation gives
        // MoneyAnimation, and is registered under the full path.
        GameObject go = Make(path.Split('/').Last(), null, 0, 0, rect);
        EngineHost.RegisterPrefab(path, go);
        return go;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool rect = false)
    {
        var go = new GameObject(name, rect ? typeof(RectTransform) : typeof(Transform));
        // Passing false keeps the given coordinates local to the parent; a null parent leaves the
        // object at the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static TextMeshProUGUI Label(string name, Transform parent, string key = null)
    {
        GameObject go = Make(name, parent);
        var label = go.AddComponent<TextMeshProUGUI>();
        if (key != null)
        {
            // Only a keyed label gets TranslateThis; the others are left for the game's scripts to
            // fill.
            go.AddComponent<TranslateThis>().Key = key;
        }
        return label;
    }

    static UnityEngine.UI.Image Image(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<UnityEngine.UI.Image>();
    }
}
