/// <summary>
/// Repairs saves from an older build: money that came back below zero (an overflowed long) is set to
/// the level-up money of the saved level. Other saves are left as they are.
/// </summary>
public static class FixBugUpdate
{
    public static void FixMoney(int level, LocationInfo[] locations)
    {
        if (GameInfo.current.Money < 0)
        {
            GameInfo.current.Money = GameInfo.current.LevelUpMoney;
        }
    }
}
