/*
 * Static facade that forwards movement-event queries (by id, by hex location, origin, destination,
 * owner, or all) to the one handler registered through AssignHandler. That handler sits in a
 * single static field shared by every caller, so one must be assigned before any query. Until
 * then, or after release, each forwarding call dereferences null and throws.
 */
using System.Collections.Generic;
using Starborne.Commons.Events;
using Starborne.Commons.Managers.Handlers;
using Prosper;

namespace Starborne.Commons.Managers.Events
{
	public static class MovementEventManager
	{
		private static IMovementEventHandler _handler;

		/// <summary>
		/// Assigns a <see cref="IMovementEventHandler"/> to this manager to enable call forwarding.
		/// </summary>
		public static void AssignHandler(IMovementEventHandler handler)
		{
			_handler = handler;
		}

		/// <summary>
		/// Releases the <see cref="IMovementEventHandler"/> when it matches the provided instance.
		/// </summary>
		public static void ReleaseHandler(IMovementEventHandler handler)
		{
			// Reference comparison, so a handler that has already been replaced by a newer
			// registration cannot clear its successor.
			if (_handler == handler)
				AssignHandler(null);
		}

		#region Forwarding

		public static MovementEvent GetMovementEventWithId(int id)
		{
			return _handler.GetMovementEventWithId(id);
		}

		public static IEnumerable<MovementEvent> GetMovementEventsAt(HexIndex hex)
		{
			return _handler.GetMovementEventsAt(hex);
		}

		public static IEnumerable<MovementEvent> GetMovementEventsFrom(HexIndex hex)
		{
			return _handler.GetMovementEventsFrom(hex);
		}

		public static IEnumerable<MovementEvent> GetMovementEventsTo(HexIndex hex)
		{
			return _handler.GetMovementEventsTo(hex);
		}

		public static IEnumerable<MovementEvent> GetMovementEventsOwnedBy(Player player)
		{
			return _handler.GetMovementEventsOwnedBy(player);
		}

		public static IEnumerable<MovementEvent> GetAllMovements()
		{
			return _handler.GetAllMovements();
		}

		#endregion
	}
}
