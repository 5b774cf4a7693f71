using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Prosper.Commons.Managers;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.GamePieces.Structures;
using Prosper.Managers;
using Starborne.Commons.Board;
using Starborne.Commons.Board.Galaxy;
using Starborne.Commons.Entities.Detection;
using Starborne.Commons.Events;
using Starborne.Commons.Managers.Events;
using DravaRix;

namespace Prosper.Board {
    /// <summary>
    /// Object that represents a Hex in the game, which makes up 
    /// the majority of the galaxy. A cell may or may not contain stars, planets, moons, deposits,
    /// structures, player outposts, or fleets.
    ///
    /// CELLS USE EXPLICIT STRUCT LAYOUTS to store position and id, 
    /// creating a space-efficient data-type for holding an ID for lookup.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack=2)]
    public struct Cell : IHazName, IHazPosition
    {
        /// <summary>
        /// Explicit layout with Pack=2: bytes 0-3 hold the id, bytes 4-7 hold the position. The
        /// position bytes are readable either as two shorts (_q, _r) or as one int (_qr).
        /// </summary>
        [FieldOffset(0)]
        private readonly int _id;
        [FieldOffset(4)] 
        private readonly short _q;
        [FieldOffset(6)]
        private readonly short _r;
        /// <summary>
        /// _qr overlaps _q and _r, so comparing _qr compares both axes in one int compare. Equality
        /// and the cache checks rely on this overlap.
        /// </summary>
        [FieldOffset(4)] 
        private readonly int _qr;

        /// <summary>
        /// Static Cell instance used as a lookup cache for ids and positions.
        /// </summary>
        private static Cell _cache;

        /// <summary>
        /// Static function that provides MongoDB Cell data serialization
        /// </summary>
        /// <param name="obj">object to be serialized. If the object is not a Cell, this function
        /// will terminate in a cast error</param>
        /// <returns>an array of bytes representing the cell's position.</returns>
        public static byte[] ToBytes(object obj)
        {
            Cell cell = (Cell) obj;

            // Only the position is serialized, and the id is not stored. A HexIndex24 conversion
            // is applied on the way in and out.
            return HexIndex24.ToBytes((HexIndex24)cell.Position);
        }

        /// <summary>
        /// Static function that provides MongoDB Cell data de-serialization.
        /// </summary>
        /// <param name="bytes">array of bytes representing the cell's position.</param>
        /// <returns>Cell object containing the fields found in the array of bytes</returns>
        public static object FromBytes(byte[] bytes)
        {
            // The id is not stored; Cell.At works it out from the position again.
            return Cell.At((HexIndex)HexIndex24.FromBytes(bytes));
        }

        /// <summary>
        /// Returns a Cell object that represents the cell at the id provided.
        /// </summary>
        /// <param name="id">unique identifier in the BoardManager's content class</param>
        /// <returns>new Cell instance pointing at the id provided</returns>
        public static Cell WithID(int id)
        {
            return new Cell(id);
        }

        /// <summary>
        /// Returns a Cell object that represents the cell at the HexIndex position provided.
        /// </summary>
        /// <param name="position">HexIndex position of the desired cell.</param>
        /// <returns>new Cell instance pointing at the cell desired.</returns>
        public static Cell At(HexIndex position)
        {
            return new Cell(position);
        }

        /// <summary>
        /// Cap a requested position at the nearest legal Cell position (uses cartesian distance)
        /// </summary>
        /// <param name="position"> the HexIndex in question</param>
        /// <returns>correct cell position given the boundaries of the galaxy.</returns>
        public static Cell AtOrNear(HexIndex position)
        {
            // Anything outside the bounding box is clamped to length 350 as well.
            if (position.Q < -350 ||
                position.Q > 350 ||
                position.R < -350 ||
                position.R > 350)
            {
                return new Cell(position.WithMaxLength(350));
            }

            // Inside the box but beyond length 350, the position is pulled in to length 350 so it
            // stays on the board.
            if (position.Length > 350)
            {
                return new Cell(position.WithMaxLength(350));
            }

            return new Cell(position);
        }

