/*
 * Building roles numbered 0–5; Command is another name for Root (0).
 */
namespace Starborne.GameRules.Structures
{
	public enum BuildingRole { Root, General, Military, Dominion, Industry, ResourceProducer, Command = Root }
}
