using Starborne.GameRules.Units;

namespace Starborne.Commons.ClientObjects.Rankings
{
    /// <summary>
    /// Starts at 1, so a zero byte names no category.
    /// </summary>
    public enum RankingCategory : byte
    {
        Points = 1,
        Loot,
        Missions,
        Claim,
        AttackUnitCost,
        DefenseUnitCost,
        StrategicPoints
    }

    /// <summary>
    /// Starts at 1 like RankingCategory.
    /// </summary>
    public enum RankingState : byte
    {
        RightNow = 1,
        LastWeek,
        LastMonth
    }

    /// <summary>
    /// None is 0, marking no ranking chosen.
    /// </summary>
    public enum RankingType : byte
    {
        None,
        EmpiresTotal,
        EmpiresWeekly,
        AlliancesTotal,
        AlliancesWeekly
    }
}
