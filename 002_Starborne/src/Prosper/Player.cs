/*
 * Models a game player stored as a MongoDB document: persisted fields carry short element names,
 * while BsonIgnore properties compute values on demand through the static EmpireManager,
 * PlayerManager, AllianceManager and GameEventManager lookups. Its own state covers identity,
 * login times, prestige spent on crafting cards, a running id counter and the hexes it has given
 * up. == and GetHashCode use Id only, while Equals and CompareTo fall back to Name when Id is 0.
 * PlayerTypeHelper turns a PlayerType into a short phrase.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Prosper {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Prosper.Commons.Entities;
    using Prosper.Entities.Alliances;
    using Prosper.Entities.Empires;
    using Prosper.Entities.Stations;
    using Prosper.GameEvents;
    using Prosper.Inventory;
    using Prosper.Managers;
    using Starborne.Commons;
    using Starborne.Commons.Entities;

    /// <summary>
    ///   A player
    /// </summary>
    [BsonIgnoreExtraElements]
    public class Player : AEntity<short>, IComparable<Player>, IEquatable<Player>, IComparable {

        #region Static Fields
        /// <summary>
        /// Shared placeholder built by the name-only constructor, so it is an NPC named "None";
        /// PlayerManager.Number returns it in place of null.
        /// </summary>
        [BsonIgnore] public static Player None = new Player("None");

        #endregion

        #region Fields

        /// <summary>
        /// Persisted list of given-up hexes; HexesDropped hands out copies, so only DropClaim and
        /// Reclaim change it.
        /// </summary>
        [BsonElement("drop")] private List<HexIndex> _hexesDropped;

        [BsonElement("rmv")] public bool IsRemovable;
        public bool IsAdminTakeOver;
        /// <summary>
        /// Accepts 3 to 15 characters from letters, digits and . _ ( ) [ ] -, needs a letter or
        /// digit first, and rejects two of those punctuation marks in a row, so "a..b" fails while
        /// "a.b" passes.
        /// </summary>
        [BsonIgnore]
        private const string DisplaynamePattern = @"^(?=[A-Za-z0-9])(?!.*[._()\[\]-]{2})[A-Za-z0-9._()\[\]-]{3,15}$";
        #endregion

        #region Constructors and Destructors
        private const int _protectionDays = 3;


        [BsonElement("uId")]
        public Guid GlobalId { get; set; }

        [BsonElement("Name")]
        public string Name { get; private set; }

        [BsonElement()]
        public string AvatarImageId { get; private set; }

        [BsonElement("_lastLogin")]
        public DateTime TimeLastLoggedIn { get; private set; }

        [BsonElement("_lastLogoff")]
        public DateTime TimeLastLoggedOff { get; private set; }

        [BsonElement("_joined")]
        public DateTime DateJoined { get; private set; }

        [BsonElement("npc")]
        public virtual bool IsNpc { get; set; }

        [BsonElement("lId")]
        public long LastId { get; set; }

        [BsonElement("_inv")]
        public CardInventory Inventory { get; set; }
        [BsonElement("admin")]
        public bool IsAdmin { get; private set; }

        [BsonElement("psg")]
        public int Prestige { get; set; }

        [BsonElement("is_confirmed")]
        public bool IsAccountConfirmed { get; set; }

        [BsonElement("rud")]
        public bool IsRude { get; private set; }

        public override string ToString() {
            return String.Format("Player [{0}, {1}]", Id, Name);
        }

        /// <summary>
        /// Creates a new instance of the Player class
        /// </summary>
        public Player() {
            // GUID text is 36 characters with hyphens, so the default name is its first 32
            // characters.
            GlobalId = System.Guid.NewGuid();
            Name = GlobalId.ToString().Substring(0, 32);
            // With both login times at DateTime.MinValue, IsOnline stays false until
            // MarkTimeLastLoggedIn runs.
            TimeLastLoggedIn = DateTime.MinValue;
            Inventory = new CardInventory();
            LastId = 0;
            AvatarImageId = string.Empty;
            _hexesDropped = new List<HexIndex>();
            IsRude = false;

        }

        /// <summary>
        /// Creates a new instance of the Player class
        /// </summary>
        public Player(string displayName = null, bool isNpc = true)
            : this() {
            // Be careful of recursion!
            GlobalId = System.Guid.NewGuid();
            // Runs after the parameterless constructor and replaces its GUID; a null name becomes
            // the first three characters of the new GUID.
            Name = displayName ?? GlobalId.ToString().Substring(0, 3);
            DateJoined = StarTime.Now;
            AvatarImageId = string.Empty;
            IsNpc = isNpc;
        }

        /// <summary>
        /// Creates a new instance of the Player class for a human player
        /// </summary>
        /// <param name="displayName"></param>
        public Player(Guid globalId, string displayName, bool isAdmin = false, string avatarImageId = "")
            : this((string)null, true) {
            // Chains through both other constructors first, so inventory and the dropped-hex list
            // come from there, then overwrites identity fields and marks the player as human.
            GlobalId = globalId;
            Name = displayName;
            AvatarImageId = avatarImageId;
            IsNpc = false;
            IsAdmin = isAdmin;
            DateJoined = StarTime.Now;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the cells this player has dropped
        /// </summary>
        [BsonIgnore]
        public IEnumerable<HexIndex> HexesDropped { get { return _hexesDropped.ToList(); } }

        [BsonIgnore]
        public virtual Empire Empire {
            // Looked up anew on every access by this player's Id, so members reading Empire twice
            // query EmpireManager twice.
            get { return EmpireManager.RuledByID(Id); }
        }

        [BsonIgnore]
        public IEnumerable<Station> Stations {
            // A player without an empire gets an empty list rather than null.
            get {
                if (Empire == null)
                {
                    return new List<Station>();
                }
                return Empire.Stations;
            }
        }

        /// <summary>
        /// True only while the last login is later than the last logoff; equal stamps count as
        /// offline.
        /// </summary>
        [BsonIgnore]
        public bool IsOnline { get { return TimeLastLoggedIn > TimeLastLoggedOff; } }

        #endregion

        [Obsolete("Use PlayerManager.GetById(id) instead")]
        public static Player Number(short number) {
            return PlayerManager.GetById(number);
        }

        public static Player Named(string playerName) {
            return PlayerManager.Named(playerName);
        }


        [BsonIgnore]
        public IEnumerable<StarMission> StarMissions {
            get { return GameEventManager.GetAllStarMissions(this); }
        }

        


        #region Public Methods and Operators
        public void SetNpc(bool newValue) {
            IsNpc = newValue;
        }

        public void SetRude(bool newValue) {
            IsRude = newValue;
        }

        public void SetAvatarImage(string avatarImageId) {
            AvatarImageId = avatarImageId;
        }

        private static bool IsDisplayNameValid(string displayName) {
            var r = new System.Text.RegularExpressions.Regex(DisplaynamePattern);
            return r.IsMatch(displayName);
        }

        /// <summary>
        /// With Id 7 and the default style this yields
        /// &lt;style="primary"&gt;&lt;link="playerProfile(7)"&gt;…&lt;/link&gt;&lt;/style&gt;
        /// around the player's name.
        /// </summary>
        public string NamedLink(string style="primary") {
            return String.Format("<style=\"{2}\"><link=\"playerProfile({0})\">{1}</link></style>", Id, Name, style);
        }

        public bool HasDropped(HexIndex position) {
            return _hexesDropped.Contains(position);
        }

        /// <summary>
        /// Each hex can be dropped once; dropping it again throws ArgumentException instead of
        /// storing a duplicate.
        /// </summary>
        public void DropClaim(HexIndex position) {
            if(HasDropped(position)) {
                throw new ArgumentException(string.Format("Player {0} cannot drop Hex {1}", Name, position));
            }
            _hexesDropped.Add(position);
        }

        /// <summary>
        /// Marks the last login time to now
        /// </summary>
        public void MarkTimeLastLoggedIn() {
            TimeLastLoggedIn = StarTime.Now;
        }

        /// <summary>
        /// Marks the care of the player on them logging off
        /// </summary>
        public void MarkTimeLastLoggedOff() {
            TimeLastLoggedOff = StarTime.Now;
        }

        /// <summary>
        /// Increments and returns a new ID. Use this in crafting cards or etc.
        /// </summary>
        /// <returns></returns>
        public long NextId() {
            // LastId holds the last id handed out, so a fresh player's first call returns 1, the
            // next 2.
            long nexId = LastId + 1;
            LastId = nexId;
            return nexId;
        }

        /// <summary>
        /// Inverse of DropClaim: throws ArgumentException when the hex was never dropped.
        /// </summary>
        public void Reclaim(HexIndex position) {
            if(!HasDropped(position)) {
                throw new ArgumentException(string.Format("Player {0} cannot reclaim Hex {1}", Name, position));
            }
            _hexesDropped.Remove(position);
        }

        #endregion

        #region Operator overloads

        /// <summary>
        /// Compares by Id alone, unlike Equals, which compares names when Id is 0; two nulls are
        /// equal, one null against a player is not. Casting to object keeps the null checks from
        /// re-entering this operator.
        /// </summary>
        public static bool operator ==(Player lhs, Player rhs) {
            bool left = (object)lhs == null;
            bool right = (object)rhs == null;

            if (!left && !right) return lhs.Id == rhs.Id;
            
            return left == right;
        }

        public static bool operator !=(Player lhs, Player rhs) {
           bool left = (object)lhs == null;
           bool right = (object)rhs == null;

            if (!left && !right) return lhs.Id != rhs.Id;
            
            return left != right;
        }

        #endregion

        #region IComparable<Player>

        #endregion

        #region Equality members

        public override int GetHashCode() {
            return Id;
        }

        public int CompareTo(Player other) {
            // With a nonzero own Id, orders by Id difference, so Ids 5 and 3 give 2; short Ids
            // cannot overflow the int subtraction. When this Id is 0, names are compared with
            // invariant culture.
            return Id != 0 ? Id - other.Id : String.Compare(this.Name, other.Name, StringComparison.InvariantCulture);
        }

        public int CompareTo(object obj) {
            // Anything that is not a Player, null included, compares as 0.
            if (obj is Player) return CompareTo((Player)obj);
            return 0;
        }

        public bool Equals(Player other) {
            return Id != 0 ? Id == other.Id : Name == other.Name;
        }

        public override bool Equals(object obj) {
            return obj as Player != null && Equals((Player)obj);
        }

        #endregion
        [BsonIgnore]
        public static Player Me { get { return PlayerManager.Me; } }

        [BsonIgnore]
        public IEnumerable<HexIndex> OwnedArea {
            get {
                Empire empire = EmpireManager.RuledBy(this);
                if (empire == null) return Enumerable.Empty<HexIndex>();
                // Merges the hexes of every claim provider, removes overlaps with Distinct, then
                // hides dropped hexes; the query is evaluated afresh each time it is enumerated.
                return empire.ClaimProviders.SelectMany(x => x.HexesAffected).Distinct().Where(x => !HasDropped(x));
            }
        }

        public bool CanCraft(Attributes.Cards.Card c) {
            return Prestige >= c.MineralCost;
        }

        /// <summary>
        /// Spends MineralCost prestige and adds one copy: Prestige 10 with cost 4 leaves 6, while
        /// Prestige 3 changes nothing and returns false.
        /// </summary>
        public bool CraftCard(Attributes.Cards.Card c)
        {
            if (CanCraft(c))
            {
                Prestige -= c.MineralCost;
                Inventory.AddCard(c, 1);
                return true;
            }
            return false;
        }

        public bool BreakDown(Attributes.Cards.Card c, Attributes.RestrictionsConditions.IProfitReceiver receiver)
        {
            if (Inventory.CanBreakDown(c))
            {
                // The breakdown profit goes to the receiver before the card is removed, and
                // RemoveCard's result becomes the return value.
                c.Breakdown.Apply(receiver);
                return Inventory.RemoveCard(c);
            }
            return false;
        }

        public void AddPrestige(int amount) { 
            Prestige += amount; 
        }

        public void RemovePrestige(int amount)
        {
            // Clamped at zero: Prestige 3 minus 5 becomes 0.
            Prestige -= amount;
            if (Prestige < 0) { 
                Prestige = 0;
            }
        }
        /// <summary>
        /// Checks run in order: an admin sees everyone as Neutral, the same player (by Id) is an
        /// Ally, NPCs are Neutral, and a missing empire or alliance on either side gives Neutral.
        /// One shared alliance means Ally; otherwise the alliance relation becomes a PlayerType by
        /// its numeric value.
        /// </summary>
        public PlayerType GetRelationsWith(Player other) {
            if (IsAdmin) return PlayerType.Neutral;
            if (this == other) return PlayerType.Ally;
            if (other.IsNpc) return PlayerType.Neutral;

            Empire myEmpire = EmpireManager.RuledBy(this);
            Empire otherEmpire = EmpireManager.RuledBy(other);
            
            if (myEmpire == null || otherEmpire == null) return PlayerType.Neutral;

            Alliance myAlliance = myEmpire.Alliance;
            Alliance otherAlliance = otherEmpire.Alliance;
            
            if (myAlliance == null || otherAlliance == null) return PlayerType.Neutral;

            if (myAlliance == otherAlliance) return PlayerType.Ally;

            return (PlayerType)(int)(myAlliance.GetRelationWith(otherAlliance));
        }

        public Alliance Alliance() {
            // None gets no alliance lookup; the comparison uses the Id-based != operator.
            return this != None ? AllianceManager.GetAllianceForPlayer(this) : null;
        }

        public bool IsProtected() {
            // Only human players are protected, only while GameRules.EsaProtectionEnabled holds,
            // and only until EsaProtectionPeriod days have passed since DateJoined.
            return !IsNpc && GameRules.EsaProtectionEnabled
                ? (StarTime.Now - DateJoined).TotalDays < GameRules.EsaProtectionPeriod
                : false;
        }

        public TimeSpan ProtectionTimeSpan() {
            // With a 3-day period and a join 1 day ago this is about 2 days; when unprotected it
            // is TimeSpan.Zero rather than a negative span.
            TimeSpan timeLeft = DateJoined.AddDays(GameRules.EsaProtectionPeriod) - StarTime.Now;
            return !IsProtected() ? TimeSpan.Zero : timeLeft;            
        }

        public IEnumerable<Fleet> Fleets {
            get {
                if (Empire == null) {
                    return new List<Fleet>();
                }
                return this.Empire.Stations.SelectMany(s => s.Fleets).ToList();
            }
        }

        public IEnumerable<Fleet> FleetsStationedAt(HexIndex position) {
            Empire empire = Empire;
            if (empire == null) return new List<Fleet>();
            // Keeps only the empire's fleets parked on the hex, leaving out moving ones.
            return empire.Fleets.Where(x => x.Position == position && !x.IsMoving);
        }

        /// <summary>
        /// The same player gets the real object; anyone else gets a copy from the name constructor,
        /// with a new GlobalId, empty inventory, zero prestige and LastId. Login times, rude and
        /// removable flags and account confirmation are copied only for an admin observer.
        /// </summary>
        public Player AsObservedBy(Player player) {
            if (player == this) return this;
            var newPlayer = new Player(Name) {Id = Id, IsNpc = IsNpc, _hexesDropped = _hexesDropped.ToList(), DateJoined = DateJoined, IsAdmin = IsAdmin, AvatarImageId = AvatarImageId, IsAccountConfirmed = false};
            if (player.IsAdmin) {
                newPlayer.TimeLastLoggedIn = TimeLastLoggedIn;
                newPlayer.TimeLastLoggedOff = TimeLastLoggedOff;
                newPlayer.SetRude(IsRude);
                newPlayer.IsRemovable = this.IsRemovable;
                newPlayer.IsAccountConfirmed = IsAccountConfirmed;
            }

            return newPlayer;
        }

        public void SetAdmin(bool newValue) {
            IsAdmin = newValue;
        }

        public void SetName(string name)
        {
            Name = name;
        }

        [BsonIgnoreAttribute]
        public bool IsAlreadyBeingRemoved { get; set; }

        public Station closestStationToHex(HexIndex cellPos) {
            // Linear scan for the smallest hex distance; ties keep the earlier station, and no
            // stations yields null.
            int num = int.MaxValue;
            Station closeststation = null;
            foreach (var station in this.Stations) {
                int distance = station.Position.DistanceTo(cellPos);
                if (distance < num) {
                    num = distance;
                    closeststation = station;
                }
            }

            return closeststation;
        }

        public void SetDateJoined(DateTime dateTime) {
            DateJoined = dateTime;
        }

    }

    public static class PlayerTypeHelper {
        
        /// <summary>
        /// Gives the relation with its article for use in sentences, and "???" for any unlisted
        /// value.
        /// </summary>
        public static string ToStringSharp(this PlayerType type) {
            switch (type)
            {
                case PlayerType.Neutral: return "a neutral";
                case PlayerType.Confederate: return "a confederate";
                case PlayerType.Enemy: return "an enemy";
                case PlayerType.Ally: return "an ally";
                default: return "???";
            }
            
        }
    }
}
