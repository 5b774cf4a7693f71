/*
 * Byte-backed ranking enums: what is ranked, over which time window, and whether empires or
 * alliances are ranked in total or weekly. Each enum also accepts alternate spellings as aliases.
 */
using Starborne.GameRules.Units;

namespace Starborne.Commons.ClientObjects.Rankings
{
    public enum RankingCategory : byte
    {
        /// <summary>
        /// Points starts at 1, so a zero byte matches no category; the remaining categories count
        /// up to StrategicPoints at 7.
        /// </summary>
        Points = 1,
        Loot,
        Missions,
        Claim,
        AttackUnitCost,
        DefenseUnitCost,
        StrategicPoints,
        POINTS = Points,
        LOOT = Loot,
        Loots = Loot,
        MISSIONS = Missions,
        CLAIMS = Claim,
        Claims = Claim,
        ATTACK = AttackUnitCost,
        Wars = AttackUnitCost,
        DEFENCE = DefenseUnitCost,
        Defenses = DefenseUnitCost,
        STRATEGIC_POINTS = StrategicPoints,
        Pmis = StrategicPoints
    }

    public enum RankingState : byte
    {
        /// <summary>
        /// RightNow starts at 1 and LastMonth is 3; zero has no name.
        /// </summary>
        RightNow = 1,
        LastWeek,
        LastMonth
    }

    public enum RankingType : byte
    {
        /// <summary>
        /// None is 0 and is also named INVALID_TYPE; Points here equals EmpiresTotal (1) and is
        /// unrelated to RankingCategory.Points.
        /// </summary>
        None,
        EmpiresTotal,
        EmpiresWeekly,
        AlliancesTotal,
        AlliancesWeekly,
        INVALID_TYPE = None,
        Points = EmpiresTotal,
        PLAYER_TOTAL = EmpiresTotal,
        Total_Empires = EmpiresTotal,
        PLAYER_WEEKLY = EmpiresWeekly,
        Weekly_Empires = EmpiresWeekly,
        ALLIANCE_TOTAL = AlliancesTotal,
        Total_Alliances = AlliancesTotal,
        ALLIANCE_WEEKLY = AlliancesWeekly,
        Weekly_Alliances = AlliancesWeekly
    }
}