        /// <summary>
        /// Checks if the cell exists at the desired position in the galaxy
        /// </summary>
        /// <param name="position">positional hex index</param>
        /// <returns>true or false if this positional index exists in the board</returns>
        public static bool ExistsAt(HexIndex position)
        {
            // The bounds here match AtOrNear: both axes in [-350, 350] and length at most 350.
            return (position.Q >= -350 &&
                   position.Q <= 350 &&
                   position.R >= -350 &&
                   position.R <= 350 &&
                   !(position.Length > 350));
        }

        /// <summary>
        /// Alternative checks if the cell exists that will, if it exists, produce
        /// a bool true result and a correct output cell, or bool false with default
        /// cell value (null id, etc).
        /// </summary>
        /// <param name="position">HexIndex positional hex index</param>
        /// <param name="cell">output <see cref="Cell"/> parameter, if the function returns
        /// true (signifying the hex exists)(. Otherwise it represents the default cell
        /// constructor settings, with an id containing 0 and a hex index of (0, 0). This should
        /// only happen thanks to explicit struct layout, where id can be 0 or
        /// position.ToId() returns 0.</param>
        /// <returns>true or false if the cell exists at the position encoded</returns>
        public static bool ExistsAt(HexIndex position, out Cell cell)
        {
            //if the position is outside the galaxy, then return false
            if (position.Q < -350 ||
                position.Q > 350 ||
                position.R < -350 ||
                position.R > 350)
            {
                cell = new Cell();
                return false;
            }

            //if the position is outside the strategic arc (Cartesian distance test)
            if (position.Length > 350)
            {
                // The out cell still points at the clamped position even though false is returned.
                // Callers must check the return value, not the cell.
                cell = new Cell(position.WithMaxLength(350));
                return false;
            }

            //the position exists, 
            cell = new Cell(position);
            return true;
        }

        /// <summary>
        /// Property that exposes the private _id value, which can be used to look up the position
        /// of this cell in the board via BoardManager (or elsewhere).
        /// </summary>
        public int ID { get { return _id; } }

        /// <summary>
        /// Property that exposes the private _q and _r values which store the short representation
        /// of a hex index.
        /// </summary>
        public HexIndex Position { get { return new HexIndex(_q, _r);} }

        /// <summary>
        /// Cell constructor that accepts two inputs, for use by the explicit struct layout to
        /// set the private _qr, _q, and _r fields to create a short hex index object
        /// that can save and represent a HexIndex.
        /// </summary>
        /// <param name="q"> q-axis position (x-axis)</param>
        /// <param name="r"> r-axis position (z-axis)</param>
        private Cell(short q, short r)
        {
            // _qr must be zeroed before _q and _r are written. The struct has to be fully
            // assigned, and _q and _r then overwrite its two halves.
            _qr = 0;
            _q = q;
            _r = r;

            // The cache supplies the id only when its position matches exactly; otherwise the id
            // stays 0.
            if (_cache._qr == _qr)
            {
                _id = _cache._id;
            }
            else
            {
                _id = 0;
            }

        }

        /// <summary>
        /// Cell constructor for converting a position with arbitrary length into a two
        /// dimensional x/z minimized hex index.
        /// </summary>
        /// <param name="position"> the unlimited position converted to a byte index. </param>
        private Cell(HexIndex position)
        {
            // Zeroing _qr first is how the shared position bytes get definitely assigned before
            // the shorts are written.
            _id = _qr = 0;
            _q = (short) position.Q;
            _r = (short) position.R;

            // Coordinates that do not fit in a short become short.MinValue instead of a silently
            // wrapped value. For example, 40000 casts to -25536 and is replaced by -32768.
            if (_q != position.Q)
            {
                _q = short.MinValue;
            }

            if (_r != position.R)
            {
                _r = short.MinValue;
            }

            //perform a cache check while the variables are still fresh
            if (_cache._qr == _qr)
                _id = _cache._id;
            else
            {
                // Ids are the 1-based spiral index, as Cell(int) reads them; the cache keeps this
                // cell for the next lookup.
                _id = position.SpiralIndex + 1;
                _cache = this;
            }
        }

