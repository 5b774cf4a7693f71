using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.Components.Interface.Windows.StationManagement;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.Chat;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using GameServerStandIn;
using Prosper;
using Prosper.Board;
using Prosper.Client.UI.Messages;
using Prosper.Commons.Entities.Messages;
using Prosper.Entities.Alliances;
using Prosper.UI;
using Starborne.Achievements;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Rankings;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.ClientObjects.Rankings;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The alliance, mail, chat, ranking and achievement requests, sent by the client's panels and
	/// handlers, answered by the game-server stand-in (or the chat stand-in), frames run by the
	/// engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class SocialTests : IDisposable
	{
		private readonly GameServerFixture _game = new GameServerFixture("Rigel", "Deneb");

		private readonly List<GameObject> _scene = new List<GameObject>();
		private readonly List<Action> _restore = new List<Action>();

		public void Dispose()
		{
			foreach (var root in _scene)
			{
				UnityEngine.Object.DestroyImmediate(root);
			}
			_restore.ForEach(restore => restore());
			_game.Dispose();
		}

		/// <summary>
		/// The UI manager, its colour scheme a swatch for each colour as the scheme asset has it.
		/// </summary>
		private static GameObject UiManager()
		{
			var ui = Example.Scenes.Root("UI_Manager", typeof(UI_Manager)).GetComponent<UI_Manager>();
			ui.DefaultColorScheme = ScriptableObject.CreateInstance<ColorScheme>();
			foreach (var swatch in typeof(ColorScheme).GetFields().Where(field => field.FieldType == typeof(ColorSwatch)))
			{
				swatch.SetValue(ui.DefaultColorScheme, ScriptableObject.CreateInstance<ColorSwatch>());
			}
			return ui.gameObject;
		}

		/// <summary>
		/// The game scene's panel manager and panels, their headers a label and a close button as
		/// the header prefab has them, and the new-mail signal.
		/// </summary>
		private void GameScene()
		{
			var manager = new GameObject("UI_PanelManager").AddComponent<UI_PanelManager>();
			var panels = Example.Scenes.ScenePanels();
			var header = PlaceholderPrefab.Create("PanelHeader", typeof(TextMeshProUGUI), typeof(EventTrigger));
			foreach (var panel in panels.PanelPrefabs.Select(prefab => prefab.Prefab.GetComponent<PanelHeader>()).Where(panel => panel != null))
			{
				// The prefab assets are shared by every scene of the run.
				var original = panel.HeaderPrefab;
				_restore.Add(() => panel.HeaderPrefab = original);
				panel.HeaderPrefab = header;
			}
			_scene.AddRange(new[]
			{
				UiManager(),
				manager.gameObject,
				panels.SortingLayerTransforms[0].transform.parent.gameObject,
				panels.gameObject,
				UnityEngine.Object.Instantiate(PlaceholderPrefab.Create("MessageWarning", typeof(MessageWarning))),
			});
		}

		private T Panel<T>() where T : Component
		{
			var panel = UnityEngine.Object.Instantiate(PlaceholderPrefab.Create(typeof(T).Name, typeof(T)));
			_scene.Add(panel);
			return panel.GetComponent<T>();
		}

		[Fact]
		public void AnAllianceCreatedGainsTheCommanderItInvitedOnceHeAccepts()
		{
			var rigel = PlayerHandler.Instance.GetById(_game.World.Commanders.First().Id);
			var alliance = OwnAlliance();
			AllianceInvitationHandler.Instance.SendInvite(Player.Me, rigel);
			_game.Frames();
			AllianceInvitationHandler.Instance.RequestInvitesForAlliance();
			_game.Frames();
			var invitation = AllianceInvitationHandler.Instance.GetFor(rigel).Single();
			_game.World.AcceptInvitation(rigel.Id, alliance.Id);
			_game.Frames();

			Assert.Equal("Vega's Pact", alliance.Name);
			Assert.Equal(Player.Me, alliance.GetLeaderPlayer());
			Assert.Equal(alliance.Id, invitation.AllianceId);
			Assert.True(alliance.HasPlayer(rigel));
			Assert.Empty(AllianceInvitationHandler.Instance.GetFor(rigel));
		}

		[Fact]
		public void AnAllianceNameTakenIsRefusedUnderTheForm()
		{
			_game.World.FoundAlliance(_game.World.Commanders.First().Id, "Vega's Pact");
			var form = Panel<NewAlliancePanel>();
			form.Setup();
			form.AllianceNameInput.text = "VEGA'S PACT";
			form.OnAllianceNameInputChanged(form.AllianceNameInput.text);
			form.OnCreateAllianceClicked();
			_game.Frames();

			Assert.Equal("An alliance of that name exists.", form.ValidationErrors.text);
			Assert.Null(Player.Me.Alliance());
		}

		/// <summary>
		/// The account's alliance, created through the form, the commanders given joining it on
		/// their application, accepted as the application row's Accept button accepts it.
		/// </summary>
		private Prosper.Entities.Alliances.Alliance OwnAlliance(params Player[] members)
		{
			var form = Panel<NewAlliancePanel>();
			form.Setup();
			form.AllianceNameInput.text = "Vega's Pact";
			form.OnAllianceNameInputChanged(form.AllianceNameInput.text);
			form.OnCreateAllianceClicked();
			_game.Frames();
			var alliance = Player.Me.Alliance();
			foreach (var member in members)
			{
				_game.World.ApplyToAlliance(member.Id, alliance.Id);
				_game.Frames();
				AllianceHandler.Instance.RespondToApplication(member, true);
				_game.Frames();
			}
			return alliance;
		}

		/// <summary>
		/// A list's column header prefab: its label and layout.
		/// </summary>
		private static GameObject HeaderColumn()
		{
			var columnPrefab = PlaceholderPrefab.Create("Column", typeof(RectTransform), typeof(ListViewColumn), typeof(TextMeshProUGUI), typeof(LayoutElement));
			columnPrefab.GetComponent<ListViewColumn>().ColumnText = columnPrefab.GetComponent<TextMeshProUGUI>();
			columnPrefab.GetComponent<ListViewColumn>().LayoutElement = columnPrefab.GetComponent<LayoutElement>();
			return columnPrefab;
		}

		/// <summary>
		/// The application list's style: a name cell and an actions cell of two labelled buttons.
		/// </summary>
		private static Style_ListView ApplicationStyle()
		{
			var nameCell = PlaceholderPrefab.Create("NameCell", typeof(RectTransform), typeof(LayoutElement));
			new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>().transform.SetParent(nameCell.transform, false);
			var actionsCell = PlaceholderPrefab.Create("ActionsCell", typeof(RectTransform), typeof(LayoutElement));
			for (var i = 0; i < 2; i++)
			{
				var button = new GameObject("Button", typeof(RectTransform)).AddComponent<Button>();
				button.transform.SetParent(actionsCell.transform, false);
				new GameObject("Label", typeof(RectTransform)).AddComponent<TextMeshProUGUI>().transform.SetParent(button.transform, false);
			}
			var style = ScriptableObject.CreateInstance<Style_ListView>();
			style.ListViewItem = PlaceholderPrefab.Create("Row", typeof(RectTransform), typeof(AllianceApplicationListViewItem), typeof(CanvasGroup));
			style.ColumnCellPrefab = HeaderColumn();
			style.Definitions.Add(new ColumnDefinition { ColumnCode = ColumnCode.Name, ColumnStringID = "Name", ColumnTooltip = "", RowCellPrefab = nameCell, Width = 100 });
			style.Definitions.Add(new ColumnDefinition { ColumnCode = ColumnCode.Actions, ColumnStringID = "Actions", ColumnTooltip = "", RowCellPrefab = actionsCell, Width = 100 });
			return style;
		}

		[Fact]
		public void AnApplicationAcceptedByTheLeaderMakesTheApplicantAMember()
		{
			var rigel = PlayerHandler.Instance.GetById(_game.World.Commanders.First().Id);
			var alliance = OwnAlliance();
			var prefab = PlaceholderPrefab.Create("RecruitmentPanel", typeof(RecruitmentPanel));
			prefab.GetComponent<RecruitmentPanel>().ListView.StylingScheme = ScriptableObject.CreateInstance<Style_ListView>();
			prefab.GetComponent<RecruitmentPanel>().ApplicationListView.StylingScheme = ApplicationStyle();
			var recruitment = UnityEngine.Object.Instantiate(prefab).GetComponent<RecruitmentPanel>();
			_scene.Add(recruitment.gameObject);
			recruitment.Setup();
			_game.Frames();
			_game.World.ApplyToAlliance(rigel.Id, alliance.Id);
			_game.Frames();
			var row = recruitment.ApplicationListView.Items.Single();
			var applicant = row.GetComponentsInChildren<TextMeshProUGUI>().First().text;
			row.GetComponentsInChildren<Button>().Single(button => button.GetComponentInChildren<TextMeshProUGUI>().text == "Accept").onClick.Invoke();
			_game.Frames();

			Assert.Contains("Rigel", applicant);
			Assert.True(alliance.HasPlayer(rigel));
			Assert.Empty(recruitment.ApplicationListView.Items);
			Assert.Equal(alliance.Id, _game.World.AllianceOf(rigel.Id).Id);
		}

		/// <summary>
		/// Types the text into the open input dialog and confirms it; the dialog's buttons close it.
		/// </summary>
		private void Enter(string text)
		{
			var dialog = UnityEngine.Object.FindObjectOfType<GenericInputFieldDialog>();
			dialog.InputField.text = text;
			dialog.Confirm();
			UI_PanelManager.Instance.ToggleGenericInputFieldDialog();
			_game.Frames();
		}

		/// <summary>
		/// The game scene, its input dialog's field laid out and drawing its text as the dialog
		/// prefab has it.
		/// </summary>
		private void GameSceneWithInputDialog()
		{
			GameScene();
			var prefab = UnityEngine.Object.FindObjectOfType<UI_ScenePanels>().PanelPrefabs.Select(panel => panel.Prefab.GetComponent<GenericInputFieldDialog>()).First(dialog => dialog != null);
			if (!prefab.InputField.GetComponent<LayoutElement>())
			{
				prefab.InputField.gameObject.AddComponent<LayoutElement>();
				var text = new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
				text.transform.SetParent(prefab.InputField.transform, false);
				prefab.InputField.textComponent = text;
			}
		}

		[Fact]
		public void ARoleCreatedAndGivenToAMemberTakesAwayWhatTheDefaultRoleLetHimDo()
		{
			var rigel = PlayerHandler.Instance.GetById(_game.World.Commanders.First().Id);
			var alliance = OwnAlliance(rigel);
			GameSceneWithInputDialog();
			var prefab = PlaceholderPrefab.Create("AllianceRolePanel", typeof(AllianceRolePanel));
			var rolesPrefab = prefab.GetComponent<AllianceRolePanel>();
			rolesPrefab.RoleListItemPrefab = PlaceholderPrefab.Create("RoleItem", typeof(AllianceRoleItem), typeof(ToggleCustom));
			rolesPrefab.PermissionListItemPrefab = PlaceholderPrefab.Create("PermissionItem", typeof(IntegerToggle));
			var roles = UnityEngine.Object.Instantiate(prefab).GetComponent<AllianceRolePanel>();
			_scene.Add(roles.gameObject);
			roles.Setup();
			roles.OnCreateRoleClicked();
			Enter("Recruit");
			var recruit = alliance.Roles.Values.Single(role => role.Name == "Recruit");
			var chatted = alliance.HasPlayerPermission(rigel, AllianceMemberPermission.Chat);
			// As the member row's role dropdown asks for it.
			AllianceHandler.Instance.RequestSetAllianceMemberRole(rigel, recruit);
			_game.Frames();

			Assert.Equal(3, roles.RoleListContainer.childCount);
			Assert.True(chatted);
			Assert.Equal(recruit.Id, alliance.GetRole(rigel).Id);
			Assert.False(alliance.HasPlayerPermission(rigel, AllianceMemberPermission.Chat));
		}

		[Fact]
		public void TheDescriptionAndMessageOfTheDaySetShowInTheOverview()
		{
			OwnAlliance();
			GameSceneWithInputDialog();
			var panel = PlaceholderPrefab.Create("AlliancePanel", typeof(AlliancePanel), typeof(AlliancePanelPresenter));
			panel.GetComponent<AlliancePanel>().PageReference = new AllianceViewState[0];
			panel.GetComponent<PanelHeader>().HeaderPrefab = PlaceholderPrefab.Create("PanelHeader", typeof(TextMeshProUGUI), typeof(EventTrigger));
			_scene.Add(UnityEngine.Object.Instantiate(panel));
			var overview = Panel<AllianceOverviewPanel>();
			overview.Setup();
			_game.Frames();
			overview.OnEditDescriptionClicked();
			Enter("We hold the rim.");
			overview.OnEditMOTDClicked();
			Enter("Muster at dawn.");

			Assert.Equal("We hold the rim.", overview.AllianceDescription.text);
			Assert.Equal("Muster at dawn.", overview.AllianceMOTD.text);
		}

		/// <summary>
		/// A relations list style: a name cell and a colour cell, the swatch an image that is its
		/// own button, as the style asset holds them.
		/// </summary>
		private static Style_ListView RelationStyle(Type row)
		{
			var cellPrefab = PlaceholderPrefab.Create("Cell", typeof(RectTransform), typeof(LayoutElement), typeof(Image), typeof(Button));
			new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>().transform.SetParent(cellPrefab.transform, false);
			var style = ScriptableObject.CreateInstance<Style_ListView>();
			style.ListViewItem = PlaceholderPrefab.Create("Row", typeof(RectTransform), row, typeof(CanvasGroup));
			style.ColumnCellPrefab = HeaderColumn();
			foreach (var column in new[] { ColumnCode.Name, ColumnCode.Color })
			{
				style.Definitions.Add(new ColumnDefinition { ColumnCode = column, ColumnStringID = column.ToString(), ColumnTooltip = "", RowCellPrefab = cellPrefab, Width = 100 });
			}
			return style;
		}

		[Fact]
		public void ARelationSetWithAnotherAllianceIsListedOnBothSides()
		{
			var mine = OwnAlliance();
			var band = _game.World.FoundAlliance(_game.World.Commanders.First().Id, "Rigel's Band");
			_game.Frames();
			var prefab = PlaceholderPrefab.Create("AllianceRelationsPanel", typeof(AllianceRelationsPanel));
			prefab.GetComponent<AllianceRelationsPanel>().AlliancesListView.StylingScheme = RelationStyle(typeof(RelationsListViewItem));
			prefab.GetComponent<AllianceRelationsPanel>().RivalsListView.StylingScheme = RelationStyle(typeof(RivalsListViewItem));
			var relations = UnityEngine.Object.Instantiate(prefab).GetComponent<AllianceRelationsPanel>();
			_scene.AddRange(new[] { UiManager(), relations.gameObject });
			// The other alliance's relations are on screen when the relation is set.
			relations.Setup(band.Id);
			// As the relations row's Start button asks for it.
			AllianceHandler.Instance.RequestAddRelation(band.Id, AllianceRelationType.DeclaredRelations);
			_game.Frames();
			var theirs = relations.RivalsListView.Items.Select(item => item.Alliance.Name).ToArray();
			relations.Setup();

			Assert.Equal(new[] { mine.Name }, theirs);
			Assert.Equal(new[] { "Rigel's Band" }, relations.AlliancesListView.Items.Select(item => item.Alliance.Name));
		}

		[Fact]
		public void AMailSentIsListedInTheInboxAndOpensWhenRead()
		{
			GameScene();
			UI_PanelManager.Instance.ToggleCreateMailDialog(Player.Me);
			var compose = UnityEngine.Object.FindObjectOfType<CreateMailWindow>();
			compose.TitleInput.text = "Orders";
			compose.MailContentInput.text = "Hold the line.";
			compose.SendMail();
			_game.Frames();
			UI_PanelManager.Instance.ToggleMessagePanel();
			var inbox = UnityEngine.Object.FindObjectOfType<MessageWindow>();
			// The list's row prefab, which the blank panel lacks, its read mark coloured on an image.
			inbox.ItemPrefab = PlaceholderPrefab.Create("MessageItem", typeof(MessageItem));
			inbox.ItemPrefab.GetComponent<MessageItem>().MessageStatusColorSetter.gameObject.AddComponent<Image>();
			_game.Frames();
			var row = inbox.Container.GetComponentInChildren<MessageItem>();
			row.ReadMessage();
			_game.Frames();
			var opened = UnityEngine.Object.FindObjectOfType<ViewMailWindow>();

			Assert.Equal(new[] { "Orders" }, inbox.Headers.Select(header => header.Title));
			Assert.Equal("Vega", row.Sender.text);
			Assert.Equal("Hold the line.", opened.MessageContentLabel.text);
			Assert.True(_game.World.RecipientByMessage.Keys.Single().Read);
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

		[Fact]
		public void AChatLineSentReachesTheOtherSubscribersOfTheChannel()
		{
			var prefab = PlaceholderPrefab.Create("Chat", typeof(ChatPanelPresenter));
			var presenterPrefab = prefab.GetComponent<ChatPanelPresenter>();
			presenterPrefab.DefaultChannelsToJoinOnConnect = new[] { "Global" };
			// The channel tab prefab, its leave button drawn by an image.
			presenterPrefab.View.ChannelItemPrefab = PlaceholderPrefab.Create("ChatChannelItem", typeof(ChatChannelItem));
			var leave = presenterPrefab.View.ChannelItemPrefab.GetComponent<ChatChannelItem>().LeaveChannelButton;
			leave.image = leave.gameObject.AddComponent<Image>();
			var chat = UnityEngine.Object.Instantiate(prefab).GetComponent<ChatPanelPresenter>();
			_scene.AddRange(new[] { UiManager(), new GameObject("EventSystem", typeof(EventSystem)), chat.gameObject });
			var rigel = new ChatClient(new OtherChatUser());
			try
			{
				rigel.Connect(ChatSettings.Instance.AppId, "1.0", new AuthenticationValues("Rigel"));
				rigel.Service();
				rigel.Subscribe(new[] { "Global" });
				_game.Frames();
				// The loading state's end, which the chat connects on.
				((Action)typeof(GameStateManager).GetField("InitComplete", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null))();
				_game.Frames();
				chat.View.ChatInputField.text = "Hold the line.";
				chat.OnClickSend();
				_game.Frames();
				rigel.Service();

				var received = rigel.PublicChannels["Global"];
				Assert.Equal(new[] { "Vega" }, received.Senders);
				Assert.Contains("Hold the line.", received.Messages.Single().ToString());
			}
			finally
			{
				rigel.Disconnect();
			}
		}

		/// <summary>
		/// A ranking list style with the given columns: header, row and cell prefabs as the style
		/// asset holds them; each row fades in through its canvas group and has its button.
		/// </summary>
		private static Style_ListView RankingStyle(params ColumnCode[] columns)
		{
			var cellPrefab = PlaceholderPrefab.Create("Cell", typeof(RectTransform), typeof(LayoutElement));
			new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>().transform.SetParent(cellPrefab.transform, false);
			var rowPrefab = PlaceholderPrefab.Create("Row", typeof(RectTransform), typeof(RankingsListViewItem), typeof(CanvasGroup));
			new GameObject("Button", typeof(RectTransform)).AddComponent<Button>().transform.SetParent(rowPrefab.transform, false);
			var columnPrefab = PlaceholderPrefab.Create("Column", typeof(RectTransform), typeof(ListViewColumn), typeof(TextMeshProUGUI), typeof(LayoutElement));
			columnPrefab.GetComponent<ListViewColumn>().ColumnText = columnPrefab.GetComponent<TextMeshProUGUI>();
			columnPrefab.GetComponent<ListViewColumn>().LayoutElement = columnPrefab.GetComponent<LayoutElement>();

			var style = ScriptableObject.CreateInstance<Style_ListView>();
			style.ListViewItem = rowPrefab;
			style.ColumnCellPrefab = columnPrefab;
			foreach (var column in columns)
			{
				style.Definitions.Add(new ColumnDefinition { ColumnCode = column, ColumnStringID = column.ToString(), ColumnTooltip = "", RowCellPrefab = cellPrefab, Width = 100 });
			}
			return style;
		}

		[Fact]
		public void AnAllianceRankingIsShownHighestFirst()
		{
			var commanders = _game.World.Commanders.ToArray();
			var band = _game.World.FoundAlliance(commanders[0].Id, "Rigel's Band");
			var pact = _game.World.FoundAlliance(commanders[1].Id, "Deneb's Pact");
			_game.World.AllianceScores[band.Id] = new Dictionary<RankingCategory, int> { { RankingCategory.StrategicPoints, 30 } };
			_game.World.AllianceScores[pact.Id] = new Dictionary<RankingCategory, int> { { RankingCategory.StrategicPoints, 50 } };
			var prefab = PlaceholderPrefab.Create("RankingPanel", typeof(RankingPanel), typeof(RankingPanelPresenter));
			var view = prefab.GetComponent<RankingPanel>();
			view.GetComponent<PanelHeader>().HeaderPrefab = PlaceholderPrefab.Create("PanelHeader", typeof(TextMeshProUGUI), typeof(EventTrigger));
			view.ScrollRect.verticalScrollbar = view.ScrollRect.gameObject.AddComponent<Scrollbar>();
			view.ConfigAlliance = RankingStyle(ColumnCode.Rank, ColumnCode.Name, ColumnCode.Claim, ColumnCode.Points, ColumnCode.StrategicPoints);
			var rankings = UnityEngine.Object.Instantiate(prefab).GetComponent<RankingPanelPresenter>();
			_scene.AddRange(new[] { UiManager(), rankings.gameObject });

			// As the alliance tab asks for it.
			rankings.GetRankings(RankingType.ALLIANCE_TOTAL, RankingCategory.STRATEGIC_POINTS, 1);
			_game.Frames();

			Assert.Equal(new[] { pact.Id + " (clone)", band.Id + " (clone)" }, rankings.View.RowList.Cast<Transform>().Select(row => row.name));
			Assert.Equal("1/1", rankings.View.PageNumberLabel.text);
		}

		[Fact]
		public void AnAchievementRewardIsClaimedOnceIntoTheCapital()
		{
			// The shipped achievement 'First Light' (300 metal), loaded with the rules at the join.
			var definition = AchievementProperties.GetAchievementWithId(1);
			_game.World.CompleteAchievement(World.PlayerId, definition.Id);
			var prefab = PlaceholderPrefab.Create("AchievementItem", typeof(AchievementItem), typeof(LayoutElement));
			prefab.GetComponent<AchievementItem>().ExtraContent.AddComponent<CanvasGroup>();
			var item = UnityEngine.Object.Instantiate(prefab).GetComponent<AchievementItem>();
			_scene.Add(item.gameObject);
			var capital = StationHandler.Instance.GetStation(World.StationId);
			var metal = capital.ResourceHandler.ResourcesLastUpdated[ResourceType.Metal];
			CellSelector.SelectCell(Cell.At(capital.Position));
			try
			{
				item.Display(definition);
				item.ClaimReward();
				_game.Frames();
				item.ClaimReward();
				_game.Frames();
			}
			finally
			{
				CellSelector.DeselectCell();
			}

			Assert.True(PlayerProfileHandler.Instance.GetProfile(World.PlayerId).Achievements[definition.Id].Claimed);
			Assert.Equal(metal + 300, capital.ResourceHandler.ResourcesLastUpdated[ResourceType.Metal]);
		}
	}
}
