/*
 * Serializable save-data containers. GameData holds money, experience, level, the current location
 * and a last time value, along with per-location athletes and fans and the bonuses with their
 * durations. AthleteData keeps a position, skin, chunk and follow index, and four rotation floats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameData
{
    public LocationInfo[] locations;

    public long Money;
    public long CurrentExp;
    public long Level;
    public bool isFirstStart;
    public int CurrentLocation;
    public long LastTime;
    public BonusData[] Bonuses;

    public List<AthleteData[]> athletes;
    public List<FanData[]> fans;

}

[Serializable]
public class AthleteData

{
    public float x;
    public float y;
    public int Skin;
    public int ChunkIndex;
    public int FollowIndex;
    public float rw;
    public float rx;
    public float ry;
    public float rz;
}


[Serializable]
public class FanData
{
    public int Skin;
    public int Cell;
}

[Serializable]
public class BonusData
{
    public BonusTicket.States Bonus;
    public float Duration;
}
