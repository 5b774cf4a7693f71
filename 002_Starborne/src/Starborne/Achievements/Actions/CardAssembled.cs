/*
 * Marker card actions, each reusing ACardAction's lazy card lookup by CardId.
 */
namespace Starborne.Achievements.Actions {
	public class CardAssembled : ACardAction {}
	public class CardDisassembled : ACardAction {}
	public class CardDetached : ACardAction {}
}
