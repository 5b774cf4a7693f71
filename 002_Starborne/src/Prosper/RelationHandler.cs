/*
 * Keeps a static map from short keys to PlayerType and a PlayerRelationChanged event that
 * TriggerPlayerRelationChanged raises only when something has subscribed.
 */
namespace Prosper
{
	using System;

	public static class RelationHandler
	{
		static RelationHandler()
		{
			_relations = new System.Collections.Generic.Dictionary<short, PlayerType>();
		}

		public static event System.Action<Player> PlayerRelationChanged;

		private static System.Collections.Generic.Dictionary<short, PlayerType> _relations;
		public static void TriggerPlayerRelationChanged(Player player)
		{
			if (PlayerRelationChanged != null)
				PlayerRelationChanged(player);
		}
	}
}
