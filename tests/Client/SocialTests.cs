using System;
using System.Collections.Generic;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.Chat;
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;
using Example;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using GameServerStandIn;
using Prosper;
using Prosper.Client.UI.Messages;
using Prosper.ClientObjects.Notifications;
using Prosper.Commons.Entities.Messages;
using Prosper.Entities.Alliances;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Rankings;
using Starborne.Client.Handlers;
using Starborne.Commons.ClientObjects.Rankings;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Client.ProgramFixture;

namespace Tests.Client
{
	/// <summary>
	/// The alliance, mail, chat, ranking and notification panels of the game scene as the start
	/// program builds it, the user's clicks calling what the buttons' listeners call, answered by
	/// the game-server stand-in (or the chat stand-in), frames run by the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class SocialTests : IDisposable
	{
		private readonly World _world = new World { ServerId = Guid.NewGuid() };
		private readonly ProgramFixture _program;
		private readonly Player _rigel;

		public SocialTests()
		{
			_rigel = _world.AddCommander("Rigel");
			_world.AddCommander("Deneb");
			_program = new ProgramFixture(_world);
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		private static UI_ButtonHelper Buttons
		{
			get { return UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>(); }
		}

		private static void Join()
		{
			Play(new User(User.SignUpSignInAndJoin("vega@example.com", "secret-1", "Vega")));
		}

		/// <summary>
		/// The alliance panel's page toggle of the type, clicked: the toggle on, and its listener.
		/// </summary>
		private static T Page<T>(AllianceSubPanelType type) where T : AAllianceSubPanel
		{
			var panel = Shown<AlliancePanel>();
			var content = panel.PageReference.SelectMany(page => page.ViewableContent).First(c => c.SubPanelType == type && c.PanelToggle.activeInHierarchy);
			content.PanelToggle.GetComponent<AlliancePageToggle>().isOn = true;
			panel.GetComponent<AlliancePanelPresenter>().OnPanelToggle(true);
			return (T)content.SubPanel;
		}

		private static void Click(Component row, string label)
		{
			row.GetComponentsInChildren<TextMeshProUGUI>().Single(text => text.text == label).GetComponentInParent<Button>().onClick.Invoke();
		}

		/// <summary>
		/// Another commander's alliance invites the account: the received invitations page lists
		/// it, and its Accept button makes the account a member, the panel then on its own alliance.
		/// </summary>
		[Fact]
		public void AnInvitationFromAnotherAllianceIsAcceptedFromTheReceivedInvitationsPage()
		{
			var band = _world.FoundAlliance(_rigel.Id, "Rigel's Band");
			Join();
			_world.InviteToAlliance(_rigel.Id, World.PlayerId);
			Buttons.ToggleAlliancePanel();
			var received = Page<ReceivedInvitePanel>(AllianceSubPanelType.ReceivedInvites);
			Frames(() => received.ListView.Items.Count == 1);
			Click(received.ListView.Items.Single(), "Accept");
			Frames(() => Shown<AlliancePanel>().ViewState == AllianceViewStateType.ViewingOwnAlliance);

			Assert.Equal(band.Id, _world.AllianceOf(World.PlayerId).Id);
			Assert.Equal(band.Id, Player.Me.Alliance().Id);
		}

		/// <summary>
		/// The new alliance form refuses a name taken under the form; a free name founds the
		/// alliance, led by the account, and the panel turns to it.
		/// </summary>
		[Fact]
		public void AnAllianceFoundedInTheFormIsLedByTheAccountAndATakenNameIsRefused()
		{
			_world.FoundAlliance(_rigel.Id, "Rigel's Band");
			Join();
			Buttons.ToggleAlliancePanel();
			var form = Page<NewAlliancePanel>(AllianceSubPanelType.NewAlliance);
			Action<string> create = name =>
			{
				form.AllianceNameInput.text = name;
				form.OnAllianceNameInputChanged(name);
				form.OnCreateAllianceClicked();
			};
			create("RIGEL'S BAND");
			Frames(() => form.ValidationErrors.text.Length > 0);
			var refused = form.ValidationErrors.text;
			create("Vega's Pact");
			Frames(() => Shown<AlliancePanel>().ViewState == AllianceViewStateType.ViewingOwnAlliance);

			Assert.Equal("An alliance of that name exists.", refused);
			Assert.Equal(World.PlayerId, _world.Alliances.Single(a => a.Name == "Vega's Pact").GetLeader().PlayerId);
			Assert.Equal("Vega's Pact", Player.Me.Alliance().Name);
		}

		/// <summary>
		/// Deneb's application, accepted on the recruitment page, makes him a member; a role
		/// created on the roles page through its input dialog and given to him takes away the chat
		/// his default role let him use.
		/// </summary>
		[Fact]
		public void AMemberAcceptedAndGivenANewRoleLosesWhatTheDefaultRoleLetHimDo()
		{
			var deneb = _world.Commanders.Single(c => c.Name == "Deneb");
			Join();
			Buttons.ToggleAlliancePanel();
			var form = Page<NewAlliancePanel>(AllianceSubPanelType.NewAlliance);
			form.AllianceNameInput.text = "Vega's Pact";
			form.OnAllianceNameInputChanged(form.AllianceNameInput.text);
			form.OnCreateAllianceClicked();
			Frames(() => Shown<AlliancePanel>().ViewState == AllianceViewStateType.ViewingOwnAlliance);
			var alliance = Player.Me.Alliance();
			var recruitment = Page<RecruitmentPanel>(AllianceSubPanelType.Recruitment);
			_world.ApplyToAlliance(deneb.Id, alliance.Id);
			Frames(() => recruitment.ApplicationListView.Items.Count == 1);
			Click(recruitment.ApplicationListView.Items.Single(), "Accept");
			Frames(() => alliance.HasPlayer(deneb.Id));
			var member = PlayerHandler.Instance.GetById(deneb.Id);
			var chatted = alliance.HasPlayerPermission(member, AllianceMemberPermission.Chat);
			Page<AllianceRolePanel>(AllianceSubPanelType.Roles).OnCreateRoleClicked();
			var dialog = Shown<GenericInputFieldDialog>();
			dialog.InputField.text = "Recruit";
			dialog.Confirm();
			Frames(() => alliance.Roles.Values.Any(role => role.Name == "Recruit"));
			// As the member row's role dialog asks for it.
			AllianceHandler.Instance.RequestSetAllianceMemberRole(member, alliance.Roles.Values.Single(role => role.Name == "Recruit"));
			Frames(() => alliance.GetRole(member).Name == "Recruit");

			Assert.True(chatted);
			Assert.False(alliance.HasPlayerPermission(member, AllianceMemberPermission.Chat));
			Assert.Equal("Recruit", _world.AllianceOf(deneb.Id).GetRole(member).Name);
		}

		/// <summary>
		/// A mail from another commander is listed in the inbox with its sender; clicking it opens
		/// its text, and the server marks it read.
		/// </summary>
		[Fact]
		public void AMailReceivedIsListedInTheInboxAndOpensMarkedRead()
		{
			Join();
			var mail = new MailMessage { Id = 1, Title = "Orders", Content = "Hold the line.", SenderName = "Rigel", TimeCreated = DateTime.UtcNow };
			_world.RecipientByMessage.Add(mail, World.PlayerId);
			Buttons.ToggleMessagePanel();
			var inbox = Shown<MessageWindow>();
			Frames(() => inbox.Container.GetComponentsInChildren<MessageItem>().Length == 1);
			var row = inbox.Container.GetComponentInChildren<MessageItem>();
			row.ReadMessage();
			var opened = Shown<ViewMailWindow>();

			Assert.Equal("Rigel", row.Sender.text);
			Assert.Equal("Hold the line.", opened.MessageContentLabel.text);
			Assert.True(mail.Read);
		}

		/// <summary>
		/// A mail written in the compose window and sent to another commander is kept for them.
		/// </summary>
		[Fact]
		public void AMailSentFromTheComposeWindowReachesItsRecipient()
		{
			Join();
			Buttons.ToggleCreateMailDialog();
			var compose = Shown<CreateMailWindow>();
			compose.RecipientInput.text = "Rigel";
			compose.TitleInput.text = "Orders";
			compose.MailContentInput.text = "Hold the rim.";
			compose.SendMail();
			Frames(() => _world.RecipientByMessage.Any(pair => pair.Key.Title == "Orders"));

			Assert.Equal(_rigel.Id, _world.RecipientByMessage.Single(pair => pair.Key.Title == "Orders").Value);
		}

		/// <summary>
		/// Another commander's chat client: it only keeps what reaches it.
		/// </summary>
		private class OtherChatUser : IChatClientListener
		{
			public void DebugReturn(DebugLevel level, string message)
			{
			}

			public void OnDisconnected()
			{
			}

			public void OnConnected()
			{
			}

			public void OnChatStateChange(ChatState state)
			{
			}

			public void OnGetMessages(string channelName, string[] senders, object[] messages)
			{
			}

			public void OnPrivateMessage(string sender, object message, string channelName)
			{
			}

			public void OnSubscribed(string[] channels, bool[] results)
			{
			}

			public void OnUnsubscribed(string[] channels)
			{
			}

			public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
			{
			}
		}

		/// <summary>
		/// The chat connects when the game has loaded and joins its default channel; a line sent
		/// there reaches the channel's other subscribers.
		/// </summary>
		[Fact]
		public void AChatLineSentReachesTheOtherSubscribersOfTheDefaultChannel()
		{
			var rigel = new ChatClient(new OtherChatUser());
			try
			{
				Join();
				var chat = UnityEngine.Object.FindObjectOfType<ChatPanelPresenter>();
				Frames(() => chat.View.ChannelContainer.GetComponentsInChildren<ChatChannelItem>().Any(tab => tab.ChannelNameId == "Global"));
				rigel.Connect(ChatSettings.Instance.AppId, "1.0", new AuthenticationValues("Rigel"));
				rigel.Service();
				rigel.Subscribe(new[] { "Global" });
				rigel.Service();
				chat.View.ChatInputField.text = "Hold the line.";
				chat.OnClickSend();
				Frames(() => { rigel.Service(); return rigel.PublicChannels["Global"].Messages.Count > 0; });

				Assert.Equal(new[] { "Vega" }, rigel.PublicChannels["Global"].Senders);
				Assert.Contains("Hold the line.", rigel.PublicChannels["Global"].Messages.Single().ToString());
			}
			finally
			{
				rigel.Disconnect();
			}
		}

		/// <summary>
		/// The rankings button lists the empires highest score first, a page of ten, the next page
		/// the rest.
		/// </summary>
		[Fact]
		public void TheRankingListsTheEmpiresHighestFirstAPageAtATime()
		{
			var n = 0;
			foreach (var commander in new[] { "Altair", "Lyra", "Mira", "Spica", "Castor", "Pollux", "Capella", "Polaris" }.Select(_world.AddCommander).Concat(_world.Commanders).ToList())
			{
				_world.EmpireScores[commander.Id] = new Dictionary<RankingCategory, int> { { RankingCategory.Points, 10 * ++n } };
			}
			Join();
			Buttons.ToggleRankingsPanel();
			var view = Shown<RankingPanel>();
			Func<string[]> rows = () => view.RowList.Cast<Transform>().Where(row => row.name.EndsWith(" (clone)")).Select(row => row.name.Replace(" (clone)", string.Empty)).ToArray();
			Frames(() => view.PageNumberLabel.text == "1/2" && rows().Length == 10);
			var first = rows();
			view.GetComponent<RankingPanelPresenter>().NextPage();
			Frames(() => view.PageNumberLabel.text == "2/2");

			Assert.Equal(_world.Commanders.OrderByDescending(c => _world.EmpireScores[c.Id][RankingCategory.Points]).First().Id.ToString(), first[0]);
			Assert.Equal(11, first.Length + rows().Length);
		}

		/// <summary>
		/// A card cache notice the server leaves for the player shows in the notification panel,
		/// counted; its dismiss button empties the panel.
		/// </summary>
		[Fact]
		public void ANotificationLeftForThePlayerIsCountedAndDismissed()
		{
			Join();
			_world.AddNotification(new CardCacheRecieved { Title = "Card cache", Message = "A card cache arrived.", CardsReceived = new List<int>() });
			var panel = UnityEngine.Object.FindObjectOfType<NotificationController>().PersistentNotificationPanel;
			Frames(() => panel.Count.text == "1");
			var item = panel.GetComponentInChildren<Prosper.Messages.UI.CardCacheRecievedItem>();
			panel.Pop();
			Frames(() => panel.Count.text == "0");

			Assert.Equal("A card cache arrived.", item.MessageLabel.text);
		}
	}
}
