/*
 * Shows the member list and member count for one alliance. Setup records the alliance id and asks
 * the server for its members. The response handler builds one MemberListInfoHolder per member and
 * gives them to the list view. Join, leave and role-change events for the tracked alliance start a
 * full refetch. Listeners are added in OnEnable and removed in OnDisable, so updates arrive only
 * while the panel is enabled.
 */
using System.Linq;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;
using Assets.UI_Resources.UI_Scripts.Text;
using ExitGames.Client.Photon;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Handlers;
using Starborne.Commons.ClientObjects.Alliances;
using Starborne.Shared.Commons.Entities.Alliances;
using Prosper;
using Prosper.Entities.Alliances;
using Starborne.Commons.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class MembersPanel : AAllianceSubPanel
    {
        /// <summary>
        /// The alliance currently shown. Incoming events are compared with it to decide whether to
        /// reload.
        /// </summary>
        private int _allianceId;

        public MembersListView ListView;
        public TextMeshProUGUI MemberCountLabel;


        public override void OnEnable()
        {
            base.OnEnable();

            NetworkRelay.AddListener(OperationCode.FindAllianceMembers, OnAllianceMemberListResponse);

            NetworkRelay.AddListener(EventCode.AllianceMemberJoin, OnAllianceMemberJoined);
            NetworkRelay.AddListener(EventCode.AllianceMemberLeave, OnAllianceMemberLeft);
            NetworkRelay.AddListener(EventCode.AllianceMemberRoleChanged, OnAllianceMemberRoleChanged);
        }

        private void OnAllianceMemberRoleChanged(EventData eventdata)
        {
            var allianceId = (int) eventdata.Parameters.Get(ParameterCode.AllianceId);

            if (allianceId == _allianceId)
            {
                Setup(_allianceId);
            }
        }

        /// <summary>
        /// Every listener added in OnEnable is removed here, so a disabled panel does not react to
        /// responses or events.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();
         
            NetworkRelay.RemoveListener(OperationCode.FindAllianceMembers, OnAllianceMemberListResponse);

            NetworkRelay.RemoveListener(EventCode.AllianceMemberJoin, OnAllianceMemberJoined);
            NetworkRelay.RemoveListener(EventCode.AllianceMemberLeave, OnAllianceMemberLeft);
            NetworkRelay.RemoveListener(EventCode.AllianceMemberRoleChanged, OnAllianceMemberRoleChanged);
        }

		public override void Setup()
        {
            // Without an argument, the panel shows the local player's own alliance.
            Setup(Player.Me.Alliance().Id);
        }

        public override void Setup(int allianceId)
        {
            _allianceId = allianceId;

	        // The count is cleared while the request is pending, so a count from an earlier
	        // alliance is not left on screen.
	        MemberCountLabel.text = string.Empty;

            NetworkRelay.SendOperation(OperationCode.FindAllianceMembers, new ParameterPair(ParameterCode.AllianceId, allianceId));
        }

        private void OnAllianceMemberListResponse(OperationResponse response)
        {
            // A return code of 0 means success. Any other code shows the server's debug message in
            // an error dialog.
            if (response.ReturnCode == 0)
            {
                var allianceMembers = (AllianceMemberInfo[])response.Parameters.Get(ParameterCode.AllianceMemberInfo);
                // Roles are keyed by Id so each member's PlayerRoleId can be resolved.
                // ToDictionary throws on duplicate ids, and the lookup below throws if a member's
                // role id is not in the list.
                var rolesDictionary = ((AllianceRole[]) response.Parameters.Get(ParameterCode.AllianceRoles)).ToDictionary(r => r.Id, r => r);
                var rolesArray = rolesDictionary.Values.ToArray();
                var alliance = AllianceHandler.Instance.GetById((int) response.Parameters.Get(ParameterCode.AllianceId));

                // Every holder shares the same alliance object and the same roles array.
                var holders = allianceMembers.Select(i => new MemberListInfoHolder
                {
						Alliance = alliance,
						Information = i, 
	                    Role = rolesDictionary[i.PlayerRoleId],
						 Roles = rolesArray
                    }).ToList();


                ListView.Initialize(holders);

                // Shows members against the game's maximum alliance size, for example "12 / "
                // followed by GameRules.MaxAllianceSize.
                MemberCountLabel.text = string.Format("{0} / {1}", holders.Count, GameRules.MaxAllianceSize);
            }
            else
            {
                SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog().Setup("Error:\n" + response.DebugMessage, "OK", string.Empty, null, null, true, false);
            }

        }

        /// <summary>
        /// A join and a leave are both handled by refetching the whole list, not by editing rows
        /// one at a time.
        /// </summary>
        private void OnAllianceMemberJoined(EventData data)
        {
            var targetAllianceId = (int)data.Parameters.Get(ParameterCode.AllianceId);

            if (targetAllianceId == _allianceId)
            {
                Setup(_allianceId);
            }
        }

        private void OnAllianceMemberLeft(EventData data)
        {
            var targetAllianceId = (int)data.Parameters.Get(ParameterCode.AllianceId);

            if (targetAllianceId == _allianceId)
            {
                Setup(_allianceId);
            }
        }

    }
}
