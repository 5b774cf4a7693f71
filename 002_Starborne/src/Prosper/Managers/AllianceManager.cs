/*
 * Routes alliance lookups and membership actions to one static IAllianceHandler. AssignHandler
 * must run first: every call through the Handler property throws ArgumentException while none is
 * set, and ReleaseHandler clears it only when given the handler now assigned. Player-level queries
 * build on the empire lookup, finding a player's alliance through the empire that EmpireManager
 * reports as ruled by that player.
 */
using System;
using System.Collections.Generic;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;

namespace Prosper.Managers
{
	public sealed class AllianceManager
	{
		private static IAllianceHandler _handler;

		static IAllianceHandler Handler
		{
			get
			{
				if(_handler == null)
					throw new ArgumentException("AllianceManager: No handler assigned!");
				return _handler;
			}
		}

		public static void AssignHandler(IAllianceHandler handler)
		{
			_handler = handler;
		}

		public static void ReleaseHandler(IAllianceHandler handler)
		{
			if (_handler == handler)
				AssignHandler(null);
		}

		#region Accessors & Mutators
		public static IEnumerable<Alliance> GetAll()
		{
			return Handler.GetAll();
		}

		public static Alliance GetAlliance(int id)
		{
			return Handler.Get(id);
		}

		public static Alliance GetAllianceFor(Empire empire)
		{
			return Handler.GetAllianceFor(empire);
		}

		/// <summary>
		/// Returns null without asking the handler when the player has no empire; otherwise looks
		/// up the alliance of the empire they rule.
		/// </summary>
		public static Alliance GetAllianceForPlayer(Player player)
		{
			if (player.Empire == null)
				return null;
			return GetAllianceFor(EmpireManager.RuledBy(player));
		}

		public static void LeaveAlliance(Player playerLeaving)
		{
			Handler.LeaveAlliance(playerLeaving);
		}

		public static void KickMember(Player kicking, Player kicked)
		{
			Handler.KickMember(kicking, kicked);
		}

		/// <summary>
		/// A player outside any alliance has no permissions, so this returns false instead of
		/// asking an alliance.
		/// </summary>
		public static bool HasPlayerPermission(Player player, AllianceMemberPermission permission)
		{
			Alliance alliance = GetAllianceForPlayer(player);
			return alliance == null ? false : alliance.HasPlayerPermission(player, permission);
		}

		public static Alliance WithName(string allianceName)
		{
			return Handler.WithName(allianceName);
		}

        #endregion
	}
}