        /// <summary>
        /// Cell constructor that accepts an identifier of a position in the board and
        /// initializes a cell that points at that position.
        /// This will calculate the hex index of the position if it does not exist in the cache,
        /// using a fresh instantiation of a HexIndex(int) object.
        /// </summary>
        /// <param name="id">id to look up</param>
        private Cell(int id)
        {
            _id = id;
            // All overlapping fields start at zero, so the struct is fully assigned before the
            // lookups below.
            _qr = _q = _r = 0;

            //check if the cache already contains the id:
            if (_cache._id == _id)
            {
                _qr = _cache._qr;
                return;
            }

            // Ids are 1-based, so id 1 is HexIndex index 0. This also makes an id of 0 mean "no
            // id".
            HexIndex index = new HexIndex(id - 1);
            _q = (short)index.Q;
            _r = (short)index.R;
            _cache = this;

        }

        /// <summary>
        /// Returns the Id of this Cell. This is used for Dictionaries relying on the default key
        /// HashCode method.
        /// </summary>
        public override int GetHashCode()
        {
            //for dictionaries
            return ID;
        }

        /// <summary>
        /// Returns a boolean value indicating if the cell token is equal to this one
        /// </summary>
        /// <param name="obj">object argument</param>
        /// <returns>true or false if the objects are the same.</returns>
        public override bool Equals(object obj)
        {
            // Equality uses position only and ignores the id, while GetHashCode uses the id. Two
            // equal cells with different ids (for example one with id 0) therefore hash
            // differently.
            return (obj is Cell) && ((Cell) obj)._qr == _qr;
        }

        /// <summary>
        /// Equality operator compares the internal positions, to see if they are the same.
        /// </summary>
        /// <param name="lhs">left hand side of equality test</param>
        /// <param name="rhs">right hand side of equality test</param>
        /// <returns>true or false indicating if the operands are the same</returns>
        public static bool operator == (Cell lhs, Cell rhs)
        {
            return lhs._qr == rhs._qr;
        }

        /// <summary>
        /// Inequality operator compares the internal positions, to see if they are different.
        /// </summary>
        /// <param name="lhs">left hand side of equality test</param>
        /// <param name="rhs">right hand side of equality test</param>
        /// <returns>true or false indicating if the operands are the same</returns>
        public static bool operator != (Cell lhs, Cell rhs)
        {
            return lhs._qr != rhs._qr;
        }


        private void GetDescriptions(out string claimer, out string content)
        {
            // These fixed strings are what ToString and ToStringMultiline print for the claimer
            // and the content.
            claimer = "who the hell cares!";
            content = "leave me alone!";
        }

        /// <summary>
        /// Outputs a single step of text with the information surrounding this Cell hex
        /// position.
        /// </summary>
        /// <returns>A String containing position, claimants, and content of the hex.</returns>
        public override string ToString()
        {
            string _who, c;
            GetDescriptions(out _who, out c);

            return
                string.Format("[{1} Cell at {0} claimed by {2}. {3}]",
                    Position,
                    IsEmpty ? "an empty" : "a", _who, c);
        }

