using Prosper;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.Structures;

namespace Starborne.Commons.Combat.Phases
{
    /// <summary>
    /// The main exchange of fire: attackers fire their offense firepower, defenders their defense
    /// firepower, and capital firepower of each side hits the other side's capital ships. An
    /// outpost's hit points take their share of the attackers' fire.
    /// </summary>
    public class EngagementPhase : ACombatPhase
    {
        public override CombatPhaseType Type => CombatPhaseType.Engagement;

        protected override void Process(CombatState state)
        {
            state.UpdateAttackerEngagementFirepower();
            state.UpdateDefenderEngagementFirepower();

            AttackerAttributes[Attrib.UNIT_OFFENSE_FIREPOWER] = state.TotalAttackerOffenseFirepower;
            AttackerAttributes[Attrib.UNIT_CAPITAL_FIREPOWER] = state.TotalAttackerCapitalFirepower;
            DefenderAttributes[Attrib.UNIT_DEFENSIVE_FIREPOWER] = state.TotalDefenderDefenseFirepower;
            DefenderAttributes[Attrib.UNIT_CAPITAL_FIREPOWER] = state.TotalDefenderCapitalFirepower;

            // Both sides fire at once: hit points and active ships are counted before either side
            // is hit.
            double attackerHitPoints = state.TotalAttackerHitPoints;
            double defenderHitPoints = state.TotalDefenderHitPoints;
            int activeAttackers = CountActive(state.Attackers);
            int activeDefenders = CountActive(state.Defenders);

            foreach (var defender in state.Defenders)
            {
                defender.DealRegularDamage(state.TotalAttackerOffenseFirepower, state.TotalAttackerCapitalFirepower, defenderHitPoints, activeAttackers);
            }

            foreach (var attacker in state.Attackers)
            {
                attacker.DealRegularDamage(state.TotalDefenderDefenseFirepower, state.TotalDefenderCapitalFirepower, attackerHitPoints, activeDefenders);
            }

            var outpost = state.CombatStructure as OutpostCombatStructure;
            if (outpost != null && defenderHitPoints > 0)
            {
                outpost.DealDamage(state.TotalAttackerOffenseFirepower * outpost.SoakingHitPoints / defenderHitPoints);
            }
        }
    }
}
