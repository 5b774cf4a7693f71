/*
 * A vision contract. A provider sits at a hex and belongs to a player. For each vision layer it
 * reports whether it sees that layer, its radius and maximum radius, and its scan strength overall
 * or at a given hex.
 */
using Prosper;
using Prosper.Board;

namespace Starborne.Commons.Detection
{
    public enum Visibility       { None, Partial, Full,
 Undiscovered = None }
    /// <summary>
    /// The aliases below all share the four layer values 0–3.
    /// </summary>
    public enum VisionLayer      { Structures, Missions, Movement, NeighborhoodWatch, System = Structures,
 Structure = Structures,
 Fleet = Movement,
 Normal = Structures,
 Hidden = Missions,
 Cloaked = Movement,
 LongRange = NeighborhoodWatch,
 Prospecting = Missions }

    public interface IVisionProvider
    {
	    HexIndex       Position  { get; }
	    Player         Owner     { get; }

	    bool           CanSee(VisionLayer layer);
	    int            GetRadius(VisionLayer layer);
	    int            GetMaxRadius(VisionLayer layer);

	    double         GetScanStrength(VisionLayer layer);
	    double         GetScanStrengthAt(VisionLayer layer, HexIndex position);
    }
}
