using System;

/// <summary>
/// One stadium's upgrade levels, the level that opens it and whether it is open; saved with GameData.
/// </summary>
[Serializable]
public struct LocationInfo
{
    public long PriceLevel;
    public long SpeedLevel;
    public long AthleteLevel;
    public long FansLevel;
    public long AvailableLevel;
    public bool isOpen;
}
