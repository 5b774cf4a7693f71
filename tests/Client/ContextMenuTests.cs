using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.ClientModel.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels;
using GameServerStandIn;
using Prosper;
using Prosper.Board;
using Prosper.UI;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.ContextHandling;
using Starborne.WebCore.Common.ResponseModels;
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
		private static int _nextPort = 6300;

		private readonly World _world = new World();
		private readonly GameServer _server;
		private readonly GameObject _root;

		public ContextMenuTests()
		{
			var port = System.Threading.Interlocked.Increment(ref _nextPort);
			_server = new GameServer(_world, "127.0.0.1:" + port);
			_server.Start();
			_world.CreatePlayer("Vega");
			_root = new GameObject("Services");
			_root.AddComponent<NetworkRelay>();
			NetworkRelay.Instance.StartConnectionProcess(new ServerModel { IpAddress = "127.0.0.1", Port = port, ServerName = "Test", ServerStatus = ServerStatus.Online }, RoleType.PLAYER);
			Frames();
		}

		public void Dispose()
		{
			NetworkRelay.Instance.DisconnectPeer();
			UnityEngine.Object.DestroyImmediate(_root);
			_server.Stop();
			DebugDetails.Toggle(false);
		}

		private static void Frames(int count = 3)
		{
			for (var i = 0; i < count; i++)
			{
				EnginePlayer.Frame(0.02f);
			}
		}

		[Fact]
		public void ARightClickedCellGetsTheEntriesOfItsHandlersAndAnEntrySendsItsOperation()
		{
			MapLoader.Load();
			ClientServices.PopulateHandlers();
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