        /// <summary>
        /// Method exposes the Position HexIndex, Claimants, Body Content, and Structure content,
        /// and the relationship each fleet has to this one Cell through a multi-line string output.
        /// Additionally, it will align the columns of text vertically to create a slightly nicer
        /// looking information output in a monospace font.
        /// </summary>
        /// <returns>Multiline string with position, claimants, structures, etc</returns>
        public string ToStringMultiline()
        {
            string who, c;
            GetDescriptions(out who, out c);
            // The column width is the longest of the claim line, the content line and the header,
            // so both output lines centre to the same width.
            who = " claimed by {0}.".FormatString(who);
            c += ".";
            string header = string.Format("{0} Cell at {1}", IsEmpty ? "an empty" : "a", Position);
            int maxlen = who.Length > c.Length ? who.Length : c.Length;

            if (maxlen < header.Length)
                maxlen = header.Length;

            return string.Format("{0}\n{1}", (header + who).PadBothSides(maxlen), c.PadBothSides(maxlen));
        }

        /// <summary>
        /// Find a nearby cell satisfying some condition.
        /// </summary>
        /// <param name="predicate">A test to satisfy</param>
        /// <param name="maxRange">Max range to search</param>
        /// <returns>The cell the that fits the criterion, or this cell if none was found</returns>
        [System.Diagnostics.Contracts.Pure]
        public Cell FindNearby(Predicate<global::Prosper.Board.Cell> predicate, int maxRange)
        {
            // This cell is tested first, so a match here costs no area search.
            if (predicate(this)) //if this one fits the criterion
                return this;

            foreach (HexIndex hexIndex in Position.GetSurroundingArea(maxRange))
            {
                // Positions beyond length 350 are skipped so At is never given an off-board hex.
                // Box bounds are not rechecked here.
                if (hexIndex.Length > 350) continue;
                Cell cell = At(hexIndex);
                if (predicate(cell))
                    return cell;
            }

            // Returning this cell on failure means the caller cannot tell "found here" from "none
            // found" without re-running the predicate.
            return this;
        }

        /// <summary>
        /// Returns a link with the name of the cell contents or type as the display, leading to the
        /// map with this cell as the target.
        /// </summary>
        public string NamedLink { get { return Position.ToMapLink(Name, "primary"); } }

        /// <summary>
        /// Name (for display)
        /// </summary>
        public string Name
        {
            get
            {
                // A structure's name takes priority over the underlying content type's name.
                return Structure != null
                    ? Structure.Name
                    : ContentType.Name;
            }
        }

        /// <summary>
        /// Cell Content type, for the contents in of the cell, described via enumeration
        /// </summary>
        public CellContentType ContentType { get { return CellContentProperties.GetTypeById(BoardManager.GetContentId(Position)); } }

        /// <summary>
        /// Actual stellar/planetary body, if there is one, otherwise null.
        /// </summary>
        public ABody Body { get { return BoardManager.GetContent(Position); } }

        /// <summary>
        /// Whether missions can be added at the given position
        /// </summary>
        public bool CanAddMission { get { return !IsSun && Structure == null && !HasGameEvent; } }

        /// <summary>
        /// Checks if the cell is completely empty, true when no content type, structure, or game event is found.
        /// </summary>
        public bool IsEmpty { get { return ContentType.Type == Prosper.Board.ContentType.Empty && Structure == null && !HasGameEvent; } }

        /// <summary>
        /// Checks if the cell is entirely void of anything, light or stellar objects
        /// </summary>
        public bool IsVoid { get { return ContentType.Type == Prosper.Board.ContentType.Void; }}

        /// <summary>
        /// Checks if the cell has a sun in it
        /// </summary>
        public bool IsSun { get { return ContentType.Type == Prosper.Board.ContentType.Star; }}

        /// <summary>
        /// Checks if the cell has a planet in it
        /// </summary>
        public bool IsPlanet { get { return ContentType.Type == Prosper.Board.ContentType.Planet; }}

        /// <summary>
        /// Checks if the cell has a moon in it
        /// </summary>
        public bool IsMoon { get { return ContentType.Type == Prosper.Board.ContentType.Moon; }}

        /// <summary>
        /// Checks if the cell has a resource in it
        /// </summary>
        public bool IsResource { get { return ContentType.Type == Prosper.Board.ContentType.Resource; }}

        public bool IsStrategicHex { get { return ContentType.IsStrategicHex; } }

