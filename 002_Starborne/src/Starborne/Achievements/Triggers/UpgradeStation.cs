/*
 * Tracks in Progress the highest station level seen in StationUpgraded actions.
 */
namespace Starborne.Achievements.Triggers {
	using System;
	using Actions;
	using Players.Profile;

	public class UpgradeStation : ASingleTrigger {
		public UpgradeStation() {}
		public UpgradeStation(UpgradeStation other) : base(other) {}
		public UpgradeStation(byte id, int needed) : base(id, needed) {}

		public override AAchievementTrigger GetCopy() => new UpgradeStation(this);

		public override bool Trigger(object context, PlayerProfile profile) {
			if(!Completed) {
				var action = context as StationUpgraded;
				// Station is fetched from StationManager by StationId, and only a level above
				// Progress updates it.
				if(action != null && action.Station.Level > Progress) {
					Progress = action.Station.Level;
					CheckIfCompleted();
					return true;
				}
			}
			return false;
		}

		public override string ToString() {
			// add 1 to needed to start count at 2
			var lvl = Needed + 1;
			// Needed 4 is shown as "Upgrade a station to level 5."
			return string.Format("Upgrade a station to level {0}.", lvl);
		}
	}
}
