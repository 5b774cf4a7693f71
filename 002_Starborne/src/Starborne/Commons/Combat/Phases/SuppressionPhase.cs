using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.Units;

namespace Starborne.Commons.Combat.Phases
{
    /// <summary>
    /// Both sides pin down enemy ships: suppressed ships do not fire until they recover. Missile
    /// batteries add their suppression to the defenders', and routers make the suppression they
    /// cause last longer.
    /// </summary>
    public class SuppressionPhase : ACombatPhase
    {
        public override CombatPhaseType Type => CombatPhaseType.Suppression;

        /// <summary>
        /// Skipped when no one can suppress.
        /// </summary>
        public override bool ShouldSkip(CombatState state)
        {
            if (base.ShouldSkip(state)) { return true; }

            return !state.AttackingSuppressors.Any() && !state.DefendingSuppressors.Any() && state.MissileBatterySuppressionFirepower <= 0;
        }

        protected override void Process(CombatState state)
        {
            // Suppressors recover while their firepower is read; every other unit recovers here.
            foreach (var unit in state.Attackers.Except(state.AttackingSuppressors)) { unit.RecoverFromSuppression(); }
            foreach (var unit in state.Defenders.Except(state.DefendingSuppressors)) { unit.RecoverFromSuppression(); }

            state.UpdateAttackerSuppressionFirepower();
            state.UpdateDefenderSuppressionFirepower();

            AttackerAttributes[Attrib.UNIT_SUPPRESSION_FIREPOWER] = state.TotalAttackerSuppressionFirepower;
            DefenderAttributes[Attrib.UNIT_SUPPRESSION_FIREPOWER] = state.TotalDefenderSuppressionFirepower;

            // Both sides fire at once, so both side totals are taken before either is hit.
            double attackerHitPoints = state.TotalAttackerHitPoints;
            double defenderHitPoints = state.TotalDefenderHitPoints;

            Suppress(state.Defenders, state.TotalAttackerSuppressionFirepower, defenderHitPoints, state.AttackingRouters);
            Suppress(state.Attackers, state.TotalDefenderSuppressionFirepower, attackerHitPoints, state.DefendingRouters);
        }

        /// <summary>
        /// Newly suppressed ships stay so for their own suppressed duration plus the longest
        /// extension of an enemy router still fighting.
        /// </summary>
        private static void Suppress(List<ACombatUnit> targets, double suppression, double sideHitPoints, List<ACombatUnit> enemyRouters)
        {
            if (suppression <= 0) { return; }

            int extraRounds = enemyRouters
                .Where(router => router.CountActive > 0)
                .Select(router => router.EnemySuppressionDurationModifier)
                .DefaultIfEmpty(0)
                .Max();

            foreach (var unit in targets)
            {
                unit.DealSuppressionDamage(suppression, sideHitPoints);
                if (unit.RoundSuppressed > 0)
                {
                    unit.RoundsRemainingSuppressed = Math.Max(unit.RoundsRemainingSuppressed, unit.SuppressionDurationModifier + extraRounds);
                }
            }
        }
    }
}
