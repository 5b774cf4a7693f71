using System;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Prosper;

namespace Assets.Code
{
	public static class UnitMoveHelper
	{
		/// <summary>
		/// This is cached lazily, so the method-group conversion allocates a delegate only once.
		/// </summary>
		private static Action<IBoxedAction> _executeMoveAction;

		public static Formation SelectedFormation => UnitSelectionHandler.Formation;

		// this is not allocation-free because passing in a method group still creates a delegate
		// but at least this only has to happen before we issue a move order
		public static IBoxedAction GetMoveAction(Action a)
		{
			var box = ActionBoxer.Box(a);
			return GetMoveAction(box);
		}

		// this is allocation-free, so long as parameter is a struct
		public static IBoxedAction GetMoveAction<T>(Action<T> a, T param)
		{
			var box = ActionBoxer.Box(a, param);
			return GetMoveAction(box);
		}

		// this is allocation-free, so long as parameter is a struct
		public static IBoxedAction GetMoveAction<T1, T2>(Action<T1, T2> a, T1 param1, T2 param2)
		{
			var box = ActionBoxer.Box(a, param1, param2);
			return GetMoveAction(box);
		}

		// this is allocation-free, so long as parameter is a struct
		public static IBoxedAction GetMoveAction<T1, T2, T3>(Action<T1, T2, T3> a, T1 param1, T2 param2, T3 param3)
		{
			var box = ActionBoxer.Box(a, param1, param2, param3);
			return GetMoveAction(box);
		}

		// this is allocation-free, so long as moveAction is the result of a previous call to ActionBoxer.Box(...)
		public static IBoxedAction GetMoveAction(IBoxedAction moveAction)
		{
			// don't cache unless needed.
			if (_executeMoveAction == null)
				_executeMoveAction = ExecuteMoveAction;

			// The move is wrapped so that the supply check runs when the box executes, not now.
			return ActionBoxer.Box(_executeMoveAction, moveAction);
		}

		// do not call this directly, use GetMoveAction() instead
		public static void ExecuteMoveAction(IBoxedAction boxedAction)
		{
			// if any ships are out of supply...
			if (SelectedFormation.Any(f => f.Station.IsOutOfSupply))
			{
				// The localized text takes the formation speed as its {0} argument.
				string msg = string.Format("fleet_movement_oos_warning".Loc(), SelectedFormation.Speed);
				SingletonMonoBehaviour<UI_PanelManager>.Instance.Show<GenericDialog>().Setup(msg, "Confirm", "Cancel", boxedAction.Execute, SingletonMonoBehaviour<UI_PanelManager>.Instance.DismissCurrentDialog);
			}
			else
			{
				boxedAction.Execute();
			}
		}
	}
}
