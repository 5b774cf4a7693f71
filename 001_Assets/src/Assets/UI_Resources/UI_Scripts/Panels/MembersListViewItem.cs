/*
 * Builds one row of the alliance member list and fills it from a MemberListInfoHolder. Initialize
 * stores the holder and creates one cell per column in the list-view style. Each text cell is kept
 * in a field, and the action cell's buttons are wired up. Initialize then fills the labels. The
 * actions each button offers depend on whether the row is the local player and on the local
 * player's role. Kick, role change and leader promotion first open a confirmation or dropdown
 * dialog, and only then send the request through AllianceHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Text;
using Starborne.Client.Handlers;
using Starborne.Shared.Commons.Entities.Alliances;
using Prosper;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using DravaRix;
using Starborne.Commons;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class MembersListViewItem : Assets.Code.Components.Interface.Controls.ListView.ListViewItem
	{
		#region Components

		[Header("Members List View Item")]
        public RectTransform CellContainer;
        public Sprite ActionSpriteGoto;
		public Sprite ActionSpriteMail;
		public Sprite ActionSpriteKick;
	    public Sprite ActionSpriteSetRole;
	    public Sprite ActionSpriteSetLeader;
	    public CanvasGroup Group => _group ?? (_group = GetComponent<CanvasGroup>());

        private TextMeshProUGUI _onlineStatusLabel;
        private TextMeshProUGUI _nameLabel;
        private TextMeshProUGUI _rankLabel;
        private TextMeshProUGUI _roleLabel;
        private CanvasGroup _group;

        private MemberListInfoHolder _holder;
        #endregion

        /// <summary>
        /// The holder must be stored before SetupRowCells runs, because SetupActions reads it while
        /// the buttons are wired. The label fields are only assigned inside SetupRowCells, so they
        /// can be filled only after it returns.
        /// </summary>
        public void Initialize(Style_ListView styleListView, MemberListInfoHolder infoHolder)
        {
            _holder = infoHolder;

            SetupRowCells(styleListView);

            // Time since the member last logged off. It is only shown when the member is offline
            // and in the local player's own alliance.
            var elapse = Starborne.Commons.StarTime.Now - _holder.Information.LastLogOff;

            // Last-connection details are revealed only for the viewer's own alliance. Rows of any
            // other alliance show "??" with an "Unknown" tooltip.
            if (_holder.Alliance == Player.Me.Alliance())
            {
                _onlineStatusLabel.text = (_holder.Information.IsOnline()) ? "Online" : FormatTimeSpan(elapse);
            }
            else
            {
                _onlineStatusLabel.text = UI_Manager.AddTooltip("??", "Unknown");
            }

            UI_TMPLinkHelper.SetPlayerLink(_nameLabel, _holder.Player.Name);

	        _rankLabel.text = infoHolder.Information.PlayerRank.ToString();
            _roleLabel.text = infoHolder.Role.Name;

        }

        /// <summary>
        /// Reports only the largest nonzero unit, with singular or plural wording. For example, 2
        /// days 5 hours gives "2 days ago", 0 days 1 hour 40 minutes gives "1 hour ago", and 0 days
        /// 0 hours 0 minutes 30 seconds gives "A few moments ago".
        /// </summary>
        private static string FormatTimeSpan(TimeSpan timeSpan)
        {
            if (timeSpan.Days > 1)
                return timeSpan.Days + " days ago";

            if (timeSpan.Days == 1)
                return timeSpan.Days + " day ago";

            if (timeSpan.Hours > 1)
                return timeSpan.Hours + " hours ago";

            if (timeSpan.Hours == 1)
                return timeSpan.Hours + " hour ago";

            if (timeSpan.Minutes > 1)
                return timeSpan.Minutes + " minutes ago";

            if (timeSpan.Minutes == 1)
                return timeSpan.Minutes + " minute ago";

            // Reached only when days and hours are zero and minutes are not above one. So zero
            // minutes, meaning under a minute, is the last case that still returns text.
            if (timeSpan.Minutes == 0)
                return "A few moments ago";

            throw new AssertionException(timeSpan.ToString(), "could not cast to format");
        }


        /// <summary>
        /// The cell order and widths come from the style's column definitions. A column code not
        /// handled in the switch throws, with that column's string id as the message.
        /// </summary>
        private void SetupRowCells(Style_ListView styleListView)
        {

            foreach (var columnDefinition in styleListView.Definitions)
            {
                var cell = Instantiate(columnDefinition.RowCellPrefab);

                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the container.
                cell.transform.SetParent(CellContainer, false);

                // Every row cell prefab needs a LayoutElement, since the column width is written
                // to it here.
                cell.GetComponent<LayoutElement>().preferredWidth = columnDefinition.Width;

                switch (columnDefinition.ColumnCode)
                {
                    case ColumnCode.LastConnection:
                        _onlineStatusLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Actions:
                        // The Actions cell may hold any number of buttons. SetupActions decides
                        // which of them are shown and what each one does.
                        var cellButtons = cell.GetComponentsInChildren<Button>();
                        SetupActions(cellButtons);
                        break;
                    case ColumnCode.Name:
                        _nameLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Rank:
                        _rankLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Role:
                        _roleLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    default:
                        throw new NotImplementedException(columnDefinition.ColumnStringID);
                }

            }
        }

        /// <summary>
        /// Fills three parallel lists, so sprite, tooltip name and action at the same index
        /// describe one button. "Go to Capital" is always first. Mail is added for other players.
        /// The role, leader and kick actions are added only when the local player has a role and
        /// the row's member is not the leader.
        /// </summary>
        private void SetupActions(Button[] buttons)
        {
            var actionSprites = new List<Sprite>();
            var actionsNames = new List<string>();
            var actions = new List<IBoxedAction>();

            actionSprites.Add(ActionSpriteGoto);
            actionsNames.Add("Go to Capital");
            actions.Add(new BoxedAction<Empire>(SingletonMonoBehaviour<RtsCameraControl>.Instance.GoToEmpire, _holder.Player.Empire));

            // The local player's own row offers only the capital action.
            if (_holder.Player != Player.Me)
            {
                actionSprites.Add(ActionSpriteMail);
                actionsNames.Add("Send Message");
                actions.Add(new BoxedAction<Player>(SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleCreateMailDialog, _holder.Player));

                // A null role means the local player holds no role in this row's alliance, for
                // example when viewing another alliance. Management actions are then skipped.
                var myRole = _holder.Alliance.GetRole(Player.Me);

                if (myRole != null)
                {
                    if (_holder.Role.Id != _holder.Alliance.LeaderRoleId)
                    {
                        if (myRole.HasPermission(AllianceMemberPermission.IsAllowedToSetRoles))
                        {
                            actionSprites.Add(ActionSpriteSetRole);
                            actionsNames.Add("Set member role");
                            actions.Add(new BoxedAction(PromtForSetRole));
                        }

                        // Only the holder of the leader role may hand the leadership to another
                        // member.
                        if (_holder.Alliance.GetLeaderRole() == myRole)
                        {
                            actionSprites.Add(ActionSpriteSetLeader);
                            actionsNames.Add("Promote to leader");
                            actions.Add(new BoxedAction(PromptForSetLeader));
                        }

                        if (myRole.HasPermission(AllianceMemberPermission.WhichPlayersCanKickOtherMembers) && Player.Me.Id != _holder.Information.PlayerId)
                        {
                            actionSprites.Add(ActionSpriteKick);
                            actionsNames.Add("Remove from Alliance");
                            actions.Add(new BoxedAction(PromptForKick));
                        }
                    }
                }
            }



            // Buttons beyond the number of actions are hidden. Actions beyond the number of
            // buttons get no button.
            for (int i = 0; i < buttons.Length; i++)
            {
                var button = buttons[i];

                if (i < actionSprites.Count)
                {
                    // The action is copied into a local variable so each lambda captures its own
                    // action. Capturing i would leave every listener reading the loop's final
                    // value.
                    var action = actions[i];

                    button.onClick.AddListener(() => { action.Execute(); });
                    button.GetComponent<HoverTooltip>().ToolTipText = actionsNames[i];
                    // The icon is set on the button's first child Image. The button prefab needs
                    // that child to be the icon.
                    button.transform.GetChild(0).GetComponent<Image>().sprite = actionSprites[i];
                }
                else
                {
                    button.gameObject.SetActive(false);
                }

            }
        }

	    private void PromptForKick()
		{
			SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog().Setup("Are you sure you want to kick " + _holder.Player.Name + " from the alliance?",
				"Yes", "No", PerformKick, null, true, true);
		}

        private void PromtForSetRole()
        {
            // The leader role is left out, so leadership can only change through
            // PromptForSetLeader. The remaining roles are sorted with the most permissions first.
            var rolesWithoutLeaderRole = _holder.Roles
                                                .Where(r => r.Id != _holder.Alliance.LeaderRoleId)
                                                .OrderByDescending(r => r.GetPermissionCount()).ToArray();

            var items = rolesWithoutLeaderRole.Select(t => new TMP_Dropdown.OptionData(t.Name)).ToList();

            // Marks the member's current role as the preselected dropdown entry.
            var currentIndex = XArray.IndexOf(rolesWithoutLeaderRole, _holder.Role);

            SingletonMonoBehaviour<UI_PanelManager>.Instance
                .ToggleGenericDropdownDialog()
                .Setup(items, currentIndex, "Select role to assign.", 
                (value) => {
                    var role = rolesWithoutLeaderRole[value];

                    // Picking the already selected entry sends no request.
                    if (value != currentIndex)
                    {
                        RequestSetRole(role);
                    }
                    
                });
        }

        private void RequestSetRole(AllianceRole role)
        {
            AllianceHandler.Instance.RequestSetAllianceMemberRole(_holder.Player, role);
        }


        private void PromptForSetLeader()
        {
            SingletonMonoBehaviour<UI_PanelManager>.Instance
                .ToggleGenericDialog()
                .Setup("Are you sure you want to promote " + _holder.Player.Name + " to " + _holder.Alliance.GetLeaderRole().Name,
                    "Yes", "No", PerformSetLeader, null, true, true);
        }

        private void PerformSetLeader()
        {
            AllianceHandler.Instance.RequestPromoteToAllianceLeader(_holder.Player);
        }

        private void PerformKick()
		{
			// Sends the local player as the kicker together with the row's member.
			AllianceHandler.Instance.KickMember(Player.Me, _holder.Player);
		}
        

    }
}
