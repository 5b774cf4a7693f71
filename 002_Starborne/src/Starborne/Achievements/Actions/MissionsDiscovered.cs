/*
 * Discovery actions, each holding the detected outposts or missions as a sequence.
 */
namespace Starborne.Achievements.Actions {
	using System.Collections.Generic;
	using Prosper.Entities.Outposts;
	using Prosper.GameEvents;

	public class OutpostDiscovered : APlayerAction {
		public IEnumerable<ObservedOutpost> Detected { get; set; }
	}
	public class MissionsDiscovered : APlayerAction {
		public IEnumerable<Mission> Detected { get; set; }
	}
}