        public int StrategicPointValue {get { return ContentType.StrategicPointValue; }} 

        /// <summary>
        /// The mission at this particular cell.
        /// </summary>
        public Mission Mission { get { return GameEventManager.GetMissionAt(Position); } }
        /// <summary>
        /// Determines if this cell has a mission
        /// </summary>
        public bool HasMission { get { return Mission != null; } }

        /// <summary>
        /// Returns the star mission at this cell, if one exists
        /// </summary>
        public StarMission StarMission { get { return GameEventManager.GetStarMissionAt(Position); }}

        /// <summary>
        /// Returns true if there is a star mission at this cell
        /// </summary>
        public bool HasStarMission { get { return StarMission != null; }}

        /// <summary>
        /// Determines if this cell has a fleet event
        /// </summary>
        public bool HasFleetEvent { get { return FleetEvent != null; } }
        /// <summary>
        /// Gets the fleet event at this cell, if it exists
        /// </summary>
        public FleetEvent FleetEvent { get { return GameEventManager.GetFleetEventAt(Position); }}
        /// <summary>
        /// Determines if this hex has an event
        /// </summary>
        public bool HasGameEvent { get { return GameEventManager.GetAt(Position) != null; } }
        /// <summary>
        /// Determines if this hex has an event involved this player
        /// </summary>
        /// <param name="player"></param>
        public bool HasGameEventFor(Player player) { return GameEventManager.GetAt(Position, player) != null; }
        /// <summary>
        /// Gets the game event for this player, if it exists
        /// </summary>
        /// <param name="player"></param>
        public GameEvent EventFor(Player player) { return GameEventManager.GetAt(Position, player); }
        /// <summary>
        /// Gets the structure in this hex, if there is one
        /// </summary>
        
        public IStructure Structure { get { return StructureManager.At(Position); } }
        public bool HasStructure { get { return Structure != null; }}

        /// <summary>
        /// Determines if this hex has a station
        /// </summary>
        public bool HasStation { get { return Structure is Station; }}

        /// <summary>
        /// Determins if this hex has an outpost
        /// </summary>
        public bool HasOutpost { get { return Structure is Outpost; }}

        /// <summary>
        /// Determines if this cell has an outpost of this type
        /// </summary>
        /// <param name="type">some outpost type or another</param>
        /// <returns>true or false</returns>
        public bool Has(OutpostType type) { return Outpost != null && Outpost.OPType == type;}
        /// <summary>
        /// Determines if this cell has a structure of this type
        /// </summary>
        /// <param name="type">some structure type or another</param>
        /// <returns>true or false</returns>
        public bool Has(StructureType type) { return Structure != null && Structure.Type == type; }

        
        public IEnumerable<StructureType> BuildableStructures
        {
            get
            {
                // This lazily yields the buildable structure types that XStructureType allows on
                // this cell. It is re-evaluated on every enumeration.
                foreach (StructureType type in XStructureType.BUILDABLE_TYPES)
                    if (XStructureType.CanBePlacedOn(type, this))
                        yield return type;
            }
        }
        public IEnumerable<OutpostType> BuildableOutposts
        {
            get
            {
                foreach (OutpostType type in XOutpostType.TYPES)
                    if (XOutpostType.CanBePlacedOn(type, this))
                        yield return type;
            }
        }
        public Station Station { get { return StationManager.At(Position); } }
        public Outpost Outpost { get { return OutpostManager.At(Position); } }

        /// <summary>
        /// Gets the strength of this player's claim on this cell
        /// </summary>
        /// <param name="player"></param>
        public int ClaimStrengthFor(Player player)
        {
            return ClaimManager.At(Position).StrengthOf(player);
        }

        /// <summary>
        /// Determines if this player has any kind of claim on this cell
        /// </summary>
        /// <param name="player"></param>
        public bool HasClaim(Player player) { return ClaimManager.At(Position).HasClaimant(player); }

