using Assets.Code.Components.Interface;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.UI_Resources.UI_Scripts.Panels.PlayerSummary;
#if !FREE
using ExitGames.Client.Photon;
using System.Linq;
using Prosper;
using Prosper.Commons;
using Starborne.Commons;
using Starborne.Commons.Networking;
using Starborne.Client.Assets.Code.Components.Network;
using System;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;
using Starborne.WebCore.Common.ResponseModels;
using JetBrains.Annotations;
#endif

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class CreatePlayerPanel : ViewElementFade
    {
        public GameObject SectorItemPrefab;

        public TextMeshProUGUI ServerNameLabel;

        public TMP_InputField DisplayNameField;

        public RectTransform StartingLocationContainer;

        public ToggleGroupCustom ToggleGroup;

        public AvatarImage AvatarImage;

        #region Behavior

        public GameObject CreateSectorItem()
        {
            var item = Instantiate(SectorItemPrefab);
            item.transform.SetParent(StartingLocationContainer, false);

            return item;
        }

        public void Clear()
        {
            foreach (Transform child in StartingLocationContainer)
                Destroy(child.gameObject);
        }

        #endregion
    }
}
#if !FREE
namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class CreatePlayerPanelPresenter : Presenter<CreatePlayerPanel>
    {
        /// <summary>
        /// Set in Setup() 
        /// </summary>
        private ServerModel _selectedServer;

        /// <summary>
        /// Initialized with the first avatar id in _avatarIds. But once it's set in UI_PanelManager.ToggleAvatarSelectionPanel() callback and
        /// set on AvatarImage that becomes the selected avatarid.
        /// </summary>
        private string _selectedAvatarId;

        /// <summary>
        /// Set by Setup(),  need to keep a reference so that when clicking the intial "edit" button in AvatarImage we have 
        /// the list to display to user on the "select character image" screen.
        /// </summary>
        private Dictionary<string, string[]> _avatarIds;


        [UsedImplicitly]
        public void OnEnable()
        {
            NetworkRelay.AddListener(OperationCode.AddPlayer, OnAddPlayerResponse);
            View.DisplayNameField.Select();
        }

        [UsedImplicitly]
        public void OnDisable()
        {
            NetworkRelay.RemoveListener(OperationCode.AddPlayer, OnAddPlayerResponse);
            View.DisplayNameField.text = string.Empty;
        }


        public void Setup(ServerModel server, SectorInfo sectorInfo, Dictionary<string, string[]> avatarImageIdsByGroupId)
        {
            View.Clear();
            _selectedServer = server;
            View.ServerNameLabel.text = string.Format("on {0}", _selectedServer.ServerName);

            /**
             * Setup random/new starting sector
             */
            var item = View.CreateSectorItem();
            var itemToggle = item.GetComponent<IntegerToggle>();
            itemToggle.Value = -1;
            itemToggle.Label.text = "Random sector";
            itemToggle.Group = View.ToggleGroup;
            itemToggle.IsOn = true;

            /**
             * Setup starting locations made available by the server
             */
            foreach (var zoneInfo in sectorInfo.Zones)
            {
                var newItem = View.CreateSectorItem();
                var newItemToggle = newItem.GetComponent<IntegerToggle>();
                if (zoneInfo.IsFull())
                    newItemToggle.Toggle.interactable = false;

                newItemToggle.Value = zoneInfo.ZoneId;
                newItemToggle.Label.text = zoneInfo.Name + "  " + zoneInfo.PlayerCount.ToString().PadLeft(3) + " / " + zoneInfo.PlayerCapacity.ToString().PadRight(3);
                newItemToggle.Group = View.ToggleGroup;
                newItemToggle.IsOn = false;
            }
             
            // Initial selection is just the first avatar id
            _selectedAvatarId = avatarImageIdsByGroupId.First().Value.First();
            _avatarIds = avatarImageIdsByGroupId;
        }

        public void AddPlayer()
        {
            var displayName = View.DisplayNameField.text;

            if (displayName.Length < 1)
            {
                View.DisplayNameField.Select();
                return;
            }

            var selectedValue = -1;
            var selectedToggle = View.ToggleGroup.ActiveToggles().SingleOrDefault();
            if (selectedToggle != null)
            {
                var intToggle = selectedToggle.GetComponent<IntegerToggle>();
                if (intToggle != null)
                    selectedValue = intToggle.Value;
            }

            NetworkRelay.SendOperation(
                OperationCode.AddPlayer,
                new ParameterPair(ParameterCode.DisplayName, displayName),
                new ParameterPair(ParameterCode.ZoneId, selectedValue),
                new ParameterPair(ParameterCode.ProfileImageId, _selectedAvatarId));
            

            LoadingDialogHelper.ShowCreatingPlayer();
        }

        public void Disconnect()
        {
            NetworkRelay.Instance.DisconnectPeer();
            UI_PanelManager.Instance.ShowServerListPanel();
        }

        [UsedImplicitly]
        void Update()
        {
            if (!View.ToggledOn) return;

            if (TeamUtility.IO.InputManager.GetKeyUp(KeyCode.Tab))
                View.DisplayNameField.Select();
        }

        void OnAddPlayerResponse(OperationResponse response)
        {
            if (response.ReturnCode == (int)ReturnCode.Ok)
            {
                NetworkRelay.SendOperation(OperationCode.LeaveStation);
                LoadingDialogHelper.ShowJoiningServer();
            }
            else if (response.ReturnCode == (int)ReturnCode.PlayerNameTaken)
            {
                const string message = "Display name is taken, please choose a different name.";
                UI_PanelManager.Instance.Show<GenericInfo>().Setup(message);
            }
            else
            {
                UI_PanelManager.Instance.Show<GenericInfo>().Setup(response.DebugMessage);
            }
        }

        public void EditProfilePicture()
        {
            UI_PanelManager.Instance.ToggleAvatarSelectionPanel(_selectedAvatarId, _avatarIds, OnSelectProfilePicture);
        }

        void OnSelectProfilePicture(string selectedAvatarId)
        {
            _selectedAvatarId = selectedAvatarId;
            View.AvatarImage.Setup(_selectedAvatarId);
        }
    }
}
#endif
