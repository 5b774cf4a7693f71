/*
 * A getter-only view of a fleet: its id, its owner as both a short id and a player, its name, unit
 * type, count, level and hex position.
 */
using Prosper;
using Prosper.GamePieces.Structures;
using Starborne.Players;

namespace Starborne.Commons.GamePieces.Units
{
    public interface IFleet
    {
		int             Id                  { get; }
		short           OwnerId             { get; }
		string          Name                { get; }
		UnitType        Type                { get; }
		int             Count               { get; }
		int             Level               { get; }
		HexIndex        Position            { get; }
		Player          Owner               { get; }
    }
}
