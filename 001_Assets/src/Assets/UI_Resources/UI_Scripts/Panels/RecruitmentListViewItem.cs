/*
 * Displays one row in the list of pending alliance invitations. Initialize looks up the invited
 * and inviting players by id and builds the row's cells from the list style's column definitions.
 * It then fills the name and invited-by labels, falling back to an error text with the raw id when
 * a player is not found. The actions cell gets a single Revoke button that cancels the invitation,
 * and it is shown only if the local player holds the revoke permission.
 */
using System;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Starborne.Client.Handlers;
using Prosper.Entities.Alliances;
using Assets.UI_Resources.UI_Scripts.Text;
using Starborne.Client;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class RecruitmentListViewItem : ListViewItem
    {
        #region Private and Protected Fields

        private TextMeshProUGUI _nameLabel;
        private TextMeshProUGUI _invitedByLabel;
        private CanvasGroup _group;
        /// <summary>
        /// Looked up from the invitee id and may be null; it is also the target the revoke action
        /// passes along.
        /// </summary>
        private Prosper.Player _playerBeingInvited;
        private Prosper.Player _playerThatSentInvite;

        #endregion

        #region Public Fields
        [Header("Recruitment List View Item")]
        public RectTransform CellContainer;
        #endregion

        #region Public Properties

        public CanvasGroup Group
        {
            // Fetched on first access and cached afterwards.
            get { return _group ?? (_group = GetComponent<CanvasGroup>()); }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// SetupRowCells must run before the labels are written, because it assigns _nameLabel and
        /// _invitedByLabel; the style must define Name and InvitedBy columns, since both labels are
        /// written unconditionally.
        /// </summary>
        public void Initialize(Style_ListView styleListView, AllianceInvitation invitation)
        {
            _playerBeingInvited = PlayerHandler.Instance.GetById(invitation.InviteeId);
            _playerThatSentInvite = PlayerHandler.Instance.GetById(invitation.InviterId);
            SetupRowCells(styleListView);
            // An unknown player shows as plain text such as "Error: pid 42" instead of a player
            // link.
            if (_playerBeingInvited != null)
                UI_TMPLinkHelper.SetPlayerLink(_nameLabel, _playerBeingInvited.Name);
            else
                _nameLabel.text = "Error: pid " + invitation.InviteeId; 
            if (_playerThatSentInvite != null)
                UI_TMPLinkHelper.SetPlayerLink(_invitedByLabel, _playerThatSentInvite.Name);
            else
                _invitedByLabel.text = "Error: pid " + invitation.InviterId;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each column definition instantiates its prefab under CellContainer at the configured
        /// width, and the column code decides which part of the row the cell becomes. Any code
        /// other than Name, InvitedBy or Actions throws NotImplementedException carrying the
        /// column's string id.
        /// </summary>
        private void SetupRowCells(Style_ListView styleListView)
        {
            foreach (var def in styleListView.Definitions)
            {
                var cell = Instantiate(def.RowCellPrefab);
                cell.transform.SetParent(CellContainer, false);
                // Every row cell prefab must carry a LayoutElement on its root.
                cell.GetComponent<LayoutElement>().preferredWidth = def.Width;

                switch (def.ColumnCode)
                {
                    case ColumnCode.Name:
                        _nameLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.InvitedBy:
                        _invitedByLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Actions:
                        var buttons = cell.GetComponentsInChildren<Button>();
                        SetupActions(buttons);
                        break;
                    default:
                        throw new NotImplementedException(def.ColumnStringID);
                }
            }
        }

        /// <summary>
        /// The names, permissions and actions are parallel by index, so button i gets entry i of
        /// each. There is a single entry, so the first button becomes Revoke and every later button
        /// is hidden.
        /// </summary>
        private void SetupActions(Button[] buttons)
        {
            var buttonNames = new[] { "Revoke"};
            var buttonPermissions = new[] { AllianceMemberPermission.RevokeInvitation};
            // The action captures the local player and the invitee at row setup time and hands
            // both to CancelInvitation on click.
            var actions = new IBoxedAction[]
            {
                new BoxedAction<Prosper.Player, Prosper.Player>(AllianceInvitationHandler.Instance.CancelInvitation, Prosper.Player.Me, _playerBeingInvited), 
            };

            for (var i = 0; i < buttons.Length; ++i)
            {
                var button = buttons[i];

                // If index is out of bounds of buttonNames, then disable the button.
                if (i >= buttonNames.Length || i >= buttonPermissions.Length)
                {
                    button.gameObject.SetActive(false);
                    continue;
                }

                var text = buttonNames[i];
                var permission = buttonPermissions[i];
                // Without the permission the button is hidden entirely, not just made
                // non-interactable.
                if (!Prosper.Player.Me.Alliance().HasPlayerPermission(Prosper.Player.Me, permission))
                {
                    button.gameObject.SetActive(false);
                    continue;
                }

                var action = actions[i];

                var label = button.GetComponentInChildren<TextMeshProUGUI>();
                label.text = text;
                // The delegate captures the loop-local action, so each button runs its own entry.
                button.onClick.AddListener(delegate { action.Execute(); });
            }
        }

        #endregion
    }
}
