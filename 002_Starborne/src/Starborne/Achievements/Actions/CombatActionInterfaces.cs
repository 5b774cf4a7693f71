namespace Starborne.Achievements.Actions
{
	/// <summary>
	/// A combat told from the attacker's side.
	/// </summary>
	public interface IAttackAction : ICombatAction
	{
	}

	/// <summary>
	/// A combat told from the defender's side.
	/// </summary>
	public interface IDefenceAction : ICombatAction
	{
	}
}
