/*
 * Notable battle reported as a TopRecentBattle point of interest. The constructor forwards all
 * combat details unchanged to NotableBattle, so only the Type override sets it apart.
 */
using Prosper;
using Prosper.Commons.Entities.Messages;
using Starborne.Commons.Entities.PointsOfInterest;

namespace Starborne.Shared.Commons.Entities.PointsOfInterest
{
    public class TopRecentBattle : NotableBattle
    {
        public TopRecentBattle ( int combatId, HexIndex position,
                                 CombatResultType result, string attackerName, string defenderName,
                                 int totalShips, int totalCost, int totalXp )
            : base( combatId, position, result, attackerName, defenderName, totalShips, totalCost, totalXp )
        {
        }

        public override PointOfInterestType Type
        {
            get { return PointOfInterestType.TopRecentBattle; }
        }
    }
}
