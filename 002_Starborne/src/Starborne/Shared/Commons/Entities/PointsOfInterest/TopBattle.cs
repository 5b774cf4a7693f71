/*
 * Notable battle reported as a TopBattle point of interest. The constructor passes every combat
 * detail unchanged to NotableBattle, and only the reported Type differs.
 */
using Prosper;
using Prosper.Commons.Entities.Messages;
using Starborne.Commons.Entities.PointsOfInterest;

namespace Starborne.Shared.Commons.Entities.PointsOfInterest
{
    public class TopBattle : NotableBattle
    {
        public TopBattle ( int combatId, HexIndex position,
                           CombatResultType result, string attackerName, string defenderName,
                           int totalShips, int totalCost, int totalXp )
            : base( combatId, position, result, attackerName, defenderName, totalShips, totalCost, totalXp )
        {
        }

        public override PointOfInterestType Type
        {
            get { return PointOfInterestType.TopBattle; }
        }
    }
}
