/*
 * Shows the player's alliance roles in a selectable list and lets members with the ManageRanks
 * permission create, rename, re-permission, set as default and delete roles. Selecting a role item
 * copies that role into an EditAllianceRoleViewModel. The name field, the permission toggles and
 * the "set as default" button all edit that copy. Server requests go out only after a confirmation
 * dialog. Role create, update and delete events rebuild the list and reselect the previous role,
 * and the UpdateAllianceRole response decides whether the form leaves edit mode.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;
using Prosper;
using Prosper.Entities.Alliances;
using DravaRix;
using Starborne.Client.Handlers;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Entities.Alliances;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ParameterCode = Starborne.Commons.Networking.ParameterCode;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// One selectable row in the role list, holding the role it shows and reading its toggle from
    /// the same GameObject.
    /// </summary>
    public class AllianceRoleItem : ViewElementFade
    {
        public TMPro.TextMeshProUGUI RoleLabel;

        public AllianceRole Role { get; private set; }

        public ToggleCustom Toggle => GetComponent<ToggleCustom>();

        /// <summary>
        /// Writes a two-line label, such as "Officer" then "3 assigned (Leader role) (My role)".
        /// The leader tag wins over the default tag, so a role that is both shows only "(Leader
        /// role)".
        /// </summary>
        public void Setup(AllianceRole role, int assignedCount, bool isLeaderRole, bool isDefaultRole, bool isMe)
        {
            this.Role = role;

            System.Text.StringBuilder roleInfo = new System.Text.StringBuilder();
            roleInfo.AppendLine(this.Role.Name);
            roleInfo.Append(assignedCount);
            roleInfo.Append(" ");
            roleInfo.Append("assigned");

            if (isLeaderRole)
            {
                roleInfo.Append(" (Leader role)");
            }
            else if (isDefaultRole)
            {
                roleInfo.Append(" (Default role)");
            }

            if (isMe)
            {
                roleInfo.AppendLine(" (My role)");
            }
            else
            {
                roleInfo.AppendLine(string.Empty);
            }

            this.RoleLabel.text = roleInfo.ToString();
        }
    }

    /// <summary>
    /// Working state for the role being edited: a detached copy of the role plus a pending "make
    /// this the default role" flag that is sent along on save.
    /// </summary>
    public class EditAllianceRoleViewModel
    {
        public EditAllianceRoleViewModel(AllianceRole role, bool setAsDefault)
        {
            Role = role;
            SetAsDefault = setAsDefault;
        }

        public AllianceRole Role { get; set; }
        public bool SetAsDefault { get; set; }
    }

    /// <summary>
    /// Subscribes to network events in OnEnable, builds its list items in Setup, and destroys them
    /// in OnDisable.
    /// </summary>
    public class AllianceRolePanel : AAllianceSubPanel
    {
        #region Team Roles ListView
        [Header("Role List")]
        public UnityEngine.UI.ToggleGroupCustom RoleToggleGroup;
        public GameObject RoleListItemPrefab;
        public RectTransform RoleListContainer;
        #endregion

        #region Role Details
        [Header("Role Details")]
        public TMPro.TMP_InputField RoleInfoNameField;
        public Button SetRoleAsDefaultButton;
        public TMPro.TextMeshProUGUI RoleDetailText;
        public TMPro.TextMeshProUGUI PermissionsLabel;
        #endregion

        #region Permissions
        public GameObject PermissionListItemPrefab;
        public UnityEngine.UI.ToggleGroupCustom PermissionsToggleGroup;
        public RectTransform PermissionsListContainer;
        #endregion

        #region Buttons
        [Header("Buttons")]
        public UnityEngine.UI.Button CreateRoleButton;
        public UnityEngine.UI.Button EditRoleButton;
        public UnityEngine.UI.Button RemoveRoleButton;
        public UnityEngine.UI.Button SaveRoleButton;
        public UnityEngine.UI.Button DiscardChangesButton;
        #endregion

        /// <summary>
        /// These lists mirror the spawned child objects and are cleared together with them in
        /// ClearRoles and ClearPermissions.
        /// </summary>
        private readonly List<AllianceRoleItem> _roleItems = new List<AllianceRoleItem>();
        private readonly List<IntegerToggle> _permissionToggles = new List<IntegerToggle>();
        private Alliance _alliance;
        private AllianceRole _selectedRole;
        private EditAllianceRoleViewModel _editViewModel;

        public override void OnEnable()
        {
            base.OnEnable();

            NetworkRelay.AddListener(EventCode.AllianceRoleCreated, OnAllianceRoleChanged);
            NetworkRelay.AddListener(EventCode.AllianceRoleUpdated, OnAllianceRoleChanged);
            NetworkRelay.AddListener(EventCode.AllianceRoleDeleted, OnAllianceRoleChanged);
            NetworkRelay.AddListener(OperationCode.UpdateAllianceRole, OnUpdateAllianceRoleResponse);
        }

        public override void OnDisable()
        {
            base.OnDisable();

            NetworkRelay.RemoveListener(EventCode.AllianceRoleCreated, OnAllianceRoleChanged);
            NetworkRelay.RemoveListener(EventCode.AllianceRoleUpdated, OnAllianceRoleChanged);
            NetworkRelay.RemoveListener(EventCode.AllianceRoleDeleted, OnAllianceRoleChanged);
            NetworkRelay.RemoveListener(OperationCode.UpdateAllianceRole, OnUpdateAllianceRoleResponse);

            ClearAll();
        }

        /// <summary>
        /// False when the player has no alliance, so every edit control stays disabled in that
        /// case.
        /// </summary>
        private bool UserCanEdit => _alliance != null && _alliance.HasPlayerPermission(
            Prosper.Player.Me, AllianceMemberPermission.ManageRanks);

        /// <summary>
        /// The id is not used, and the panel always loads the current player's own alliance.
        /// </summary>
        public override void Setup(int allianceId)
        {
            Setup();
        }

        public override void Setup()
        {
            _alliance = AllianceHandler.Instance.GetAllianceFor(Prosper.Player.Me);

            // Set character limit of name field
            this.RoleInfoNameField.characterLimit = 24;

            // Permission toggles must exist before the role items, because selecting the first
            // role in CreateRoleItems sets those toggles from the role's permissions.
            // SetButtonInteractability runs first so that the selection can then narrow the remove
            // button's state for the chosen role.
            CreatePermissionItems();
            SetButtonInteractability(UserCanEdit);
            CreateRoleItems();
            SetFormInteractability(false);
            SetButtonVisibilities(false);
        }

        private void CreateRoleItems()
        {
            ClearRoles();

            // Roles with more granted permissions come first. A role with 5 true entries lists
            // above one with 2. Ties keep the dictionary's enumeration order, because
            // OrderByDescending is stable.
            var roles = _alliance.Roles.Values
                .OrderByDescending(role => role.Permissions.Count(perm => perm.Value));

            // Get player's role
            var playerRole = _alliance.GetRole(Prosper.Player.Me);
            foreach (var role in roles)
            {
                // A per-iteration copy for the member-count lambda.
                var roleTemp = role;
                GameObject roleItemGO = Instantiate(RoleListItemPrefab);
                roleItemGO.transform.SetParent(RoleListContainer, false);

                var item = roleItemGO.GetComponent<AllianceRoleItem>();

                int memberCount = _alliance.Members.Count(member => member.RoleId == roleTemp.Id);
                bool isLeader = role.Id == _alliance.LeaderRoleId;
                bool isDefault = role.Id == _alliance.DefaultRoleId;
                bool isMe = role.Id == playerRole.Id;

                item.Setup(role, memberCount, isLeader, isDefault, isMe);
                item.Toggle.group = RoleToggleGroup;
                // Each item's toggle feeds OnRankItemClicked, which fires for both the item losing
                // the selection and the item gaining it.
                item.Toggle.onValueChanged.AddListener(OnRankItemClicked);

                _roleItems.Add(item);
            }

            // Clearing the group and then turning on the top item fires OnRankItemClicked, which
            // sets _selectedRole and builds a fresh view model, so any unsaved edits are replaced.
            RoleToggleGroup.SetAllTogglesOff();
            _roleItems[0].Toggle.isOn = true;
        }

        public void CreatePermissionItems()
        {
            ClearPermissions();

            // Both None and Full are skipped below. Every other enum value gets one toggle, whose
            // integer Value stores the permission so it can be cast back when the toggles are
            // read.
            var permissions = EnumHelper.GetValues<AllianceMemberPermission>();

            // Remove 'None' and 'Full' permissions from the list
            foreach (var permission in permissions.Where(p => p != AllianceMemberPermission.None))
            {
                // Remove "full" permission
                if (permission == AllianceMemberPermission.Full)
                {
                    continue;
                }

                // Create list item
                GameObject go = Instantiate(PermissionListItemPrefab);
                go.transform.SetParent(PermissionsListContainer, false);

                var item = go.GetComponent<IntegerToggle>();
                item.Group = PermissionsToggleGroup;
                // The label comes from the enum member name, split by SplitCamelCase.
                item.Label.text = XString.SplitCamelCase(permission.ToString());
                item.Value = (int)permission;
                item.Toggle.onValueChanged.AddListener(OnPermissionToggleClicked);

                _permissionToggles.Add(item);
            }
        }

        private void SetButtonInteractability(bool canEdit)
        {
            // Create and edit permissions
            CreateRoleButton.interactable = canEdit;
            EditRoleButton.interactable = canEdit;
            RemoveRoleButton.interactable = canEdit;
            SaveRoleButton.interactable = canEdit;
        }

        /// <summary>
        /// When isEditing is false, the &amp;&amp; chains short-circuit before reading
        /// _editViewModel. Only the editing path needs a role to have been selected first.
        /// </summary>
        private void SetFormInteractability(bool isEditing)
        {
            // Role Items
            foreach (var roleItem in _roleItems)
            {
                roleItem.Toggle.interactable = !isEditing;
            }
            RoleInfoNameField.interactable = isEditing;
            // The default role, the leader role and read-only roles cannot be newly set as
            // default.
            SetRoleAsDefaultButton.interactable = isEditing
                && _editViewModel.Role.Id != _alliance.DefaultRoleId
                && _editViewModel.Role.Id != _alliance.LeaderRoleId
                && !_editViewModel.Role.ReadOnly;

            // Permissions
            foreach (var permissionItem in _permissionToggles)
            {
                permissionItem.Toggle.interactable = isEditing && !_editViewModel.Role.ReadOnly;
            }
        }

        private void SetButtonVisibilities(bool isEditing)
        {
            CreateRoleButton.gameObject.SetActive(!isEditing);
            EditRoleButton.gameObject.SetActive(!isEditing);
            RemoveRoleButton.gameObject.SetActive(!isEditing);
            SaveRoleButton.gameObject.SetActive(isEditing);
            DiscardChangesButton.gameObject.SetActive(isEditing);
        }

        #region Role List Methods

        /// <summary>
        /// If the role id is no longer in the list, for example after a deletion, the top role is
        /// selected instead.
        /// </summary>
        private void SelectRoleItem(int roleId)
        {
            AllianceRoleItem roleItem = _roleItems.FirstOrDefault(ri => ri.Role.Id == roleId);
            if (roleItem != null)
            {
                roleItem.Toggle.isOn = true;
            }
            else
            {
                _roleItems[0].Toggle.isOn = true;
            }
        }

        private void OnRankItemClicked(bool isOn)
        {
            // This should be called twice per click, once for de-selecting the current selection, 
            // and once for selected the new selection. We should only take action on the latter, as
            // all of the data in the "de-selection" is already saved to its view model
            if (!isOn)
            {
                return;
            }

            // Get the only item that's selected
            ToggleCustom activeToggle = RoleToggleGroup.ActiveToggles().SingleOrDefault();
            if (activeToggle == null)
            {
                throw new System.InvalidOperationException(
                    "Selected role item is null - this shouldn't be possible. ToggleGroup should be set to NOT allow switching off, " +
                    "and it should NOT allow multiple selection.");
            }

            // Set display
            AllianceRoleItem item = activeToggle.GetComponent<AllianceRoleItem>();
            _selectedRole = item.Role;
            RefreshSelectedRole();
        }

        public void RefreshSelectedRole()
        {
            UpdateViewModelForSelection();
            UpdateSelectedRoleDetails();
        }

        /// <summary>
        /// Builds a new AllianceRole with its own permissions dictionary, so toggle and name edits
        /// change only this copy. The alliance's stored role stays as it was until the server
        /// confirms a save, which is how discarding works.
        /// </summary>
        public void UpdateViewModelForSelection()
        {
            var selectedRole = new AllianceRole()
            {
                Id = _selectedRole.Id,
                Name = _selectedRole.Name,
                Description = _selectedRole.Description,
                Permissions = _selectedRole.Permissions
                    .ToDictionary(perm => perm.Key, perm => perm.Value),
                ReadOnly = _selectedRole.ReadOnly
            };
            _editViewModel = new EditAllianceRoleViewModel(role: selectedRole, setAsDefault: _alliance.DefaultRoleId == selectedRole.Id);
        }

        /// <summary>
        /// Refresh all of the data for the selected role
        /// </summary>
        private void UpdateSelectedRoleDetails()
        {
            // The default role, including one only marked as default in this edit, and read-only
            // roles cannot be removed.
            RemoveRoleButton.interactable = UserCanEdit && !_editViewModel.SetAsDefault && !_editViewModel.Role.ReadOnly;

            RoleInfoNameField.text = _editViewModel.Role.Name;

            bool showSetAsDefaultButton = UserCanEdit
                && _editViewModel.Role.Id != _alliance.LeaderRoleId
                && !_editViewModel.SetAsDefault
                && !_editViewModel.Role.ReadOnly;
            SetRoleAsDefaultButton.gameObject.SetActive(showSetAsDefaultButton);

            var roleInfo = new System.Text.StringBuilder();
            // A role already flagged by OnSetAsDefaultClicked shows the default text before it is
            // saved.
            if (_editViewModel.Role.Id == _alliance.DefaultRoleId || _editViewModel.SetAsDefault)
            {
                roleInfo.AppendLine("This is the default role assigned to new members.");
            }
            else if (_editViewModel.Role.Id == _alliance.LeaderRoleId)
            {
                roleInfo.AppendLine("This is the role of the alliance leader.");
            }

            if (_editViewModel.Role.ReadOnly)
            {
                roleInfo.AppendLine("Permissions are locked.");
            }

            RoleDetailText.text = roleInfo.ToString();

            // Toggles reflect the view model; states are read first because each toggle change
            // copies all toggles back into the view model.
            var states = _permissionToggles
                .Select(p => _editViewModel.Role.HasPermission((AllianceMemberPermission)p.Value))
                .ToList();
            // Setting isOn fires OnPermissionToggleClicked. Because the states were read
            // beforehand, the loop leaves the view model unchanged.
            for (int i = 0; i < _permissionToggles.Count; i++)
            {
                _permissionToggles[i].Toggle.isOn = states[i];
            }
        }

        #endregion

        #region Dialog Button Callbacks
        public void OnCreateRoleClicked()
        {
            var dialog = UI_PanelManager.Instance.Show<GenericInputFieldDialog>();
            // The 24-character limit matches the name field limit set in Setup, and the input is
            // restricted to alphanumeric content.
            dialog.Setup("New Role Name", string.Empty, 24,
                TMPro.TMP_InputField.ContentType.Alphanumeric, OnCreateRoleConfirmed);
        }

        private void OnCreateRoleConfirmed(string roleName)
        {
            NetworkRelay.SendOperation(OperationCode.CreateAllianceRole,
                new ParameterPair(ParameterCode.Name, roleName));
        }

        public void OnRemoveRoleClicked()
        {
            var removeInformation = new System.Text.StringBuilder();

            string roleName = _selectedRole.Name;
            removeInformation.AppendLine($"You are removing the '{roleName}' role");

            var dialog = UI_PanelManager.Instance.Show<GenericDialog>();
            dialog.Setup(removeInformation.ToString(), "Confirm", "Cancel", OnRemoveRoleConfirmed, null, true, true);
        }

        private void OnRemoveRoleConfirmed()
        {
            // Along with the deleted role's id, the current default role id goes under the second
            // role-id parameter.
            NetworkRelay.SendOperation(OperationCode.DeleteAllianceRole,
                new ParameterPair(ParameterCode.AllianceRoleId, _editViewModel.Role.Id),
                new ParameterPair(ParameterCode.AllianceRoleId1, _alliance.DefaultRoleId));
        }

        /// <summary>
        /// Non-editors get no edit mode: both calls receive false and the view stays unchanged.
        /// </summary>
        public void OnEditRoleClicked()
        {
            SetButtonVisibilities(UserCanEdit);
            SetFormInteractability(UserCanEdit);
        }

        /// <summary>
        /// Rebuilding the view model from the unchanged _selectedRole throws away every edit made
        /// since the role was selected.
        /// </summary>
        public void OnDiscardChangesClicked()
        {
            RefreshSelectedRole();
            SetFormInteractability(false);
            SetButtonVisibilities(false);
        }

        public void OnSaveRoleClicked()
        {
            var dialog = UI_PanelManager.Instance.Show<GenericDialog>();
            string roleName = _selectedRole.Name;
            dialog.Setup($"Save changes to {roleName}?", "Yes", "No", OnSaveRoleConfirmed, null, true, true);
        }

        private void OnSaveRoleConfirmed()
        {
            // The edited role copy goes under AllianceRoles, and the pending default flag under
            // Result. The form stays locked until OnUpdateAllianceRoleResponse decides the next
            // state.
            NetworkRelay.SendOperation(OperationCode.UpdateAllianceRole,
                new ParameterPair(ParameterCode.AllianceRoles, _editViewModel.Role),
                new ParameterPair(ParameterCode.Result, _editViewModel.SetAsDefault));

            // Turn off all field interactability
            SetFormInteractability(false);
        }

        public void OnSetAsDefaultClicked()
        {
            // Only the view model changes here. The refresh hides this button, disables removal
            // and shows the default-role text until the save is sent.
            _editViewModel.SetAsDefault = true;
            UpdateSelectedRoleDetails();
        }

        public void OnRoleNameTextFieldEndEdit(string value)
        {
            // The name is written to the copy only when focus leaves the field, so typing without
            // ending the edit does not reach a save.
            if (_editViewModel.Role != null)
            {
                _editViewModel.Role.Name = value;
            }
        }

        /// <summary>
        /// The isOn argument is ignored. Every toggle is written back into the permissions
        /// dictionary each time, which keeps the copy equal to the whole toggle set.
        /// </summary>
        private void OnPermissionToggleClicked(bool isOn)
        {
            if (_editViewModel == null)
            {
                return;
            }

            foreach (IntegerToggle item in _permissionToggles)
            {
                AllianceMemberPermission permission = (AllianceMemberPermission)item.Value;
                _editViewModel.Role.Permissions[permission] = item.IsOn;
            }
        }
        #endregion

        #region Event Listeners

        private void OnAllianceRoleChanged(ExitGames.Client.Photon.EventData eventData)
        {
            // Need to update selected role afterwards
            int selectedRoleId = _selectedRole.Id;

            // The id was captured first because rebuilding selects the top item and overwrites
            // _selectedRole. Any edit in progress is lost when another client changes a role.
            CreateRoleItems();
            SelectRoleItem(selectedRoleId);
        }

        private void OnUpdateAllianceRoleResponse(ExitGames.Client.Photon.OperationResponse response)
        {
            switch (response.ReturnCode)
            {
                // On success the form leaves edit mode. On any other code, editors get the form
                // back with their edits still in place so they can retry.
                case (int)SuccessCode.OK:
                    SetFormInteractability(false);
                    SetButtonVisibilities(false);
                    break;
                default:
                    SetFormInteractability(UserCanEdit);
                    SetButtonVisibilities(UserCanEdit);
                    break;
            }
        }

        #endregion

        #region Cleanup Methods

        private void ClearAll()
        {
            ClearRoles();
            ClearPermissions();
        }

        private void ClearRoles()
        {
            // Unity destroys the objects at the end of the frame, while the tracking list is
            // emptied right away.
            foreach (Transform child in RoleListContainer)
            {
                Destroy(child.gameObject);
            }

            _roleItems.Clear();
        }

        private void ClearPermissions()
        {
            foreach (Transform child in PermissionsListContainer)
            {
                Destroy(child.gameObject);
            }

            _permissionToggles.Clear();
        }
        #endregion
    }
}
