/*
 * Gives UI buttons and event triggers simple entry points that forward to the panel manager, the
 * cell content presenter, the camera and display managers and the network relay. The dismiss
 * methods check UI_Manager.PreventAllCustomInteractions first and only log when it is set. Opening
 * the avatar panel needs a server round trip. Logging out or leaving the game asks for
 * confirmation through the generic dialog before acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Assets.Code;
using Assets.Code.Components.Interface;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts.Panels;
using DG.Tweening;
using Prosper;
using Prosper.Board;
using Prosper.Commons.Entities.Messages;
using DravaRix;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Responses.Operations;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Assets.UI_Resources.UI_Scripts
{
    public class UI_ButtonHelper : MonoBehaviour
    {
        public void ToggleCreateMailDialog()
        {
            UI_PanelManager.Instance.ToggleCreateMailDialog();
        }
        
        public void ToggleMessagePanel()
        {
            UI_PanelManager.Instance.ToggleMessagePanel();
        }
        
        public void ToggleFreightManagementPanel()
        {
            UI_PanelManager.Instance.ToggleFreightManagementPanel();
        }
        
        public void ToggleInventoryPanel()
        {
            UI_PanelManager.Instance.ToggleInventoryPanel();
        }
        
        public void ToggleMovementListPanel()
        {
            UI_PanelManager.Instance.ToggleMovementListPanel();
        }
        
        public void ToggleRankingsPanel()
        {
            UI_PanelManager.Instance.ToggleRankingsPanel();
        }
        
        public void ToggleChatPanel()
        {
            UI_PanelManager.Instance.ToggleChatPanel();
        }
        
        public void ToggleSupportPanel()
        {
            UI_PanelManager.Instance.ToggleSupportPanel();
        }

        /// <summary>
        /// Takes the Cell the event window is opened for.
        /// </summary>
        public void ToggleGameEventPanel(Cell cell)
        {
            UI_PanelManager.Instance.ToggleEventWindow(cell);
        }
        
        public void ToggleStationManagementPanel()
        {
            UI_PanelManager.Instance.ToggleStationManagementPanel();
        }
        
        public void ToggleFleetManagementPanel()
        {
            UI_PanelManager.Instance.ToggleFleetManagementPanel();
        }
        
        public void ToggleAlliancePanel()
        {
            UI_PanelManager.Instance.ToggleAlliancePanel();
        }
        
        public void ToggleFleetCreationDialog()
        {
            UI_PanelManager.Instance.ToggleFleetCreationDialog();
        }

        public void ChangeViewMode()
        {
            DisplayStateManager.Instance.ToggleMode();
        }

        public void ToggleAchievementPanel()
        {
            UI_PanelManager.Instance.ToggleAchievementPanel();
        }

        public void ToggleConstructionPanel()
        {
            UI_PanelManager.Instance.ToggleConstructionPanel();
        }

        public void ToggleShipyardPanel()
        {
            UI_PanelManager.Instance.ToggleShipyardPanel();
        }

        public void ToggleStationInfoPanel()
        {
            UI_PanelManager.Instance.ToggleStationInfoPanel();
        }

        public void ToggleAdminPanel()
        {
            UI_PanelManager.Instance.ToggleAdminPanel();
        }
        
        public void ToggleStationSettingsPanel()
        {
            UI_PanelManager.Instance.ToggleStationSettingsPanel();
        }
        
        public void ToggleSearchPanel()
        {
            UI_PanelManager.Instance.ToggleSearchPanel();
        }

        public void ToggleBuildingsPanel()
        {
            UI_PanelManager.Instance.ToggleBuildingsPanel();
        }
        
        /// <summary>
        /// Same call as ToggleShipyardPanel.
        /// </summary>
        public void ToggleShipyard()
        {
            UI_PanelManager.Instance.ToggleShipyardPanel();
        }

        public void ToggleProfilePanel()
        {
            // Opens the profile dialog for the local player's Id.
            UI_PanelManager.Instance.ToggleProfileDialog(Player.Me.Id);
        }
        
        public void ToggleAvatarSelectionPanel()
        {
            // register local method to be run on next call from server
            Action<GetAvatarImagesPermittedResponse> action = response =>
            {
                // A nonzero ResponseCode leaves the panel closed and logs nothing.
                if (response.ResponseCode != 0)
                {
                    return;
                }

                // The panel gets the player's current avatar image id and the permitted asset ids
                // grouped by group id.
                var idsByGroupId = response.GetAssetIdsByGroupId();
                UI_PanelManager.Instance.ToggleAvatarSelectionPanel(Player.Me.AvatarImageId, idsByGroupId);
            };
            // The handler is registered before the request is sent, so it is in place before any
            // reply can arrive.
            NetworkRelay.AddOnce(action);
            
            // make call to server for available avatars
            var pairs = new List<ParameterPair>
            {
                new ParameterPair(ParameterCode.TargetId, Player.Me.GlobalId)
            };

            // The request carries the player's GlobalId as TargetId.
            NetworkRelay.SendOperation(OperationCode.GetAvatarImagesPermitted, pairs.ToArray());
        }

        public void ToggleGameSettingsPanel()
        {
            UI_PanelManager.Instance.ToggleGameSettingsPanel();
        }

        public void ToggleHelpPanel()
        {
            UI_PanelManager.Instance.ToggleHelpPanel();
        }

        public void ExitCloseUp()
        {
            CloseUpRenderer.Instance.ExitCloseUp();
        }

        public void Dismiss(GameObject panel)
        {
            // When PreventAllCustomInteractions is set, dismissal is skipped and a log line is
            // written instead.
            if (UI_Manager.Instance.PreventAllCustomInteractions)
            {
                Debug.Log("All Custom Click Interactions are Disabled from the UI_Manager");
                return;
            }
            
            UI_PanelManager.Instance.Dismiss(panel);
        }

        public void DismissCurrent()
        {
            if (UI_Manager.Instance.PreventAllCustomInteractions)
            {
                Debug.Log("All Custom Click Interactions are Disabled from the UI_Manager");
                return;
            }
            
            // Dismisses the GameObject this helper sits on.
            UI_PanelManager.Instance.Dismiss(gameObject);
        }

        public void ToggleUi()
        {
            // Flips the main UI canvas on or off; only drawing is switched, and its children stay
            // active.
            UI_Manager.Instance.Canvas.enabled = !UI_Manager.Instance.Canvas.enabled;
        }

        public void DismissLayer(int layerId)
        {
            if (UI_Manager.Instance.PreventAllCustomInteractions)
            {
                Debug.Log("All Custom Click Interactions are Disabled from the UI_Manager");
                return;
            }

            // Casting any int to the enum succeeds, so the value is checked against the
            // SortingLayers members from EnumHelper.GetValues; an id with no matching member
            // throws InvalidEnumArgumentException.
            var layer = (UI_Manager.SortingLayers)layerId;
            if (!EnumHelper.GetValues<UI_Manager.SortingLayers>().Contains(layer))
            {
                throw new InvalidEnumArgumentException();
            }
            
            UI_PanelManager.Instance.Dismiss(layer);
        }
        
        public void DismissCurrentDialog()
        {
            if (UI_Manager.Instance.PreventAllCustomInteractions)
            {
                Debug.Log("All Custom Click Interactions are Disabled from the UI_Manager");
                return;
            }

            UI_PanelManager.Instance.DismissCurrentDialog();
        }

        public void DismissCurrentExclusiveWithCellSelection()
        {
            if (UI_Manager.Instance.PreventAllCustomInteractions)
            {
                Debug.Log("All Custom Click Interactions are Disabled from the UI_Manager");
                return;
            }

            UI_PanelManager.Instance.DismissCurrentExclusiveWithCellSelection();
        }

        /// <summary>
        /// Used to Dismiss the Dialog or the Mask directly from the Button Widget, since all Elements need to have an event trigger for ui efx
        /// </summary>
        /// <param name="state"></param>
        public void DismissMaskDialogState(int state)
        {
            // Event triggers pass an int: 1 maps to true, and any other value such as 0 or 2 maps
            // to false.
            UI_PanelManager.Instance.DismissMaskDialogState( state == 1 );
        }

        public void ToggleSideLayer()
        {
            GameObject sideLayer = UI_PanelManager.Instance.GetSortingLayerTransform(UI_Manager.SortingLayers.Side).gameObject;
            // Flips the Side sorting layer object between active and inactive based on its own
            // activeSelf.
            sideLayer.SetActive(!sideLayer.activeSelf);
        }

        public void ShowFleetSubPanel()
        {
            CellContentPanelPresenter.Instance.ShowFleetSubPanel();
        }

        public void ShowGarrisonSubPanel()
        {
            CellContentPanelPresenter.Instance.ShowGarrisonSubPanel();
        }

        public void ShowOutpostInfoSubPanel()
        {
            CellContentPanelPresenter.Instance.ShowOutpostDetailsSubPanel();
        }

        public void ShowStationDetailsSubPanel()
        {
            CellContentPanelPresenter.Instance.ShowStationDetailsSubPanel();
        }

        public void ShowStationOrdersSubPanel()
        {
            CellContentPanelPresenter.Instance.ShowStationOrdersSubPanel();
        }

        public void ShowVisitorSubPanel()
        {
            CellContentPanelPresenter.Instance.ShowVisitingFleetsSubPanel();
        }
        
        public void ShowStationCardsSubPanel()
        {
            CellContentPanelPresenter.Instance.ShowStationCardsSubPanel();
        }

        public void Logout()
        {
            // ToggleGenericDialog returns the dialog, which is filled with the prompt, two button
            // labels and two callbacks; the second callback is null.
            GenericDialog dialog = UI_PanelManager.Instance.ToggleGenericDialog();
            dialog.Setup(
                "Log out from this server?", 
                "Log out", 
                "Cancel",
                () => StartCoroutine(LogoutSequence()),
                null
            );
        }

        /// <summary>
        /// Runs as a coroutine on this component, so it stops if the component's GameObject is
        /// deactivated or destroyed before the scene load.
        /// </summary>
        private static IEnumerator LogoutSequence()
        {
            NetworkRelay.Instance.DisconnectPeer();
            // Waits half a second of scaled time after disconnecting, then loads the Login scene.
            yield return new WaitForSeconds(0.5f);
            
            SceneManagement.Instance.Load("Login", true, null);
        }

        public void ExitGame()
        {
            GenericDialog dialog = UI_PanelManager.Instance.ToggleGenericDialog();
            // Unlike Logout, these texts go through Loc(), and the confirm action calls LeaveGame
            // directly.
            dialog.Setup(
                "leave_game".Loc(), 
                "Yes".Loc(), 
                "No".Loc(),
                () => GameStateManager.Instance.LeaveGame(),
                null
            );
        }

        public void GoToStation(int index)
        {
            // The index is passed unchanged to the camera control.
            RtsCameraControl.Instance.GoToMyStationNumber(index);
        }
    }
}
