/*
 * Builds one row of the alliance application list. Initialize looks up the applying player, then
 * creates one cell per column definition from the style. The name cell gets a player link, or
 * error text with the raw id if the player is unknown. The actions cell gets Accept and Decline
 * buttons, each shown only when the local player's alliance grants the matching permission.
 * Clicking a button sends that answer for this applicant through
 * AllianceHandler.RespondToApplication.
 */
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Text;
using Prosper.Entities.Alliances;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class AllianceApplicationListViewItem : ListViewItem
    {
        public RectTransform CellContainer;

        private TextMeshProUGUI _nameLabel;
        private CanvasGroup _group;
        /// <summary>
        /// Assigned before the cells are built because SetupActions, reached from SetupRowCells,
        /// binds this player into the accept and decline actions.
        /// </summary>
        private Prosper.Player _playerBeingInvited;

        public CanvasGroup Group
        {
            // Looks up the CanvasGroup on first access and reuses the cached reference afterwards.
            get { return _group ?? (_group = GetComponent<CanvasGroup>()); }
        }

        public void Initialize(Style_ListView styleListView, AllianceApplication application)
        {
            _playerBeingInvited = PlayerHandler.Instance.GetById(application.PlayerId);

            // The cells have to exist before the label is written, since _nameLabel is only
            // assigned while the Name cell is being built.
            SetupRowCells(styleListView);

            if (_playerBeingInvited != null)
            {
                UI_TMPLinkHelper.SetPlayerLink(_nameLabel, _playerBeingInvited.Name);
            }
            else
            {
                // A player that cannot be found still gets a row, showing the raw id so the entry
                // is not left blank.
                _nameLabel.text = "Error: pid " + application.PlayerId;
            }
        }

        private void SetupRowCells(Style_ListView styleListView)
        {
            // One cell per column definition, in definition order. Only Name and Actions columns
            // are handled; any other column code throws, so the style can only list those two.
            foreach (var columnDefinition in styleListView.Definitions)
            {
                var go = Instantiate(columnDefinition.RowCellPrefab);

                go.transform.SetParent(CellContainer, false);

                var element = go.GetComponent<LayoutElement>();
                // Each cell takes its width from its column definition, so every row uses the same
                // width for the same column.
                element.preferredWidth = columnDefinition.Width;

                switch (columnDefinition.ColumnCode)
                {
                    case ColumnCode.Name:
                        _nameLabel = go.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Actions:
                        var buttons = go.GetComponentsInChildren<Button>();
                        SetupActions(buttons);
                        break;
                    default:
                        throw new NotImplementedException(columnDefinition.ColumnStringID);
                }
            }
        }

        private void SetupActions(Button[] buttons)
        {
            // The three arrays are parallel. Index 0 is Accept, which answers true and is gated by
            // AcceptAlliancePlayer. Index 1 is Decline, which answers false and is gated by
            // DeclineAlliancePlayer.
            string[] _actionNames = { "Accept", "Decline" };
            AllianceMemberPermission[] _permissions = { AllianceMemberPermission.AcceptAlliancePlayer, AllianceMemberPermission.DeclineAlliancePlayer };
            IBoxedAction[] _actions =
            {
                new BoxedAction<Prosper.Player, bool>(AllianceHandler.Instance.RespondToApplication, _playerBeingInvited, true),
                new BoxedAction<Prosper.Player, bool>(AllianceHandler.Instance.RespondToApplication, _playerBeingInvited, false)
            };

            for (int i = 0; i < buttons.Length; i++)
            {
                var button = buttons[i];

                // Buttons beyond the defined actions are hidden. For example, a cell with three
                // buttons shows at most Accept and Decline and hides the third.
                if (i < _actionNames.Length && i < _permissions.Length)
                {
                    // The permission is checked once, when the row is built, against the local
                    // player's own alliance.
                    if (!Prosper.Player.Me.Alliance().HasPlayerPermission(Prosper.Player.Me, _permissions[i]))
                    {
                        button.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Copied into locals so the click lambda captures this iteration's action;
                        // capturing the shared loop variable i would make every listener read the
                        // index left after the loop ends.
                        var actionName = _actionNames[i];
                        var action = _actions[i];

                        var textLabel = button.GetComponentInChildren<TextMeshProUGUI>();
                        textLabel.text = actionName;
                        button.onClick.AddListener(() => action.Execute());
                    }
                }
                else
                {
                    button.gameObject.SetActive(false);
                }
            }
        }
    }
}
