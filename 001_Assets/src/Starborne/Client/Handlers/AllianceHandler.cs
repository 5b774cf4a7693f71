/*
 * Keeps the client's cache of alliances in step with the server and sends alliance requests to it.
 * The public request methods check the request locally against the client's own player
 * (PlayerManager.Me), then send an operation through NetworkRelay. The results come back as
 * operation responses or server events. Their handlers update the cached Alliance objects, the
 * members, roles and flags, and each member empire's alliance link, and only then raise the
 * matching static event, so subscribers see the new state. OnInitialized registers every listener
 * and relation forwarder, and OnCleared removes each of them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Client.UI;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using Prosper.Managers;
using DravaRix;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Entities;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Entities.Alliances;

namespace Starborne.Client.Handlers
{
    /// <summary>
    /// Handler for client alliance actions
    /// </summary>
    public class AllianceHandler : AClientHandler<Alliance, int>, IAllianceHandler
    {
        /// <summary>
        /// Resolves the handler through ClientServices on every access instead of caching a
        /// reference.
        /// </summary>
        public static AllianceHandler Instance => ClientServices.Get<AllianceHandler>();

        /// <summary>
        /// Raised from the TriggerItemsAdded override. OnInitialized also forwards it to
        /// RelationChanged.
        /// </summary>
        public static event Action<Alliance[]> AlliancesAdded;

        public static event Action<Alliance> AllianceTitleChanged;
        public static event Action<Alliance> AlliancePermissionsChanged;
        public static event Action<Alliance> AllianceColorChanged;

        /// <summary>
        /// Raised from the TriggerItemsRemoved override, whatever the reason for the removal.
        /// </summary>
        public static event Action<Alliance[]> AlliancesDisbanded;
        public static event Action<Alliance> AllianceAvailabilityChanged;
        /// <summary>
        /// The arguments are (changed alliance, other alliance). It is raised by relation events,
        /// and also once for each alliance with a color setting when the client joins, leaves or an
        /// alliance is removed.
        /// </summary>
        public static event Action<Alliance, Alliance> AllianceRelationChanged;
        public static event Action<Alliance, Player> AllianceMemberJoined;
        public static event Action<Alliance, Player> AllianceMemberLeft;

        public static event Action<Alliance, Player> AllianceApplicationReceived;
        public static event Action<Alliance, Player> AllianceApplicationRemoved;
        /// <summary>
        /// The int is the member's new role id, as received from the server.
        /// </summary>
        public static event Action<Alliance, Player, int> AllianceMemberRoleChanged;

        public static event Action<Alliance, HexIndex, Player> AllianceFlagPlaced;
        public static event Action<Alliance, HexIndex, Player> AllianceFlagRemoved;

        public static event Action<Alliance> AllianceRolesChanged;

        /// <summary>
        /// A parameterless summary event. It fires whenever alliances are added or disbanded or a
        /// member joins or leaves, through the TriggerRelationChanged adapters.
        /// </summary>
        public static event Action RelationChanged;

        /// <summary>
        /// The first three listeners take responses to the client's own operations. The rest take
        /// server-pushed events. Each AddListener here has a matching RemoveListener in OnCleared,
        /// so keep the two lists in step when adding a handler.
        /// </summary>
        protected override void OnInitialized()
        {
            AddListener(OperationCode.CreateAlliance, OnCreateAlliance);
            AddListener(OperationCode.LeaveAlliance, OnLeftAlliance);
            AddListener(OperationCode.RespondToInvitation, OnInviteDecision);
            
            AddListener(EventCode.AddedAlliances, OnAlliancesAdded);
            AddListener(EventCode.AllianceRemoved, OnAllianceRemoved);
            AddListener(EventCode.AddedAllianceMember, OnMemberJoined);
            AddListener(EventCode.RemovedAllianceMember, OnMemberLeft);
            AddListener(EventCode.AddedAllianceApplication, OnApplicationReceived);
            AddListener(EventCode.RemovedAllianceApplication, OnApplicationRemoved);
            AddListener(EventCode.AllianceAvailabilityChanged, OnAvailabilityChanged);
            AddListener(EventCode.AllianceRelationChanged, OnRelationChanged);
            AddListener(EventCode.AllianceColorChanged, OnAllianceColorChanged);
            AddListener(EventCode.AllianceMemberRoleChanged, OnMemberRoleChanged);
            AddListener(EventCode.AddedAllianceFlag, OnFlagPlaced);
            AddListener(EventCode.RemovedAllianceFlag, OnFlagRemoved);
            AddListener(EventCode.AllianceRoleChanged, OnRoleChanged);
            AddListener(EventCode.AllianceRoleAdded, OnRoleAdded);
            AddListener(EventCode.AllianceRoleRemoved, OnRoleRemoved);

            // These events are static, so these subscriptions outlive the instance until OnCleared
            // removes them. If initialization runs twice without a clear, RelationChanged fires
            // twice for each change.
            AlliancesDisbanded += TriggerRelationChanged;
            AlliancesAdded += TriggerRelationChanged;
            AllianceMemberJoined += TriggerRelationChanged;
            AllianceMemberLeft += TriggerRelationChanged;
        }

        protected override void OnCleared()
        {
            RemoveListener(OperationCode.CreateAlliance, OnCreateAlliance);
            RemoveListener(OperationCode.LeaveAlliance, OnLeftAlliance);
            RemoveListener(OperationCode.RespondToInvitation, OnInviteDecision);
            RemoveListener(EventCode.AddedAlliances, OnAlliancesAdded);
            RemoveListener(EventCode.AllianceRemoved, OnAllianceRemoved);
            RemoveListener(EventCode.AddedAllianceMember, OnMemberJoined);
            RemoveListener(EventCode.RemovedAllianceMember, OnMemberLeft);
            RemoveListener(EventCode.AddedAllianceApplication, OnApplicationReceived);
            RemoveListener(EventCode.RemovedAllianceApplication, OnApplicationRemoved);
            RemoveListener(EventCode.AllianceAvailabilityChanged, OnAvailabilityChanged);
            RemoveListener(EventCode.AllianceRelationChanged, OnRelationChanged);
            RemoveListener(EventCode.AllianceColorChanged, OnAllianceColorChanged);
            RemoveListener(EventCode.AllianceMemberRoleChanged, OnMemberRoleChanged);
            RemoveListener(EventCode.AddedAllianceFlag, OnFlagPlaced);
            RemoveListener(EventCode.RemovedAllianceFlag, OnFlagRemoved);
            RemoveListener(EventCode.AllianceRoleChanged, OnRoleChanged);
            RemoveListener(EventCode.AllianceRoleAdded, OnRoleAdded);
            RemoveListener(EventCode.AllianceRoleRemoved, OnRoleRemoved);

            // The method groups create delegates equal to the ones added in OnInitialized, so each
            // removal matches its subscription.
            AlliancesDisbanded -= TriggerRelationChanged;
            AlliancesAdded -= TriggerRelationChanged;
            AllianceMemberJoined -= TriggerRelationChanged;
            AllianceMemberLeft -= TriggerRelationChanged;
        }

        /// <summary>
        /// A null empire gives null. Otherwise the lookup goes by the empire's AllianceId in the
        /// cache.
        /// </summary>
        public Alliance GetAllianceFor(Empire empire)
        {
            if (empire == null) return null;

            var alliance = GetById(empire.AllianceId);
            return alliance;
        }

        /// <summary>
        /// Resolves the alliance through the empire the player rules, not through member lists. If
        /// EmpireManager finds no empire, the null-conditional gives null, but a null member throws
        /// at member.Id.
        /// </summary>
        public Alliance GetAllianceFor(Player member)
        {
            var memberEmpire = EmpireManager.RuledByID(member.Id);
            return memberEmpire?.Alliance;
        }

        /// <summary>
        /// Matches case-insensitively by lowercasing both sides with the current culture. It gives
        /// null when no name matches. SingleOrDefault throws InvalidOperationException if two
        /// cached alliances have names that differ only by case.
        /// </summary>
        public Alliance WithName(string name)
        {
            var nameLowercase = name.ToLower();
            var result = GetAll().SingleOrDefault(x => x.Name.ToLower().Equals(nameLowercase));
            return result;
        }

        /// <summary>
        /// Returns a deferred query, so the IsOpen filter is applied each time the result is
        /// enumerated, against the cache as it is then.
        /// </summary>
        public IEnumerable<Alliance> GetJoinable()
        {
            var player = PlayerManager.Me;
            var joinnable = GetAll().Where(x => x.IsOpen);
            return joinnable;
        }

        /// <summary>
        /// Deferred like GetJoinable. Every cached alliance is tested, including the given alliance
        /// itself.
        /// </summary>
        public IEnumerable<Alliance> GetAlliancesByRelationTo(
            Alliance alliance, 
            AllianceRelationType relationType)
        {
            var results = GetAll().Where(a => a.GetRelationWith(alliance) == relationType);
            return results;
        }

        public Alliance Get(int id)
        {
            return GetById(id);
        }

        /// <summary>
        /// The checks run in order, so the first failing rule decides which exception is thrown.
        /// Only the client's own player, as leader of their own alliance, can disband.
        /// </summary>
        public void Disband(Player playerDisbanding, Alliance alliance)
        {
            if (playerDisbanding == null)
                throw new ArgumentNullException("Can't disband alliance; player is null");
            if (alliance == null)
                throw new ArgumentNullException("Can't disband alliance; alliance is null");
            if (playerDisbanding != PlayerManager.Me)
                throw new ArgumentNullException("Can't disband alliance; player is not client's Player instance");
            if (playerDisbanding.Alliance() != alliance)
                throw new ArgumentException("Can't disband alliance; player's alliance is not alliance being disbanded");
            if (alliance.GetLeader().Player != playerDisbanding)
                throw new ArgumentException("Can't disband alliance; player is not the alliance Leader");

            // No alliance id is sent, so the server must resolve the target alliance from the
            // sender. The cache changes only later, through the AllianceRemoved event.
            NetworkRelay.SendOperation(OperationCode.DisbandAlliance);
        }

        /// <summary>
        /// The outcome arrives in OnLeftAlliance as the LeaveAlliance response.
        /// </summary>
        public void LeaveAlliance(Player playerLeaving)
        {
            if (playerLeaving != PlayerManager.Me)
                throw new ArgumentException("Can't leave alliance; player is not client player instance");
            if (PlayerManager.Me.Alliance() == null)
                throw new ArgumentNullException("Can't leave alliance; player is not part of an Alliance");

            NetworkRelay.SendOperation(OperationCode.LeaveAlliance);
        }

        /// <summary>
        /// The kicker must be the client's player, must share an alliance with the kicked player,
        /// and must hold CanKickPlayers. Only the kicked player's id is sent.
        /// </summary>
        public void KickMember(Player playerKicking, Player playerKicked)
        {
            if (playerKicking == null)
                throw new ArgumentNullException("Can't kick alliance member; kicker is null");
            if (playerKicking != PlayerManager.Me)
                throw new ArgumentException("Can't kick alliance member; kicker is not client's player instance");
            if (playerKicked == null)
                throw new ArgumentNullException("Can't kick alliance member; kicked is null");

            var alliance = playerKicking.Alliance();

            if (alliance == null)
                throw new ArgumentNullException("Can't kick alliance member; kicker is not part of an Alliance");
            if (playerKicked.Alliance() != alliance)
                throw new ArgumentNullException("Can't kick alliance member; kicker is not part of same Alliance as kicked");
            if (!alliance.HasPlayerPermission(playerKicking, AllianceMemberPermission.CanKickPlayers))
                throw new ArgumentException("Can't kick alliance member; kicker lacks sufficient permissions");

            var parameters = new ParameterPair(ParameterCode.PlayerID, playerKicked.Id);
            NetworkRelay.SendOperation(OperationCode.KickMemberFromAlliance, parameters);
        }

        private void OnCreateAlliance(OperationResponse response)
        {
            if (response.ReturnCode == ReturnCode.OK)
            {
                var alliance = (Alliance) response.Parameters.Get(ParameterCode.AllianceData);
                var leader = (AllianceMember) response.Parameters.Get(ParameterCode.MemberData);
            }
        }

        /// <summary>
        /// Only an OK response with IsAccepted true changes state. A declined invitation or a
        /// failed response leaves the cache untouched.
        /// </summary>
        private void OnInviteDecision(OperationResponse response)
        {
            if (response.ReturnCode == ReturnCode.OK)
            {
                var accepted = (bool) response.Parameters.Get(ParameterCode.IsAccepted);
                if (accepted)
                {
                    var alliance = (Alliance) response.Parameters.Get(ParameterCode.AllianceData);
                    // Removing by id before Add replaces any cached copy with the alliance object
                    // carried in the response.
                    Remove(alliance.Id);
                    Add(alliance);

                    // The lookup result is turned into an array before any handler runs, so each
                    // id is resolved exactly once.
                    var others = alliance.GetAllianceIdsWithColorSetting()
                        .Select(x => GetById(x))
                        .ToArray();

                    // Each alliance that the joined alliance keeps a color setting for gets its
                    // own AllianceRelationChanged call.
                    if (AllianceRelationChanged != null)
                    {
                        foreach (var other in others)
                            AllianceRelationChanged(alliance, other);
                    }
                }
            }
        }

        /// <summary>
        /// A HOLD reply shows a dialog saying that entering or leaving alliances is disabled. It
        /// then falls through to the OK check and returns there.
        /// </summary>
        private void OnLeftAlliance(OperationResponse response)
        {
            if (response.ReturnCode == ReturnCode.HOLD)
            {
                DialogManager.ShowConfirmationDialog("Unavailable", "Entering or leaving" +
                    " Alliances has been temporarily disabled", null);
            }

            if (response.ReturnCode != ReturnCode.OK)
                return;

            // This handler does not change the cache. It only raises AllianceRelationChanged for
            // each alliance that the left alliance has a color setting for.
            var alliance = (Alliance) response.Parameters.Get(ParameterCode.AllianceData);

            var others = alliance.GetAllianceIdsWithColorSetting()
                .Select(x => GetById(x))
                .ToArray();

            if (AllianceRelationChanged != null)
            {
                foreach (var other in others)
                    AllianceRelationChanged(alliance, other);
            }
        }

        /// <summary>
        /// Allowed only for the client's own player when not already in an alliance, and only if
        /// the target IsOpen. Both the alliance id and the applicant id are sent.
        /// </summary>
        public void Apply(Alliance alliance, Player applicant)
        {
            if (alliance == null)
                throw new ArgumentNullException("Can't apply to alliance; alliance is null");
            if (applicant == null)
                throw new ArgumentNullException("Can't apply to alliance; applicant is null");
            if (applicant != PlayerManager.Me)
                throw new ArgumentException("Can't paply to alliance; applicant is not client's player instance");
            if (applicant.Alliance() != null)
                throw new ArgumentException("Can't apply to alliance; applicant is already part of an alliance");
            if (!alliance.IsOpen)
                throw new ArgumentException("Can't apply to alliance; alliance is not accepting invitations");

            var parameters = new ParameterPair(ParameterCode.AllianceID, alliance.Id);
            var senderParameters = new ParameterPair(ParameterCode.PlayerID, applicant.Id);
            NetworkRelay.SendOperation(OperationCode.ApplyToAlliance, parameters, senderParameters);
        }

        /// <summary>
        /// No local check is made here. A null applicant throws NullReferenceException when
        /// applicant.Id is read.
        /// </summary>
        public void RespondToApplication(Player applicant, bool decision)
        {
            NetworkRelay.SendOperation(OperationCode.RespondToAllianceApplication,
                new ParameterPair(ParameterCode.PlayerID, applicant.Id),
                new ParameterPair(ParameterCode.IsAccepted, decision));
        }

        /// <summary>
        /// Requires the EditRelationships permission. No alliance id is sent. The cached IsOpen
        /// flag is not changed here; OnAvailabilityChanged sets it when the
        /// AllianceAvailabilityChanged event arrives.
        /// </summary>
        public void SetAvailability(Player playerChanging, bool newValue)
        {
            if (playerChanging == null)
                throw new ArgumentNullException("Can't set alliance availability; player is null");
            if (playerChanging != PlayerManager.Me)
                throw new ArgumentException("Can't set alliance availability; player is not client's player instance");

            var alliance = playerChanging.Alliance();
            if (alliance == null)
                throw new ArgumentException("Can't set alliance availability; alliance is null");

            var member = alliance.GetMember(playerChanging);
            if (!alliance.HasPlayerPermission(playerChanging, AllianceMemberPermission.EditRelationships))
                throw new ArgumentException("Can't set alliance availability; player lacks sufficient rights");

            var parameters = new ParameterPair(ParameterCode.IsVisibleToEveryone, newValue);
            NetworkRelay.SendOperation(OperationCode.ToggleAllianceAvailability, parameters);
        }

        /// <summary>
        /// Sent without local checks. The color id goes under the PrimaryColor key, and
        /// OnAllianceColorChanged reads the same key back.
        /// </summary>
        public void RequestSetTargetAllianceColor(int otherAllianceId, int colorId)
        {
            NetworkRelay.SendOperation(OperationCode.SetTargetAllianceColor,
                new ParameterPair(ParameterCode.AllianceID, otherAllianceId),
                new ParameterPair(ParameterCode.PrimaryColor, colorId));
        }

        /// <summary>
        /// The relation type travels as a byte. OnRelationChanged casts the received value back to
        /// AllianceRelationType.
        /// </summary>
        public void RequestAddRelation(int otherAllianceId, AllianceRelationType relationType)
        {
            NetworkRelay.SendOperation(OperationCode.SetAllianceRelationWith,
                new ParameterPair(ParameterCode.AllianceID, otherAllianceId),
                new ParameterPair(ParameterCode.RelationshipChange, (byte) relationType));
        }

        /// <summary>
        /// Only the other alliance's id is sent, with no local checks.
        /// </summary>
        public void RequestRemoveRelation(int otherAllianceId)
        {
            NetworkRelay.SendOperation(OperationCode.RemoveRelationWithAlliance,
                new ParameterPair(ParameterCode.AllianceID, otherAllianceId));
        }

        /// <summary>
        /// Both players must be in the client's alliance. The leader role cannot be assigned this
        /// way, because that goes through RequestPromoteToAllianceLeader. The target must not hold
        /// the leader role, and the client needs EditRelationships.
        /// </summary>
        public void RequestSetAllianceMemberRole(Player targetPlayer, AllianceRole role)
        {
            if (targetPlayer == null)
                throw new ArgumentNullException("Can't set alliance role; target player is null");

            var clientPlayer = PlayerManager.Me;
            if (clientPlayer == null)
                throw new ArgumentNullException("Can't set alliance role; client is null");

            var alliance = clientPlayer.Alliance();
            if (alliance == null)
                throw new ArgumentNullException("Can't set alliance role; client is not in an alliance");
            if (alliance != targetPlayer.Alliance())
                throw new ArgumentException("Can't set alliance role; players are not in the same alliance");
            if (role.Id == alliance.LeaderRoleId)
                throw new ArgumentException("Can't set alliance leader. Use RequestPromoteAllianceToLeader instead");

            var targetMember = alliance.GetMember(targetPlayer);
            if (targetMember.RoleId == alliance.LeaderRoleId)
                throw new InvalidOperationException("Can't set alliance role; target player outranks client");
            if(!alliance.HasPlayerPermission(clientPlayer, AllianceMemberPermission.EditRelationships))
                throw new InvalidOperationException("Can't set alliance role; client has insufficient rights");

            NetworkRelay.SendOperation(OperationCode.SetAllianceMemberRole,
                new ParameterPair(ParameterCode.PlayerID, targetPlayer.Id),
                new ParameterPair(ParameterCode.AllianceRoleID, role.Id));
        }

        /// <summary>
        /// Only the current leader may promote. The target must be in the same alliance and must
        /// not already be leader. Only the target's id is sent.
        /// </summary>
        public void RequestPromoteToAllianceLeader(Player targetPlayer)
        {
            if (targetPlayer == null)
                throw new ArgumentNullException("Can't set alliance role; target player is null");

            var clientPlayer = PlayerManager.Me;
            if (clientPlayer == null)
                throw new ArgumentNullException("Can't set alliance role; client is null");

            var alliance = clientPlayer.Alliance();
            if (alliance == null)
                throw new ArgumentNullException("Can't set alliance role; client is not in an alliance");
            if (alliance != targetPlayer.Alliance())
                throw new ArgumentException("Can't set alliance role; players are not in the same alliance");

            if (alliance.GetRole(Player.Me) != alliance.GetLeaderRole())
                throw new InvalidOperationException("Only the leader can promote another player to leader");

            var targetMember = alliance.GetMember(targetPlayer);
            if (targetMember.RoleId == alliance.LeaderRoleId)
                throw new InvalidOperationException("Can't promote; target player is the leader");

            NetworkRelay.SendOperation(OperationCode.PromoteAllianceMember,
                new ParameterPair(ParameterCode.PlayerID, targetPlayer.Id));
        }

        /// <summary>
        /// Unboxing needs the exact boxed type: alliance ids arrive as int and player ids as short,
        /// and any other type throws InvalidCastException. The alliance must already be cached, or
        /// AddApplication is called on null.
        /// </summary>
        private void OnApplicationReceived(EventData data)
        {
            var allianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var playerId = (short) data.Parameters.Get(ParameterCode.PlayerID);

            var alliance = GetById(allianceId);
            var player = PlayerManager.Number(playerId);
            alliance.AddApplication(player);

            if (AllianceApplicationReceived != null)
                AllianceApplicationReceived(alliance, player);
        }

        /// <summary>
        /// Mirrors OnApplicationReceived: the application is removed from the cached alliance
        /// before AllianceApplicationRemoved is raised.
        /// </summary>
        private void OnApplicationRemoved(EventData data)
        {
            var allianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var playerId = (short) data.Parameters.Get(ParameterCode.PlayerID);

            var alliance = GetById(allianceId);
            var player = PlayerManager.Number(playerId);
            alliance.RemoveApplicationFrom(player);

            if (AllianceApplicationRemoved != null)
                AllianceApplicationRemoved(alliance, player);
        }

        /// <summary>
        /// Setting the open flag changes what GetJoinable returns and whether Apply passes its
        /// IsOpen check.
        /// </summary>
        private void OnAvailabilityChanged(EventData data)
        {
            var allianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var isAvailable = (bool) data.Parameters.Get(ParameterCode.IsVisibleToEveryone);

            var alliance = GetById(allianceId);
            alliance.SetOpen(isAvailable);

            if (AllianceAvailabilityChanged != null)
                AllianceAvailabilityChanged(alliance);
        }

        /// <summary>
        /// AllianceID is the alliance that set the relation and AllianceID2 is its target. The
        /// relation is recorded through the setter's SetRelation, and subscribers receive (setter,
        /// target).
        /// </summary>
        private void OnRelationChanged(EventData data)
        {
            var setterAllianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var targetAllianceId = (int) data.Parameters.Get(ParameterCode.AllianceID2);
            var relationType = (AllianceRelationType) data.Parameters.Get(ParameterCode.RelationshipChange);

            var targetAlliance = GetById(targetAllianceId);
            var setterAlliance = GetById(setterAllianceId);
            setterAlliance.SetRelation(targetAlliance, relationType);

            if (AllianceRelationChanged != null)
                AllianceRelationChanged(setterAlliance, targetAlliance);
        }

        /// <summary>
        /// Color choices are stored on the client's own alliance, keyed by the id of the alliance
        /// the event names. The event is raised with that named alliance, looked up from the cache.
        /// </summary>
        private void OnAllianceColorChanged(EventData data)
        {
            var setterAllianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var newColorId = (int) data.Parameters.Get(ParameterCode.PrimaryColor);

            var targetAlliance = GetById(setterAllianceId);
            var playerAlliance = PlayerManager.Me.Alliance();
            playerAlliance.SetColorOf(setterAllianceId, newColorId);

            if (AllianceColorChanged != null)
                AllianceColorChanged(targetAlliance);
        }

        /// <summary>
        /// The member is added, then pending invitations for the joined player are cleared, then
        /// AllianceMemberJoined fires, which also triggers RelationChanged.
        /// </summary>
        private void OnMemberJoined(EventData data)
        {
            var allianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var member = data.Parameters.Get(ParameterCode.MemberData) as AllianceMember;

            var alliance = GetById(allianceId);
            AddMemberToAlliance(member, alliance);
            AllianceInvitationHandler.Instance.ClearInvitationsFor(member.Player);

            if (AllianceMemberJoined != null)
                AllianceMemberJoined(alliance, member.Player);
        }

        /// <summary>
        /// The PlayerId check makes a repeated join event harmless: no duplicate member is added.
        /// The empire link is still set every time, and the empire must exist or SetAlliance is
        /// called on null.
        /// </summary>
        private void AddMemberToAlliance(AllianceMember member, Alliance alliance)
        {
            if (alliance.Members.All(x => x.PlayerId != member.PlayerId))
                alliance.AddMember(member);

            var referencedPlayerEmpire = EmpireManager.RuledByID(member.PlayerId);
            referencedPlayerEmpire.SetAlliance(alliance);
        }

        /// <summary>
        /// An event for an alliance that is not cached is ignored entirely. The player's empire
        /// keeps its alliance link in that case.
        /// </summary>
        private void OnMemberLeft(EventData data)
        {
            var allianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var playerId = (short)data.Parameters.Get(ParameterCode.PlayerID);

            var alliance = GetById(allianceId);
            if (alliance != null)
            {
                // The member is removed from the alliance and the empire is unlinked before
                // AllianceMemberLeft fires.
                var player = PlayerManager.Number(playerId);
                alliance.RemovePlayer(player);

                var playerEmpire = EmpireManager.RuledBy(player);
                playerEmpire.SetAlliance(null);

                if (AllianceMemberLeft != null)
                    AllianceMemberLeft(alliance, player);
            }
        }

        /// <summary>
        /// Rejects a null array or any null entry before any state is touched, so a bad payload
        /// changes nothing.
        /// </summary>
        private void OnAlliancesAdded(EventData data)
        {
            var alliances = (Alliance[]) data.Parameters.Get(ParameterCode.AllianceData);

            if (alliances == null)
                throw new ArgumentException("Can't add Alliance(s); Alliance array is null");
            if (alliances.Any(x => x == null))
                throw new ArgumentException("Can't add Alliance(s); Alliance array contains null entries");

            AddAlliances(alliances);
        }

        /// <summary>
        /// The alliance is taken from the placing player's current alliance, not from the event, so
        /// the player's empire must already be linked.
        /// </summary>
        private void OnFlagPlaced(EventData data)
        {
            var hex = (HexIndex) data.Parameters.Get(ParameterCode.Location);
            var playerId = (short) data.Parameters.Get(ParameterCode.PlayerID);

            var player = PlayerManager.Number(playerId);
            var alliance = player.Alliance();
            alliance.AddFlag(hex);

            if (AllianceFlagPlaced != null)
                AllianceFlagPlaced(alliance, hex, player);
        }

        /// <summary>
        /// Same lookup as OnFlagPlaced: the flag is removed from the alliance the player currently
        /// belongs to.
        /// </summary>
        private void OnFlagRemoved(EventData data)
        {
            var hex = (HexIndex) data.Parameters.Get(ParameterCode.Location);
            var playerId = (short) data.Parameters.Get(ParameterCode.PlayerID);

            var player = PlayerManager.Number(playerId);
            var alliance = player.Alliance();
            alliance.RemoveFlag(hex);

            if (AllianceFlagRemoved != null)
                AllianceFlagRemoved(alliance, hex, player);
        }

        /// <summary>
        /// Looks up the member by player inside the given alliance and sets the new role id before
        /// raising the event.
        /// </summary>
        private void OnMemberRoleChanged(EventData data)
        {
            var allianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var alliance = GetById(allianceId);
            var roleId = (int) data.Parameters.Get(ParameterCode.AllianceRoleID);
            var playerId = (short) data.Parameters.Get(ParameterCode.PlayerID);

            var player = PlayerManager.Number(playerId);
            var member = alliance.GetMember(player);
            member.SetRole(roleId);
            
            if (AllianceMemberRoleChanged != null)
                AllianceMemberRoleChanged(alliance, player, roleId);
        }

        /// <summary>
        /// The received role is stored under its own id in Roles. The IsDefaultRole parameter is
        /// optional: only a true value changes DefaultRoleId, and false or absence leaves it as it
        /// was.
        /// </summary>
        private void OnRoleChanged(EventData data)
        {
            var allianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var alliance = GetById(allianceId);
            var role = (AllianceRole) data.Parameters.Get(ParameterCode.AllianceRole);

            alliance.Roles[role.Id] = role;

            if(data.Parameters.ContainsKey(ParameterCode.IsDefaultRole))
            {
                var defaultRole = (bool) data.Parameters.Get(ParameterCode.IsDefaultRole);
                if (defaultRole)
                    alliance.DefaultRoleId = role.Id;
            }

            if (AllianceRolesChanged != null)
                AllianceRolesChanged(alliance);
        }

        /// <summary>
        /// Stored the same way as a changed role, but the default role is never touched here.
        /// </summary>
        private void OnRoleAdded(EventData data)
        {
            var allianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var alliance = GetById(allianceId);
            var role = (AllianceRole) data.Parameters.Get(ParameterCode.AllianceRole);

            alliance.Roles[role.Id] = role;

            if (AllianceRolesChanged != null)
                AllianceRolesChanged(alliance);
        }

        /// <summary>
        /// Members holding the removed role are moved to the replacement role id sent with the
        /// event before the role leaves Roles. This way, at the end of the handler no member still
        /// refers to the removed id.
        /// </summary>
        private void OnRoleRemoved(EventData data)
        {
            var allianceId = (int) data.Parameters.Get(ParameterCode.AllianceID);
            var alliance = GetById(allianceId);
            var roleId = (int) data.Parameters.Get(ParameterCode.AllianceRoleID);
            var role = alliance.GetRole(roleId);
            
            var replacementRoleId = (int) data.Parameters.Get(ParameterCode.PrimaryColor);
            foreach (var member in alliance.GetMembersWithRole(role))
                member.SetRole(replacementRoleId);
            
            alliance.Roles.Remove(roleId);

            if (AllianceRolesChanged != null)
                AllianceRolesChanged(alliance);
        }

        /// <summary>
        /// An unknown alliance id returns early without raising anything.
        /// </summary>
        private void OnAllianceRemoved(EventData data)
        {
            var allianceId = (int)data.Parameters.Get(ParameterCode.AllianceID);

            var alliance = GetById(allianceId);
            if (alliance == null)
                return;

            // The alliance object keeps its own color settings after removal from the cache, so
            // they can still be read below.
            RemoveAlliance(alliance);

            if (alliance.GetAllianceIdsWithColorSetting().IsNotEmpty())
            {
                var others = alliance.GetAllianceIdsWithColorSetting()
                    .Select(x => GetById(x))
                    .ToArray();

                if (AllianceRelationChanged != null)
                {
                    foreach (var other in others)
                        AllianceRelationChanged(alliance, other);
                }
            }
        }

        /// <summary>
        /// Maps each alliance to a snapshot list of its members. ToDictionary throws
        /// ArgumentException if the same alliance appears twice.
        /// </summary>
        private void AddAlliances(params Alliance[] alliances)
        {
            var players = alliances.ToDictionary(
                a => a,
                a => a.Members.ToList());

            foreach (var kvp in players)
            {
                foreach (var member in kvp.Value)
                {
                    // Each member's empire is linked and their player relations are refreshed
                    // before Add(alliances) is called.
                    var memberEmpire = EmpireManager.RuledBy(member.Player);
                    memberEmpire.SetAlliance(kvp.Key);

                    RelationHandler.TriggerPlayerRelationChanged(member.Player);
                }
            }
            
            Add(alliances);
        }

        /// <summary>
        /// Every member empire is unlinked and its relations refreshed. Then the alliance's
        /// invitations are cleared, and only then is the alliance dropped from the cache.
        /// </summary>
        private void RemoveAlliance(Alliance alliance)
        {
            var allianceMembers = alliance.GetAllMembers();
            foreach (var player in allianceMembers.Select(x => x.Player))
            {
                var empire = EmpireManager.RuledBy(player);
                empire.SetAlliance(null);
                RelationHandler.TriggerPlayerRelationChanged(player);
            }

            AllianceInvitationHandler.Instance.ClearInvitationsFor(alliance);
            Remove(alliance);
        }

        /// <summary>
        /// Adapter matching the (Alliance, Player) signature of the member events, so they can
        /// forward to RelationChanged.
        /// </summary>
        private void TriggerRelationChanged(Alliance alliance, Player player)
        {
            TriggerRelationChanged();
        }

        /// <summary>
        /// Adapter matching the Alliance[] signature of AlliancesAdded and AlliancesDisbanded.
        /// </summary>
        private void TriggerRelationChanged(Alliance[] alliances)
        {
            TriggerRelationChanged();
        }

        private void TriggerRelationChanged()
        {
            if (RelationChanged != null)
                RelationChanged();
        }

        /// <summary>
        /// Override of the base hook for added items. It raises AlliancesAdded with the same array.
        /// </summary>
        protected override void TriggerItemsAdded(Alliance[] items)
        {
            if (AlliancesAdded != null)
                AlliancesAdded(items);
        }

        /// <summary>
        /// Override of the base hook for removed items. It reports every removed alliance as
        /// disbanded.
        /// </summary>
        protected override void TriggerItemsRemoved(Alliance[] items)
        {
            if (AlliancesDisbanded != null)
                AlliancesDisbanded(items);
        }
    }
}
