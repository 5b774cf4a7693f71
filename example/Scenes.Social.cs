// The social part of the scenes: the alliance panel's pages and sub panels, the lists' styles of
// the alliance and ranking panels, the mail list's row and the new-mail signal, the chat panel and
// the notification controller as their prefabs and the game scene have them.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.Components.Interface.Windows.StationManagement;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.Chat;
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;
using Prosper.Client.UI.Messages;
using Prosper.Messages.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The panels on the side layer, made when the game scene loads: the chat, which connects
		/// when the game has loaded, and the notifications.
		/// </summary>
		private static readonly Type[] SidePanels = { typeof(ChatPanel), typeof(NotificationController) };

		/// <summary>
		/// The alliance panel's pages: the sub panels each view state offers, the first shown first.
		/// </summary>
		private static readonly (AllianceViewStateType State, AllianceSubPanelType[] Pages)[] AlliancePages =
		{
			(AllianceViewStateType.NotInAlliance, new[] { AllianceSubPanelType.ViewAlliances, AllianceSubPanelType.ReceivedInvites, AllianceSubPanelType.NewAlliance }),
			(AllianceViewStateType.ViewingOwnAlliance, new[] { AllianceSubPanelType.Overview, AllianceSubPanelType.Members, AllianceSubPanelType.Roles, AllianceSubPanelType.Relations,
				AllianceSubPanelType.Recruitment, AllianceSubPanelType.ViewAlliances }),
			(AllianceViewStateType.ViewingAllianceProfile, new[] { AllianceSubPanelType.Overview, AllianceSubPanelType.Members }),
			(AllianceViewStateType.InAllianceViewingAllianceProfile, new[] { AllianceSubPanelType.Overview, AllianceSubPanelType.Members, AllianceSubPanelType.Relations }),
		};

		/// <summary>
		/// The alliance panel's sub panel of each page.
		/// </summary>
		private static readonly Dictionary<AllianceSubPanelType, Type> AllianceSubPanels = new Dictionary<AllianceSubPanelType, Type>
		{
			{ AllianceSubPanelType.Overview, typeof(AllianceOverviewPanel) },
			{ AllianceSubPanelType.Members, typeof(MembersPanel) },
			{ AllianceSubPanelType.Roles, typeof(AllianceRolePanel) },
			{ AllianceSubPanelType.Relations, typeof(AllianceRelationsPanel) },
			{ AllianceSubPanelType.Recruitment, typeof(RecruitmentPanel) },
			{ AllianceSubPanelType.ReceivedInvites, typeof(ReceivedInvitePanel) },
			{ AllianceSubPanelType.ViewAlliances, typeof(ViewAlliancesPanel) },
			{ AllianceSubPanelType.NewAlliance, typeof(NewAlliancePanel) },
		};

		/// <summary>
		/// The game scene's new-mail signal.
		/// </summary>
		private static void SocialScene()
		{
			Root("MessageWarning", typeof(MessageWarning));
		}

		/// <summary>
		/// The social panels' prefabs: the alliance panel's pages, the mail list's row, the chat's
		/// channel tab and default channel, the ranking lists, the notification item initializers.
		/// </summary>
		private static void FurnishSocial(GameObject prefab)
		{
			var alliance = prefab.GetComponent<AlliancePanel>();
			if (alliance)
			{
				FurnishAlliance(alliance);
			}
			var inbox = prefab.GetComponent<MessageWindow>();
			if (inbox)
			{
				inbox.ItemPrefab = Row("MessageItem", typeof(MessageItem));
			}
			var chat = prefab.GetComponent<ChatPanelPresenter>();
			if (chat)
			{
				chat.DefaultChannelsToJoinOnConnect = new[] { "Global" };
				chat.View.ChannelItemPrefab = Row("ChatChannelItem", typeof(ChatChannelItem));
				var leave = chat.View.ChannelItemPrefab.GetComponent<ChatChannelItem>().LeaveChannelButton;
				leave.image = leave.gameObject.AddComponent<Image>();
			}
			var rankings = prefab.GetComponent<RankingPanel>();
			if (rankings)
			{
				rankings.ConfigPlayers = ListStyle(typeof(RankingsListViewItem), ColumnCode.Rank, ColumnCode.Avatar, ColumnCode.Name, ColumnCode.Alliance, ColumnCode.Claim,
					ColumnCode.Mission, ColumnCode.Loot, ColumnCode.Points);
				rankings.ConfigAlliance = ListStyle(typeof(RankingsListViewItem), ColumnCode.Rank, ColumnCode.Name, ColumnCode.Claim, ColumnCode.Points, ColumnCode.StrategicPoints);
				rankings.ConfigWeekly = ListStyle(typeof(RankingsListViewItem), ColumnCode.Rank, ColumnCode.Avatar, ColumnCode.Name, ColumnCode.Alliance, ColumnCode.Loot,
					ColumnCode.Mission, ColumnCode.Attack, ColumnCode.Defense);
				rankings.ConfigWeeklyAlliance = rankings.ConfigAlliance;
				rankings.DividerItemPrefab = Row("Divider", typeof(CanvasGroup));
			}
			var notifications = prefab.GetComponent<NotificationController>();
			if (notifications)
			{
				foreach (var initializer in new[] { typeof(AchievementUnlockedNotificationItemInitializer), typeof(CardCacheRecievedItemInitializer),
					typeof(InvitationReceivedInitializer), typeof(CombatNotificationItemInitializer) })
				{
					var item = initializer.BaseType.GetGenericArguments()[0];
					((APersistentNotificationItemInitializer)prefab.AddComponent(initializer)).Prefab = Row(item.Name, item);
				}
			}
		}

		/// <summary>
		/// The alliance panel's eight sub panels, each with its page toggle in the panel's toggle
		/// group, the pages of the four view states, and the sub panels' lists and rows.
		/// </summary>
		private static void FurnishAlliance(AlliancePanel alliance)
		{
			var pages = AllianceSubPanels.ToDictionary(sub => sub.Key, sub => new AllianceContentReference
			{
				SubPanelType = sub.Key,
				SubPanel = PlaceholderPrefab.Create(sub.Value.Name, typeof(RectTransform), sub.Value).GetComponent<AAllianceSubPanel>(),
			});
			foreach (var page in pages.Values)
			{
				page.SubPanel.transform.SetParent(alliance.transform, false);
				var toggle = Row(page.SubPanelType + "Toggle", typeof(AlliancePageToggle)).GetComponent<AlliancePageToggle>();
				toggle.transform.SetParent(alliance.ToggleGroup.transform, false);
				toggle.PageType = page.SubPanelType;
				toggle.group = alliance.ToggleGroup;
				page.PanelToggle = toggle.gameObject;
			}
			alliance.PageReference = AlliancePages
				.Select(state => new AllianceViewState { StateType = state.State, ViewableContent = state.Pages.Select(type => pages[type]).ToArray() })
				.ToArray();

			var sub = alliance.GetComponentsInChildren<AAllianceSubPanel>(true);
			foreach (var browse in sub.OfType<ViewAlliancesPanel>())
			{
				browse.ItemsPerPage = 10;
				browse.AlliancesListView.StylingScheme = ListStyle(typeof(AlliancesListViewItem), ColumnCode.Color, ColumnCode.Name, ColumnCode.PlayerName, ColumnCode.Size, ColumnCode.Actions);
			}
			foreach (var received in sub.OfType<ReceivedInvitePanel>())
			{
				received.ListView.StylingScheme = ListStyle(typeof(ReceivedInviteListViewItem), ColumnCode.Name, ColumnCode.InvitedBy, ColumnCode.Actions);
			}
			foreach (var recruitment in sub.OfType<RecruitmentPanel>())
			{
				recruitment.ListView.StylingScheme = ListStyle(typeof(RecruitmentListViewItem), ColumnCode.Name, ColumnCode.InvitedBy, ColumnCode.Actions);
				recruitment.ApplicationListView.StylingScheme = ListStyle(typeof(AllianceApplicationListViewItem), ColumnCode.Name, ColumnCode.Actions);
			}
			foreach (var members in sub.OfType<MembersPanel>())
			{
				members.ListView.StylingScheme = ListStyle(typeof(MembersListViewItem), ColumnCode.Name, ColumnCode.Rank, ColumnCode.Role, ColumnCode.LastConnection, ColumnCode.Actions);
			}
			foreach (var relations in sub.OfType<AllianceRelationsPanel>())
			{
				relations.AlliancesListView.StylingScheme = ListStyle(typeof(RelationsListViewItem), ColumnCode.Color, ColumnCode.Name, ColumnCode.Actions);
				relations.RivalsListView.StylingScheme = ListStyle(typeof(RivalsListViewItem), ColumnCode.Name, ColumnCode.Color);
			}
			foreach (var roles in sub.OfType<AllianceRolePanel>())
			{
				roles.RoleListItemPrefab = Row("RoleItem", typeof(AllianceRoleItem), typeof(ToggleCustom));
				roles.PermissionListItemPrefab = Row("PermissionItem", typeof(IntegerToggle));
			}
		}

		/// <summary>
		/// A list style: its rows placeholders of the row component with a canvas group and a
		/// button, a header per column, and a row cell per column: a label, the colour swatch an
		/// image that is its own button, the avatar an image with its tooltip, the actions five
		/// buttons, each with its tooltip, icon and label, the unfold column a button, the cards
		/// column a card grid (a row's cards are mini cards).
		/// </summary>
		private static Style_ListView ListStyle(Type row, params ColumnCode[] columns)
		{
			var style = ScriptableObject.CreateInstance<Style_ListView>();
			style.ListViewItem = Row(row.Name, row, typeof(CanvasGroup));
			Part(style.ListViewItem, "Button", typeof(Button));
			var cards = row.GetField("CardPrefab");
			if (cards != null)
			{
				cards.SetValue(style.ListViewItem.GetComponent(row), Row("Card_Mini", typeof(Assets.UI_Resources.UI_Scripts.Controls.Card_Mini)));
			}
			style.ColumnCellPrefab = PlaceholderPrefab.Create("Column", typeof(RectTransform), typeof(ListViewColumn));
			foreach (var column in columns)
			{
				var cell = PlaceholderPrefab.Create(column + "Cell", typeof(RectTransform), typeof(LayoutElement));
				if (column == ColumnCode.Color)
				{
					cell.AddComponent<Image>();
					cell.AddComponent<Button>();
				}
				else if (column == ColumnCode.Avatar)
				{
					Part(cell, "Avatar", typeof(Image), typeof(HoverTooltipAvatar));
				}
				else if (column == ColumnCode.Actions)
				{
					for (var i = 0; i < 5; i++)
					{
						var button = Part(cell, "Button", typeof(Button), typeof(HoverTooltip));
						Part(button, "Icon", typeof(Image));
						Part(button, "Label", typeof(TextMeshProUGUI));
					}
				}
				else if (column == ColumnCode.Unfold || column == ColumnCode.Cards)
				{
					Part(cell, column.ToString(), column == ColumnCode.Unfold ? typeof(Button) : typeof(GridLayoutGroup));
				}
				else
				{
					Part(cell, "Label", typeof(TextMeshProUGUI));
				}
				style.Definitions.Add(new ColumnDefinition { ColumnCode = column, ColumnStringID = column.ToString(), ColumnTooltip = string.Empty, RowCellPrefab = cell, Width = 100 });
			}
			return style;
		}

		private static GameObject Part(GameObject parent, string name, params Type[] components)
		{
			var part = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
			part.transform.SetParent(parent.transform, false);
			return part;
		}
	}
}
