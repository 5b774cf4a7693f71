/*
 * Shows a player's name and either their alliance link and role or, when they have no alliance, an
 * invite button if the local player is allowed to invite them.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Text;
using Prosper;
using Prosper.Entities.Alliances;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class PlayerProfilePanel : ViewElement
    {
        [Header("UI Elements")]

        [SerializeField]
        private TextMeshProUGUI _name;
        [SerializeField]
        private TextMeshProUGUI _allianceName;
        [SerializeField]
        private TextMeshProUGUI _allianceRank;
        [SerializeField]
        private GameObject _allianceRoot;

        [SerializeField]
        private GameObject _inviteButton;

        public void DisplayPlayer(Player player)
        {
            _name.text = player.Name;
            var alliance = player.Alliance();
            if (alliance != null)
            {
                _allianceRoot.SetActive(true);
                // A player who is already in an alliance never gets the invite button.
                _inviteButton.SetActive(false);

                _allianceName.SetAllianceLink(alliance.Id);
                // The rank text is the name of the role the alliance assigns to this player.
                _allianceRank.text = alliance.GetRole(player).Name;
            }
            else
            {
                _allianceRoot.SetActive(false);

                // The invite button is never shown on the local player's own profile.
                if (player.Id == Player.Me.Id)
                {
                    _inviteButton.SetActive(false);
                }
                else
                {
                    // For another player, the button appears only when the local player's alliance
                    // exists, grants INVITE_TO_ALLIANCE to the local player, and is not full.
                    var myAlliance = Player.Me.Alliance();
                    if (myAlliance != null && myAlliance.HasPlayerPermission(Player.Me, AllianceMemberPermission.INVITE_TO_ALLIANCE) && !myAlliance.IsFull())
                    {
                        _inviteButton.SetActive(true);
                    }
                    else
                    {
                        _inviteButton.SetActive(false);
                    }
                }
            }
        }
    }
}
