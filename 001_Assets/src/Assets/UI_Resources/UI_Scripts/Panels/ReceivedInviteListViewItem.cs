/*
 * Fills one invitation row. Initialize looks up the inviting alliance and the inviter, and
 * SetupRowCells instantiates one cell per column of the style and keeps the Name and InvitedBy
 * labels. SetupActions then wires the action buttons to accept or reject the invitation through
 * AllianceInvitationHandler.
 */
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Text;
using Prosper;
using Prosper.Entities.Alliances;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
	public class ReceivedInviteListViewItem : ListViewItem
	{
		[Header("Recruitment List View Item")]
		public RectTransform CellContainer;

		private TextMeshProUGUI _nameLabel;
		private TextMeshProUGUI _invitedByLabel;

		private CanvasGroup _group;
		/// <summary>
		/// Fetches the CanvasGroup on first access and caches it.
		/// </summary>
		public CanvasGroup Group => _group ?? (_group = GetComponent<CanvasGroup>());

		private AllianceInvitation _invitation;

		private Alliance _invitingAlliance;
		private Player _playerThatSentInvite;

		public void Initialize(Style_ListView styleListView, AllianceInvitation invitation)
		{
			_invitation = invitation;
			_invitingAlliance = AllianceHandler.Instance.Get(invitation.AllianceId);
			_playerThatSentInvite = PlayerHandler.Instance.GetById(invitation.InviterId);

			// This call must come before the labels are set, since it is what assigns _nameLabel
			// and _invitedByLabel; a style without those columns leaves them null.
			SetupRowCells(styleListView);

			// When a lookup fails, the cell shows an error text with an id instead of a link.
			if (_invitingAlliance != null)
				_nameLabel.SetAllianceLink(_invitingAlliance.Id);
			else
				_nameLabel.text = "Error: pid " + invitation.InviteeId;

			if (_playerThatSentInvite != null)
				_invitedByLabel.SetPlayerLink(_playerThatSentInvite.Name);
			else
				_invitedByLabel.text = "Error: pid " + invitation.InviterId;
		}

		private void SetupRowCells(Style_ListView styleListView)
		{
			foreach (ColumnDefinition columnDefinition in styleListView.Definitions)
			{
				GameObject cell = Instantiate(columnDefinition.RowCellPrefab);
				cell.transform.SetParent(CellContainer, false);

				LayoutElement layoutElement = cell.GetComponent<LayoutElement>();
				// Each cell's preferred width is taken from its column definition.
				layoutElement.preferredWidth = columnDefinition.Width;

				switch (columnDefinition.ColumnCode)
				{
					case ColumnCode.Name:
						_nameLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
						break;
					case ColumnCode.InvitedBy:
						_invitedByLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
						break;
					case ColumnCode.Actions:
						Button[] buttons = cell.GetComponentsInChildren<Button>();
						SetupActions(buttons);
						break;
					default:
						// Any column code other than Name, InvitedBy or Actions throws, naming the
						// column's string id.
						throw new System.NotImplementedException(columnDefinition.ColumnStringID);
				}
			}
		}

		private void SetupActions(Button[] buttons)
		{
			string[] buttonStrings = new []{"Accept", "Reject"};
			// Index 0 accepts (true) and index 1 rejects (false), both for the current player and
			// this row's invitation.
			IBoxedAction[] boxedActions = new IBoxedAction[]
			{
				new BoxedAction<Player, AllianceInvitation, bool>(AllianceInvitationHandler.Instance.RespondToInvitation, Prosper.Player.Me, _invitation, true),
				new BoxedAction<Player, AllianceInvitation, bool>(AllianceInvitationHandler.Instance.RespondToInvitation, Prosper.Player.Me, _invitation, false)
			};

			for (int i = 0; i < buttons.Length; i++)
			{
				Button button = buttons[i];
				// Buttons pair with labels and actions by position: with three buttons the third
				// is hidden, and with one only Accept is shown.
				if (i < buttonStrings.Length)
				{
					string buttonString = buttonStrings[i];
					// Copied into a loop-local variable so that each listener captures its own
					// action.
					IBoxedAction action = boxedActions[i];

					TextMeshProUGUI text = button.GetComponentInChildren<TextMeshProUGUI>();

					text.text = buttonString;

					button.onClick.AddListener(()=> { action.Execute(); });

				}
				else
				{
					button.gameObject.SetActive(false);
				}
			}
		}
	}
}