        /// <summary>
        /// These static events are shared by all cells; handlers receive the cell they concern.
        /// </summary>
        public static event Action<Cell, Player> DroppedClaim;

        public static event Action<Cell, Player> Reclaimed;

        public static event Action<Cell> ProbeChanged;

        /// <summary>
        /// Gets the player who has dominant control over this cell, which may
        /// actually be no player at all
        /// </summary>
        public Player Owner
        {
            get
            {
                var xx = ClaimManager.At(Position);
                return xx.HasOwner() 
                    ? xx.Owner() 
                    : Player.None;
            }
        }
        /// <summary>
        /// determines if this cell has a conflict-claim on it
        /// </summary>
        public bool HasConflict { get { return ClaimManager.At(Position).HasConflict(); } }
        /// <summary>
        /// determines if this cell has an owner
        /// </summary>
        public bool HasOwner { get { return ClaimManager.At(Position).HasOwner(); } }
        /// <summary>
        /// determines if this cell has at least one claimant
        /// </summary>
        public bool IsClaimed { get { return ClaimManager.At(Position).HasClaimants(); } }
        /// <summary>
        /// Get all of the players with the highest strength claim on this cell
        /// </summary>
        public IEnumerable<Player> TopClaimers { get { return ClaimManager.At(Position).ClaimantsDominant(); } }

        /// <summary>
        /// Returns an event that should be fired when a cell conflict occurs at a certain point.
        /// </summary>
        public static event Action<Cell> CellConflict;

        /// <summary>
        /// Returns an event that should be fired when a claims manager changes the cell that we
        /// are uh, checking out.
        /// </summary>
        public static event Action<Cell, int> ClaimsChanged;

        /// <summary>
        /// Fires the Cell Conflict event to call every method pertaining to it.
        /// </summary>
        public void OnCellConflict()
        {
            // The delegate is checked for null because invoking an event with no subscribers would
            // throw.
            if (CellConflict != null)
            {
                CellConflict(this);
            }
        }

        public void OnProbeChanged()
        {
            if (ProbeChanged != null)
            {
                ProbeChanged(this);
            }
        }

        /// <summary>
        /// Determines if this cell contains any fleets.
        /// </summary>
        public IEnumerable<Fleet> Fleets { get { return FleetManager.At(Position); } }
        /// <summary>
        /// Determines if this cell contains any Fleets which are stationary at this position.
        /// </summary>
        public IEnumerable<Fleet> StationaryFleets { get { return from tf in Fleets where !tf.IsMoving select tf; } }
        /// <summary>
        /// Determines if this cell contains any stationary fleets which are not of a certain owner.
        /// </summary>
        public IEnumerable<Fleet> StationaryFleetsNotOf(Player player) { return StationaryFleetsNotOf(player.Id); }
        /// <summary>
        /// Filters out moving fleets and fleets whose owner id equals playerNumber.
        /// </summary>
        public IEnumerable<Fleet> StationaryFleetsNotOf(short playerNumber) { return from tf in Fleets where !tf.IsMoving && tf.Owner.Id != playerNumber select tf; }

        /// <summary>
        /// Returns MovementEvents currently on their way to this cell.
        /// </summary>
        public IEnumerable<MovementEvent> Incoming { get { return MovementEventManager.GetMovementEventsTo(Position); } }

        /// <summary>
        /// Returns MovementEvents emitted from this cell.
        /// </summary>
        public IEnumerable<MovementEvent> Outgoing { get { return MovementEventManager.GetMovementEventsFrom(Position); } }

        /// <summary>
        /// Returns a boolean value representing whether this cell contains an active probe
        /// </summary>
        public bool HasProbe { get { return ProbeManager.HasProbe(Position) && Probes.Any(p => p.IsActive()); } }

        /// <summary>
        /// Returns a collection of probes contained in this sector.
        /// </summary>
        public IEnumerable<AProbe> Probes { get { return ProbeManager.GetProbesAt(Position); } }
    }
}
