using System;
using UnityEngine;

/// <summary>
/// The daily bonus calendar: the day to collect next (1 to begin with) and when the last reward was
/// taken.
/// </summary>
public static class DailyBonusSaver
{
    public static int GetDay()
    {
        return PlayerPrefs.GetInt("DailyBonus_Day", 1);
    }

    public static void SetDay(int day)
    {
        PlayerPrefs.SetInt("DailyBonus_Day", day);
        PlayerPrefs.Save();
    }

    public static DateTimeOffset LastRewardPickTime
    {
        get { return DateTimeOffset.FromUnixTimeSeconds(long.Parse(PlayerPrefs.GetString("DailyBonus_LastPick", "0"))); }
        set
        {
            PlayerPrefs.SetString("DailyBonus_LastPick", value.ToUnixTimeSeconds().ToString());
            PlayerPrefs.Save();
        }
    }
}
