using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.ClientModel.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels;
using Prosper;
using Prosper.Board;
using Prosper.UI;
using Starborne.Client.ContextHandling;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The cell's right-click menu: built by the handlers registered for cells, its entries sent to
	/// the game-server stand-in, frames run by the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class ContextMenuTests : IDisposable
	{
		private readonly GameServerFixture _game = new GameServerFixture();
		// The boot scene's panel manager, whose panels the station's entries open.
		private readonly GameObject _root = new GameObject("Services", typeof(Assets.UI_Resources.UI_Scripts.UI_PanelManager));

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_root);
			_game.Dispose();
			DebugDetails.Toggle(false);
		}

		private void Frames()
		{
			_game.Frames();
		}

		[Fact]
		public void ARightClickedCellGetsTheEntriesOfItsHandlersAndAnEntrySendsItsOperation()
		{
			MapLoader.Load();
			DebugDetails.Toggle(true);
			var cellHandler = _root.AddComponent<CellContextHandler>();
			var debugHandler = _root.AddComponent<DebugContextHandler>();
			var answers = new List<string>();
			NetworkRelay.AddListener(OperationCode.Disconnect, response => answers.Add(response.DebugMessage));
			try
			{
				var cell = Cell.At(HexIndex.Zero);
				CellSelector.SelectCell(cell);
				// What CellMenuHandler.OpenMenuAt builds for the right-clicked cell.
				var context = new ContextObject();
				ContextManager.UpdateContext(cell, context);

				// Handlers add their sections in the order they registered: the cell's own entries,
				// then the DEBUG submenu, which always ends with Disconnect.
				var items = context.Items.ToList();
				Assert.Contains("Link (0,0)", items);
				Assert.Equal("DEBUG/Disconnect", items.Last());

				context.OnItemSelect("DEBUG/Disconnect");
				Frames();

				Assert.Equal(new[] { "The stand-in server does not keep Disconnect." }, answers);
			}
			finally
			{
				ContextManager.UnregisterHandler<Cell>(cellHandler);
				ContextManager.UnregisterHandler<Cell>(debugHandler);
				CellSelector.DeselectCell();
			}
		}
	}
}
