/*
 * Counts OutpostUpgraded actions whose outpost type equals the trigger's Type, with one
 * AddProgress per match.
 */
namespace Starborne.Achievements.Triggers {
	using Actions;
	using Players.Profile;
	using Prosper.Entities.Outposts;
	using DravaRix;

	public class UpgradeOutpostOfType : AOutpostTrigger {
		public UpgradeOutpostOfType(){}

		public UpgradeOutpostOfType(UpgradeOutpostOfType other) : base(other) {}

		public UpgradeOutpostOfType(byte id, OutpostType type, int needed) : base(id, type, needed) {}

		public override AAchievementTrigger GetCopy() => new UpgradeOutpostOfType(this);

		public override bool Trigger(object context, PlayerProfile profile) {
			if(!Completed) {
				var action = context as OutpostUpgraded;
				// The type compared is the action's own Type field, not the resolved Outpost, and
				// every other case falls through to false.
				if(action != null && action.Type == Type) {
					AddProgress();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Single-item goals use GetIndefiniteArticle on the definition name, and larger goals
		/// print Needed.
		/// </summary>
		public override string ToString() => string.Format("Upgrade {0} {1}.", Needed > 1 ? Needed.ToString() : XString.GetIndefiniteArticle(GetDefinition().Name), XString.Inflect(GetDefinition().Name, Needed));
	}
}
