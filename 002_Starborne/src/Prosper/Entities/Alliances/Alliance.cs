using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Prosper.Managers;
using Starborne.Commons;
using Starborne.Commons.Entities;
using Starborne.Shared.Commons.Entities.Alliances;

namespace Prosper.Entities.Alliances
{
    /// <summary>
    /// An alliance document: members, roles, applications, per-alliance colours and relations,
    /// flagged hexes and descriptive text, stored under short element names.
    /// </summary>
    public class Alliance : AEntity<int>
    {
        [BsonElement("n")]
        public string Name { get; private set; }

        /// <summary>
        /// Kept private so membership changes go through AddMember and RemoveMember, which enforce
        /// the duplicate and presence checks.
        /// </summary>
        [BsonElement("m")]
        private List<AllianceMember> _members;
        [BsonIgnore]
        public IEnumerable<AllianceMember> Members { get { return _members; } }

        /// <summary>
        /// Stored as an array of pairs because the keys are ints, which a BSON document cannot use
        /// directly as field names.
        /// </summary>
        [BsonElement("aColors")]
        [BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        private Dictionary<int, int> _allianceColors;

        /// <summary>
        /// Rebuilt from Relations on every read, so each access resolves every alliance id again
        /// and edits to the result are not kept.
        /// </summary>
        [BsonIgnore]
        public Dictionary<Alliance, AllianceRelationType> AllianceRelations
        {
            get { return Relations.ToDictionary(x => AllianceManager.GetAlliance(x.Key), x => x.Value); }
        }
        [BsonElement("r")]
        [BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<int, AllianceRelationType> Relations;

        /// <summary>
        /// Keyed by player id, so one player holds at most one pending application here.
        /// </summary>
        [BsonElement("ap")]
        private Dictionary<short, AllianceApplication> _applications;

        [BsonElement("rls")]
        [BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<int, AllianceRole> Roles { get; set; }

        [BsonElement("lrId")]
        public int LeaderRoleId { get; set; }
        [BsonElement("drId")]
        public int DefaultRoleId { get; set; }

        [BsonElement("mtd")]
        public string MessageOfTheDay { get; private set; }

        [BsonElement("dl")]
        public string LongDescription { get; private set; }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored flags through it.
        /// </summary>
        [BsonIgnore]
        public IEnumerable<HexIndex> FlaggedHexes { get { return _flaggedHexes.ToList(); } }
        [BsonElement("fh")]
        private List<HexIndex> _flaggedHexes;
        /// <summary>
        /// When set, HasApplied reports true for every player, whether they applied or not.
        /// </summary>
        [BsonElement("hao")]
        public bool HasAppliedOverride;

        [BsonElement("op")]
        public bool IsOpen { get; private set; }

        public Alliance() : base()
        {
            Name = string.Empty;
            LongDescription = string.Empty;
            IsOpen = true;
            MessageOfTheDay = string.Empty;

            _allianceColors = new Dictionary<int, int>();
            Relations = new Dictionary<int, AllianceRelationType>();
            _members = new List<AllianceMember>();
            _applications = new Dictionary<short, AllianceApplication>();
            _flaggedHexes = new List<HexIndex>();
            HasAppliedOverride = false;
            Roles = new Dictionary<int, AllianceRole>();
        }

        /// <summary>
        /// A null description keeps the empty string set by the parameterless constructor.
        /// </summary>
        public Alliance(string name, string description = null, bool isOpen = true)
            : this()
        {
            Name = name;
            if (description != null) LongDescription = description;
            IsOpen = isOpen;
        }

        /// <summary>
        /// Dictionary.Add throws if this player already has an application.
        /// </summary>
        public void AddApplication(Player player)
        {
            _applications.Add(player.Id, new AllianceApplication(player));
        }

        public void RemoveApplicationFrom(Player player)
        {
            _applications.Remove(player.Id);
        }

        public void RemoveApplication(AllianceApplication application)
        {
            _applications.Remove(application.PlayerId);
        }

        public IEnumerable<AllianceApplication> GetApplications()
        {
            return _applications.Values;
        }

        /// <summary>
        /// Returns true if the given player has applied to this alliance, or if the application override is set
        /// </summary>
        public bool HasApplied(Player applicant)
        {
            return _applications.ContainsKey(applicant.Id) || HasAppliedOverride;
        }

        /// <summary>
        /// Returns the color of another alliance. If the alliance is set to neutral, 0 is returned, if the alliance id itself, -1 is returned.
        /// </summary>
        /// <param name="allianceId">The Id of the alliance</param>
        public int GetColorOf(int allianceId)
        {
            if (allianceId == Id) return -1;
            if (_allianceColors.ContainsKey(allianceId)) return _allianceColors[allianceId];
            return 0;
        }

        /// <summary>
        /// Sets the color. 0 is set for reverting the color to neutral.
        /// </summary>
        /// <param name="allianceId"></param>
        public void SetColorOf(int allianceId, int colorId)
        {
            if (!_allianceColors.ContainsKey(allianceId))
                _allianceColors.Add(allianceId, colorId);

            _allianceColors[allianceId] = colorId;
            if (_allianceColors[allianceId] == 0)
                _allianceColors.Remove(allianceId);
        }

        public int[] GetAllianceIdsWithColorSetting()
        {
            return _allianceColors.Keys.ToArray();
        }

        /// <summary>
        /// Adds a given member to this Alliance
        /// </summary>
        /// <param name="member">A member to become part of this Alliance</param>
        public void AddMember(AllianceMember member)
        {
            // Player ids must be unique among members; a second entry for the same player is
            // rejected.
            if (Members.Any(m => m.PlayerId == member.PlayerId))
                throw new ArgumentException("Can't add alliance member; member already exists");
            _members.Add(member);
        }

        /// <summary>
        /// Removes a given Player from this Alliance
        /// </summary>
        /// <param name="player">A Player to leave this Alliance</param>
        public void RemovePlayer(Player player)
        {
            if (player == null)
                throw new ArgumentException("Can't remove alliance player; player is null");
            // SingleOrDefault throws if two members share the player id, which AddMember prevents.
            AllianceMember member = Members.SingleOrDefault(m => m.PlayerId == player.Id);
            if (member == null)
                throw new ArgumentException("Player " + player.Name + " being removed is not a part of " + Name);
            RemoveMember(member);
        }

        /// <summary>
        /// Removes a given member from this Alliance
        /// </summary>
        /// <param name="member">A member to leave this Alliance</param>
        public void RemoveMember(AllianceMember member)
        {
            if (member == null)
                throw new ArgumentNullException("Can't remove alliance member; member is null");
            if (!_members.Contains(member))
                throw new ArgumentException("Can't remove alliance member; member is not part of Alliance");

            _members.Remove(member);
        }

        /// <summary>
        /// Fetches the member of this Alliance that belongs to the given Player
        /// </summary>
        /// <param name="player">The Player whose membership to fetch</param>
        /// <returns>The matching member, or null if the player is not a member</returns>
        public AllianceMember GetMember(Player player)
        {
            return Members.SingleOrDefault(x => x.PlayerId == player.Id);
        }

        /// <summary>
        /// Returns the member with the Leader role.
        /// </summary>
        public AllianceMember GetLeader()
        {
            return Members.SingleOrDefault(m => m.RoleId == LeaderRoleId);
        }

        public Player GetLeaderPlayer()
        {
            AllianceMember leaderMember = GetLeader();
            return leaderMember != null ? leaderMember.Player : null;
        }

        /// <summary>
        /// Returns all members in a copy of the Alliance's member list
        /// </summary>
        /// <returns>A copy of the member list</returns>
        public IEnumerable<AllianceMember> GetAllMembers()
        {
            // Unlike Members, the list returned here is not affected by later additions or
            // removals.
            return Members.ToList();
        }

        public IEnumerable<Player> GetAllPlayers()
        {
            return Members.Select(x => x.Player);
        }

        /// <summary>
        /// These lookups throw KeyNotFoundException when the role id is not in Roles.
        /// </summary>
        public AllianceRole GetLeaderRole()
        {
            return Roles[LeaderRoleId];
        }

        public AllianceRole GetDefaultRole()
        {
            return Roles[DefaultRoleId];
        }

        public AllianceRole GetRole(int roleId)
        {
            return Roles[roleId];
        }

        public AllianceRole GetRole(AllianceMember member)
        {
            return GetRole(member.RoleId);
        }

        /// <summary>
        /// Returns null instead of throwing when the player is not a member.
        /// </summary>
        public AllianceRole GetRole(Player player)
        {
            var member = GetMember(player);
            if (member == null) return null;

            return GetRole(GetMember(player));
        }

        /// <summary>
        /// The new id is one above the highest existing id, e.g. roles 1, 2 and 5 give 6; Max
        /// throws when Roles is empty.
        /// </summary>
        public void CreateRole(AllianceRole role)
        {
            role.Id = Roles.Keys.Max() + 1;
            Roles.Add(role.Id, role);
        }

        /// <summary>
        /// Members still holding the removed role id keep it, and GetRole will then throw for them.
        /// </summary>
        public void RemoveRole(AllianceRole role)
        {
            Roles.Remove(role.Id);
        }

        public void SetRole(AllianceMember member, AllianceRole role)
        {
            member.SetRole(role.Id);
        }

        public IEnumerable<AllianceMember> GetMembersWithRole(AllianceRole role)
        {
            return Members.Where(m => m.RoleId == role.Id);
        }

        /// <summary>
        /// Non-members have no role and so hold no permission.
        /// </summary>
        public bool HasPlayerPermission(Player player, AllianceMemberPermission permission)
        {
            AllianceRole playerRole = GetRole(player);
            return playerRole != null && playerRole.HasPermission(permission);
        }

        /// <summary>
        /// Adding a hex that is already flagged does nothing, so each hex appears once.
        /// </summary>
        public void AddFlag(HexIndex position)
        {
            if (!HasFlag(position))
                _flaggedHexes.Add(position);
        }
        public bool HasFlag(HexIndex position)
        {
            return _flaggedHexes.Contains(position);
        }
        public void RemoveFlag(HexIndex position)
        {
            _flaggedHexes.Remove(position);
        }

        public void SetMessageOfTheDay(string motd)
        {
            MessageOfTheDay = motd;
        }
        public void SetLongDescription(string description)
        {
            LongDescription = description;
        }
        public void SetOpen(bool isOpen)
        {
            IsOpen = isOpen;
        }


        /// <summary>
        /// Returns true if the target Player is a part of this Alliance
        /// </summary>
        /// <param name="player">the target Player</param>
        /// <returns>true if player is a member of this Alliance</returns>
        public bool HasPlayer(Player player)
        {
            return HasPlayer(player.Id);
        }
        /// <summary>
        /// Returns true if the target Player is a part of this Alliance
        /// </summary>
        /// <param name="playerId">the target Player's db ID</param>
        /// <returns>true if playerId is the db ID of a Player that is a member of this Alliance</returns>
        public bool HasPlayer(short playerId)
        {
            return Members.Any(x => x.PlayerId == playerId);
        }

        /// <summary>
        /// A null alliance or one with no stored entry counts as neutral.
        /// </summary>
        public AllianceRelationType GetRelationWith(Alliance otherAlliance)
        {
            if (otherAlliance == null) return AllianceRelationType.Neutral;
            if (Relations.ContainsKey(otherAlliance.Id)) return Relations[otherAlliance.Id];
            return AllianceRelationType.Neutral;
        }

        /// <summary>
        /// Setting neutral removes the entry, so Relations only holds non-neutral relations.
        /// </summary>
        public void SetRelation(Alliance targetAlliance, AllianceRelationType relationType = AllianceRelationType.Neutral)
        {
            if (!Relations.ContainsKey(targetAlliance.Id))
                Relations.Add(targetAlliance.Id, relationType);
            else
                Relations[targetAlliance.Id] = relationType;

            if (relationType == AllianceRelationType.Neutral)
                Relations.Remove(targetAlliance.Id);
        }

        /// <summary>
        /// Unlike SetRelation, this keeps a neutral value as an explicit entry.
        /// </summary>
        public void AddRelation(Alliance targetAlliance, AllianceRelationType relation)
        {
            Relations[targetAlliance.Id] = relation;
        }

        public void RemoveRelation(Alliance targetAlliance)
        {
            Relations.Remove(targetAlliance.Id);
        }
    }
}
