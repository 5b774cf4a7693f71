using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.GameRules.Structures;

namespace Prosper.Attributes.Effects.Context
{
	/// <summary>
	/// Context of an outpost, real or planned: the supplying station, position, type and level.
	/// It also serves the outpost's base values, read from the outpost rules at this level.
	/// </summary>
	public class OutpostContext : IOutpostContext, IStats
	{
		public Station Supplier { get; private set; }
		public HexIndex Position { get; private set; }
		public OutpostType Type { get; private set; }
		public int Level { get; private set; }

		public OutpostContext(Outpost outpost)
			: this(outpost.Station, outpost.Position, outpost.OPType, outpost.Level)
		{
		}

		public OutpostContext(Station supplier, HexIndex position, OutpostType type, int level)
		{
			Supplier = supplier;
			Position = position;
			Type = type;
			Level = level;
		}

		public StructureType StructureType
		{
			get { return (StructureType) Type; }
		}

		public Cell Cell
		{
			get { return Cell.At(Position); }
		}

		public Player Owner
		{
			get { return Supplier.Owner; }
		}

		public EffectTarget TargetType
		{
			get { return EffectTarget.Outpost; }
		}

		/// <summary>
		/// The sum of the definition's stats for the attribute at Level; 0 when the type has no
		/// definition.
		/// </summary>
		public double this[Attrib attribute]
		{
			get
			{
				var definition = OutpostRules.GetDefinition(Type);
				return definition == null ? 0 : definition.GetAttribute(attribute, Level);
			}
		}
	}
}
