using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.UI;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.Board;
using Prosper.Commons.Managers;
using Prosper.UI;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The board of the Game scene as the start program builds it, once the user has joined: a
	/// click on a hex where the camera shows it selects the cell and shows its contents, a right
	/// click opens its menu, whose entries the cell, trade and operative handlers add.
	/// </summary>
	[Collection("Engine")]
	public class ContextMenuTests : IDisposable
	{
		private readonly ProgramFixture _program;
		private readonly HexIndex _capital;
		private readonly HexIndex _rigelStation;
		private readonly HexIndex _rigelPost;

		public ContextMenuTests()
		{
			// The commander made beforehand, so the hexes around its capital are known: its trade
			// post, and another commander's station and trade post.
			var world = new World { ServerId = Guid.NewGuid() };
			world.CreatePlayer("Vega");
			_capital = world.StationPosition;
			_rigelStation = new HexIndex(_capital.Q + 4, _capital.R);
			_rigelPost = new HexIndex(_capital.Q + 4, _capital.R + 1);
			world.AddTradePost(World.StationId, new HexIndex(_capital.Q, _capital.R + 1));
			world.AddTradePost(world.AddStationOf(world.AddCommander("Rigel").Id, _rigelStation, "Rigel Prime"), _rigelPost);
			_program = new ProgramFixture(world);
			ProgramFixture.Play(new User(User.SignUpSignInAndJoin("vega@example.com", "secret-1", "Vega")));
			// The camera glides to the capital.
			ProgramFixture.Frames(100);
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		/// <summary>
		/// The open menu's entry with the label, or the entry of its submenu after the pointer
		/// enters the submenu's entry ("Owner/See Owner").
		/// </summary>
		private static VerticalMenuElement Entry(string path)
		{
			Assert.True(CellMenuHandler.Instance.IsOpen());
			var menu = CellMenuHandler.Instance.MenuPresenter.View;
			VerticalMenuElement entry = null;
			foreach (var label in path.Split('/'))
			{
				if (entry != null)
				{
					entry.OnPointerEnter(null);
					menu = menu.ChildMenu;
				}
				var items = menu.ChildViewElements.OfType<VerticalMenuElement>().ToList();
				entry = items.SingleOrDefault(item => item.ItemText.text.StartsWith(label));
				Assert.True(entry != null, $"not one '{label}' in [{string.Join(", ", items.Select(item => item.ItemText.text))}]");
			}
			return entry;
		}

		[Fact]
		public void AClickedCellShowsItsContentsAndItsMenuSeesTheOwnerDropsTheClaimAndLinksToChat()
		{
			ProgramFixture.ClickHex(_capital);

			Assert.Equal(_capital, CellSelector.SelectedCell.Position);
			var contents = UnityEngine.Object.FindObjectOfType<CellContentPanelPresenter>();
			Assert.True(contents.gameObject.activeInHierarchy);
			Assert.Equal("Vega's Capital", contents.GetComponentInChildren<ActiveStationPanel>().StationNameLabel.text);

			// A hex beside the capital is the player's by its claim, with no structure on it.
			var beside = new HexIndex(_capital.Q + 1, _capital.R);
			ProgramFixture.ClickHex(beside, PointerEventData.InputButton.Right);
			Entry("Owner/See Owner").Button.onClick.Invoke();
			Assert.True(ProgramFixture.Shown<ProfileWindow>() != null);

			ProgramFixture.ClickHex(beside, PointerEventData.InputButton.Right);
			Entry("Drop Claim").Button.onClick.Invoke();
			ProgramFixture.Frames(() => ClaimManager.At(beside).IsReclaimableBy(PlayerManager.Me));
			Assert.False(CellMenuHandler.Instance.IsOpen());
			Assert.Equal(new[] { beside }, _program.World.HexesDropped);

			// Dropped, the hex offers the claim back.
			ProgramFixture.ClickHex(beside, PointerEventData.InputButton.Right);
			Entry("Reclaim");
			Entry("Link").Button.onClick.Invoke();
			Assert.Contains($"[{beside.Q},{beside.R}]", ChatPanelPresenter.Instance.View.ChatInputField.text);
		}

		[Fact]
		public void AnotherCommandersTradePostTakesATradeAndHisStationOffersCovertOperatives()
		{
			// The wheel turned back until Rigel's hexes are on screen; from the capital, whose trade
			// post trades.
			Input.SetAxis("Mouse ScrollWheel", -1);
			ProgramFixture.Frames(10);
			Input.SetAxis("Mouse ScrollWheel", 0);
			ProgramFixture.Frames(100);
			ProgramFixture.ClickHex(_capital);

			ProgramFixture.ClickHex(_rigelPost, PointerEventData.InputButton.Right);
			Entry("Trade").Button.onClick.Invoke();
			ProgramFixture.Frames(() => MovementEventHandler.Instance.GetMovementEventsTo(_rigelPost).Any());
			Assert.Equal(MovementType.Trade, MovementEventHandler.Instance.GetMovementEventsTo(_rigelPost).Single().Type);

			// No operatives yet: the spy entry is there but cannot be clicked; a fake assault goes
			// from the selected station at a speed of the user's.
			ProgramFixture.ClickHex(_rigelStation, PointerEventData.InputButton.Right);
			Assert.False(Entry("Covert Operatives/Spy").Button.interactable);
			Entry("Covert Operatives/Fake assault:/8 hexes per hour");
		}
	}
}
