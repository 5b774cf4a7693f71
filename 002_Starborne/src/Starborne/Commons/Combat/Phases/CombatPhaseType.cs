/*
 * Four combat phases numbered 0–3, with three alias names sharing those values.
 */
namespace Starborne.Commons.Combat.Phases
{
	public enum CombatPhaseType { Staging, Suppression, Engagement, Bombardment, Assessment = Staging, PlayerAttack = Engagement, PlayerRetaliation = Bombardment }
}
