/*
 * Records the acting player's old and new positions within one ranking category.
 */
namespace Starborne.Achievements.Actions {
	using Commons.ClientObjects.Rankings;

	public class RankingChanged : APlayerAction {
		public RankingCategory Category { get; set; }
		public int OldPosition { get; set; }
		public int NewPosition { get; set; }
	}
}
