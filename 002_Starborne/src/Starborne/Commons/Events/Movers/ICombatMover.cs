/*
 * A mover that also reports whether its combat is a raid or an assault.
 */
namespace Starborne.Commons.Events.Movers
{
	public interface ICombatMover : IMover
	{
		CombatType CombatType { get; }
	}
}
