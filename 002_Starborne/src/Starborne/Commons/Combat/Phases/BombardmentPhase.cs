using System.Linq;
using Prosper;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.Structures;

namespace Starborne.Commons.Combat.Phases
{
    /// <summary>
    /// Attacking bombarders fire on the structure itself and bombers drop their bombs on the
    /// buildings they target, while defending bombarders and navy base gunships fire back at the
    /// attacking bombarders.
    /// </summary>
    public class BombardmentPhase : ACombatPhase
    {
        public override CombatPhaseType Type => CombatPhaseType.Bombardment;

        /// <summary>
        /// Runs even when no defenders are left, as long as an attacking bombarder or bomber still
        /// has active ships.
        /// </summary>
        public override bool ShouldSkip(CombatState state)
        {
            if (state.ComputedTotalAttackerHitPoints <= 0) { return true; }

            return !state.AttackingBombarders.Any(unit => unit.CountActive > 0) && !state.AttackingBombers.Any(unit => unit.CountActive > 0);
        }

        protected override void Process(CombatState state)
        {
            state.UpdateAttackerBombardmentFirepower();
            state.UpdateDefenderBombardmentFirepower();

            AttackerAttributes[Attrib.UNIT_BOMBARDMENT_FIREPOWER] = state.TotalAttackerBombardmentFirepower;
            AttackerAttributes[Attrib.UNIT_BOMB] = state.AttackingBombers.Sum(bomber => bomber.BombingDamage);
            DefenderAttributes[Attrib.UNIT_BOMBARDMENT_FIREPOWER] = state.TotalDefenderBombardmentFirepower + state.TotalNavyBaseGunshipDamage;

            // Bombs and bombardment are taken before the return fire, since both sides fire at
            // once.
            var bombs = state.AttackingBombers.Select(bomber => new { bomber.BuildingTargetIndexes, bomber.BombingDamage }).ToList();

            var bombarders = state.AttackingBombarders;
            double bombarderHitPoints = bombarders.Sum(unit => unit.CurrentHitPoints) * state.AttackerHitPointModifier;
            int activeDefenders = CountActive(state.DefendingBombarders);
            double returnFire = state.TotalDefenderBombardmentFirepower + state.TotalNavyBaseGunshipDamage;
            foreach (var bombarder in bombarders)
            {
                bombarder.DealRegularDamage(returnFire, 0, bombarderHitPoints, activeDefenders);
            }

            var station = state.CombatStructure as StationCombatStructure;
            if (station != null)
            {
                station.DealBombardmentDamage(state.TotalAttackerBombardmentFirepower);
                foreach (var bomb in bombs)
                {
                    station.DealBombingDamage(bomb.BuildingTargetIndexes, bomb.BombingDamage);
                }
            }

            var outpost = state.CombatStructure as OutpostCombatStructure;
            if (outpost != null)
            {
                outpost.DealDamage(state.TotalAttackerBombardmentFirepower);
            }
        }
    }
}
