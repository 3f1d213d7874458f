// The host: builds the scene, runs the game loop and takes typed commands, one a line, from standard
// input (end of input quits): wait S, tap NAME, state, focus off|on, pause on|off, quit.
using System;
using System.Globalization;
using System.Linq;
using TalleRo.CrossPromo;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    /// <summary>
    /// Last state given by the focus command; while it is false, wait calls EngineHost.AdvanceClock
    /// instead of EngineHost.Step.
    /// </summary>
    static bool focus = true;

    public static void Main()
    {
        // One frame runs before the first command is read.
        Scene.Start();
        EngineHost.Frame();
        string line;
        // End of input leaves the loop and reaches the quit message at the bottom, the same as
        // typing quit.
        while ((line = Console.ReadLine()) != null)
        {
            // A count of 2 keeps everything after the first word as one argument, so tap can name
            // an object whose name holds spaces.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // A missing argument becomes empty, so focus or pause with no word means off.
            string argument = words.Length > 1 ? words[1] : "";
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    // Invariant culture makes a dot the decimal separator whatever the machine's
                    // locale, so wait 0.5 is half a second.
                    float seconds = float.Parse(argument, CultureInfo.InvariantCulture);
                    if (focus) EngineHost.Step(seconds);
                    else EngineHost.AdvanceClock(seconds);
                    break;
                case "tap":
                    Tap(argument);
                    break;
                case "state":
                    Console.WriteLine(State());
                    break;
                case "focus":
                    focus = argument == "on";
                    EngineHost.SendToAll("OnApplicationFocus", focus);
                    break;
                case "pause":
                    EngineHost.SendToAll("OnApplicationPause", argument == "on");
                    break;
                case "quit":
                    EngineHost.SendToAll("OnApplicationQuit");
                    return;
                default:
                    Console.WriteLine("commands: wait S, tap NAME, state, focus off|on, pause on|off, quit");
                    break;
            }
        }
        EngineHost.SendToAll("OnApplicationQuit");
    }

    // A UI button gets pointer down, up and its click; a sprite button a mouse press and release.
    public static void Tap(string name)
    {
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine("no active object " + name);
            return;
        }
        // A UI button is checked first; anything else, including the fans button, is tapped as a
        // mouse press at its screen point.
        var button = target.GetComponent<UnityEngine.UI.Button>();
        if (button != null)
        {
            // The pointer handlers each get a fresh PointerEventData and run even when the button
            // is not interactable; only the click is withheld.
            foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData());
            foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData());
            if (button.interactable) button.onClick.Invoke();
            else Console.WriteLine(name + " is not interactable");
            return;
        }
        Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
        EngineHost.Press(point);
        // A frame runs after the press and another after the release, so the two are handled in
        // separate frames.
        EngineHost.Frame();
        EngineHost.Release(point);
        EngineHost.Frame();
    }

    // What the player sees.
    public static string State()
    {
        GameInfo game = GameInfo.current;
        // A fill x scale of 0.37 prints as 37 with a percent sign.
        var lines = new System.Collections.Generic.List<string>
        {
            $"stadium {game.CurrentLocation} | money {game.MoneyHolder.MoneyLabel.text} | level {game.ProgressBar.LevelLabel.text} ({game.ProgressBar.Fill.localScale.x:P0})"
                + (game.ProgressBar.IsLevelUp ? " | LevelUpButton" : "")
        };
        // Only Help-tagged objects within 100 units of x = 0 count as shown hints;
        // FindGameObjectsWithTag also skips inactive objects.
        string[] hints = GameObject.FindGameObjectsWithTag("Help").Where(h => Math.Abs(h.transform.position.x) < 100).Select(h => h.name).ToArray();
        if (hints.Length > 0) lines.Add("hints: " + string.Join(" ", hints));
        foreach (string name in new[] { "PriceButton", "SpeedButton", "AthleteButton", "FansButton" })
        {
            // Labels are found by the names Scene gives them, such as PriceButtonLevel; a missing
            // one prints as empty.
            lines.Add($"{name}: {Text(name + "Level")} {Text(name + "Price")}");
        }
        foreach (GameObject go in EngineHost.Objects)
        {
            // The title is the first TranslateThis under the popup, which is the title label
            // because Scene makes it before the collect label.
            if (go.GetComponent<LevelUpPopup>() is LevelUpPopup popup)
                lines.Add($"{go.name} \"{go.GetComponentsInChildren<TranslateThis>()[0].GetComponent<TMPro.TextMeshProUGUI>().text}\": {popup.AmountLabel.text} (x2 {popup.AmountX2Label.text})");
            if (go.GetComponent<DailyBonusPopup>() is DailyBonusPopup daily)
                lines.Add($"{go.name}: {daily.DayLabel.text} {daily.BonusLabel.text}");
            if (go.GetComponent<BonusTimer>() is BonusTimer timer)
                lines.Add($"booster {timer.State} {timer.TimeLabel.text}");
            if (go.GetComponent<BonusTicket>() is BonusTicket ticket)
                lines.Add($"bonus ticket {ticket.State}");
            // Stadium 0 always prints open, as StadiumButton.OpenStadium treats it, e.g. 0 open 1
            // closed.
            if (go.name == "StadiumList")
                lines.Add("StadiumList: " + string.Join(" ", game.location.Select((l, i) => i + (i == 0 || l.isOpen ? " open" : " closed"))));
        }
        var lanes = EngineHost.Objects.Select(g => g.GetComponent<Waypoints.WaypointFollower>()).Where(w => w != null).Select(w => w.CurrentWaypointChunkIndex);
        // Trim drops the trailing space left when the count label is empty for a count of 1.
        var popups = EngineHost.Objects.Select(g => g.GetComponent<MoneyAnimation>()).Where(m => m != null).Select(m => (m.MoneyLabel.text + " " + m.CountLabel.text).Trim());
        lines.Add($"athletes {lanes.Count()} (lanes {string.Join(" ", lanes)}) | fans {EngineHost.Objects.Count(g => g.GetComponent<Fan>() != null)}"
            + $" | money popups [{string.Join(", ", popups)}] | cross-promo {LittleBitMore.CrossPromoStatus}");
        return string.Join(Environment.NewLine, lines);
    }

    static string Text(string name) => GameObject.Find(name)?.GetComponent<TMPro.TextMeshProUGUI>().text;
}
