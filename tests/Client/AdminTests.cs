using System;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Example;
using GameServerStandIn;
using Prosper;
using Prosper.Board;
using Prosper.UI;
using Prosper.UI.Popup;
using Starborne.Client.Assets.Code.Systems.UI;
using Starborne.Client.Handlers;
using Xunit;
using static Tests.Client.ProgramFixture;

namespace Tests.Client
{
	/// <summary>
	/// The game master's tools in the game scene as the start program builds it: an account the
	/// web service names a game master joins through the Join as Game Master button; the admin
	/// panel's grants and the chat's announcement, answered by the game-server stand-in.
	/// </summary>
	[Collection("Engine")]
	public class AdminTests : IDisposable
	{
		private const string Email = "nova@example.org";

		private readonly World _world = new World { ServerId = Guid.NewGuid() };
		private readonly ProgramFixture _program;

		public AdminTests()
		{
			_program = new ProgramFixture(_world);
			_program.WebService.GameMasters.Add(Email);
			Play(new User(User.SignUpSignInAndJoin(Email, "secret-1", "Nova")));
			Play(new User(User.LeaveGame()));
			Play(new User(User.JoinAsGameMaster()));
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		/// <summary>
		/// With the capital's cell selected, 500 metal typed into the admin panel and Produce
		/// pressed: the capital's store holds 500 more, in the world and in the client.
		/// </summary>
		[Fact]
		public void TheAdminPanelsGrantReachesTheSelectedStation()
		{
			var capital = StationHandler.Instance.GetStation(World.StationId);
			var metal = _world.StationResources.Metals;
			CellSelector.SelectCell(Cell.At(capital.Position));
			UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ToggleAdminPanel();
			var admin = Shown<AdminPanel>();
			admin.MetalCount.text = "500";
			admin.Produce();
			Frames(() => capital.ResourceHandler.ResourcesLastUpdated[ResourceType.Metal] == metal + 500);
			CellSelector.DeselectCell();

			Assert.Equal(metal + 500, _world.StationResources.Metals);
		}

		/// <summary>
		/// The chat's /announcement comes back to the game's clients as the admin message.
		/// </summary>
		[Fact]
		public void AnAnnouncementInTheChatComesBackAsTheAdminMessage()
		{
			var chat = UnityEngine.Object.FindObjectOfType<ChatPanelPresenter>();
			chat.View.ChatInputField.text = "/announcement Server restarts at dawn.";
			chat.OnClickSend();

			Assert.Equal("ATTENTION \n\nServer restarts at dawn.", Shown<GenericInfo>().ContentLabel.text);
		}
	}
}
