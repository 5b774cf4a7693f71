namespace Starborne.Achievements.Actions {
	using Commons.Events;
	using Commons.Events.Movers;
	using Prosper;
	using Prosper.Entities.Outposts;
	using Prosper.Managers;

	/// <summary>
	/// Outpost changes complete as movements; the outpost is looked up by OutpostId.
	/// </summary>
	public abstract class AOutpostUpgradeComplete : MovementCompleted {
		private Outpost _outpost;
		
		/// <summary>
		/// Type of the constructed outpost.
		/// </summary>
		public OutpostType Type { get; set; }
		
		/// <summary>
		/// ID of the outpost.
		/// </summary>
		public int OutpostId { get; set; }
		
		/// <summary>
		/// Resolved on first access and cached while the result is non-null.
		/// </summary>
		public Outpost Outpost => _outpost == null ? _outpost = OutpostManager.WithId(OutpostId) : _outpost;
	}

	public class OutpostConstructed : AOutpostUpgradeComplete {
		/// <summary>
		/// Amount of resources spent on construction.
		/// </summary>
		public DynamicResource Cost { get; set; }
	}
	public class OutpostRepaired : AOutpostUpgradeComplete {
		/// <summary>
		/// Amount of resources spent on the repair.
		/// </summary>
		public DynamicResource Cost { get; set; }
	}
	/// <summary>
	/// Upgrade triggers read Outpost.Level from here, so the lookup must see the new level.
	/// </summary>
	public class OutpostUpgraded : AOutpostUpgradeComplete {
		/// <summary>
		/// Data about the resources and cards sent.
		/// </summary>
		public CardLoad Materials { get; set; }

		public DynamicResource Cost { get; set; }
	}
	/// <summary>
	/// Downgrade and recycle carry a refund instead of a cost.
	/// </summary>
	public class OutpostDowngraded : AOutpostUpgradeComplete {
		/// <summary>
		/// Amount refunded after demolishing.
		/// </summary>
		public DynamicResource Refund { get; set; }
	}
	public class OutpostRecycled : AOutpostUpgradeComplete {
		/// <summary>
		/// Amount refunded after demolishing.
		/// </summary>
		public DynamicResource Refund { get; set; }
	}
}
