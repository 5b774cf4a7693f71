/*
 * Tests of hex coordinate maths: spiral numbering of areas, step distances, integer and three-byte
 * packing, line overlap, board cell ids and per-hex random values.
 */
using System.Linq;
using Prosper;
using Xunit;

namespace Tests.Library
{
	public class HexIndexTests
	{
		[Fact]
		public void SpiralIndexNumbersTheAreaRingByRing()
		{
			// A radius-3 area holds 1 + 6 + 12 + 18 = 37 hexes.
			var area = HexIndex.Zero.GetArea(3).ToList();

			Assert.Equal(HexIndex.GetSurfaceArea(3), area.Count);
			Assert.Equal(Enumerable.Range(0, 37), area.Select(hex => hex.SpiralIndex));
			// Building a hex from a spiral index inverts SpiralIndex.
			Assert.Equal(area, Enumerable.Range(0, 37).Select(index => new HexIndex(index)));
			// Ring 0 holds index 0 and ring 1 holds 1 to 6, so ring 2 starts at index 7.
			Assert.Equal(new HexIndex(2, 0), new HexIndex(7));
		}

		[Fact]
		public void DistanceCountsHexStepsWhateverTheSigns()
		{
			// The expected values match (|q| + |r| + |q + r|) / 2: here (3 + 2 + 1) / 2 = 3, and
			// for (-4, 2) it is (4 + 2 + 2) / 2 = 4.
			Assert.Equal(3, new HexIndex(2, -1).DistanceTo(new HexIndex(-1, 1)));
			Assert.Equal(2, new HexIndex(1, 1).Length);
			Assert.Equal(4, new HexIndex(-4, 2).Length);
			Assert.All(HexIndex.Zero.Neighbours, neighbour => Assert.Equal(1, neighbour.Length));
		}

		[Fact]
		public void PackedFormsKeepNegativeCoordinates()
		{
			// A negative value and a value wider than one byte test sign handling in both packed
			// forms.
			var hex = new HexIndex(-37, 1500);
			Assert.Equal(hex, HexIndex.Unpack(HexIndex.Pack(hex)));

			var bytes = new byte[3];
			var i = 0;
			hex.Write(bytes, ref i);
			// Write advanced i, so it is reset before reading back.
			i = 0;
			Assert.Equal(hex, (HexIndex)new HexIndex24(bytes, ref i));
			Assert.Equal(3, i);

			// The Unknown value must survive the round trip through the 24-bit form.
			Assert.Equal(HexIndex.Unknown, (HexIndex)(HexIndex24)HexIndex.Unknown);
		}

		[Fact]
		public void LinesOverlapWhenSegmentsShareHexesAlongOneDirection()
		{
			var line = new Tuple2<HexIndex>(new HexIndex(0, 0), new HexIndex(4, 0));

			Assert.True(HexIndex.LinesOverlap(line, new Tuple2<HexIndex>(new HexIndex(2, 0), new HexIndex(6, 0))));
			// Endpoints given in reverse order still overlap at hexes 1 and 2.
			Assert.True(HexIndex.LinesOverlap(line, new Tuple2<HexIndex>(new HexIndex(2, 0), new HexIndex(1, 0))));
			// This segment starts past hex 4, so no hex is shared.
			Assert.False(HexIndex.LinesOverlap(line, new Tuple2<HexIndex>(new HexIndex(5, 0), new HexIndex(7, 0))));
			Assert.True(HexIndex.LinesOverlap(line, new HexIndex(3, 0)));
		}

		[Fact]
		public void ACellAtAPositionHasTheIdThatLeadsBackToIt()
		{
			var cell = Prosper.Board.Cell.At(new HexIndex(2, 0));

			// Hex (2, 0) has spiral index 7, so the ID is the spiral index plus one, as 19 → 20
			// below also shows.
			Assert.Equal(8, cell.ID);
			Assert.Equal(cell.Position, Prosper.Board.Cell.WithID(cell.ID).Position);
			Assert.Equal(20, Prosper.Board.Cell.At(new HexIndex(19)).ID);
		}

		[Fact]
		public void RandomValuesSpreadOverZeroToOne()
		{
			var values = HexIndex.Zero.GetArea(10).Select(hex => hex.RandomValue(3)).ToList();

			Assert.All(values, value => Assert.InRange(value, 0f, 1f));
			// At least one value in each outer quarter shows the values are not bunched.
			Assert.Contains(values, value => value < 0.25f);
			Assert.Contains(values, value => value > 0.75f);
		}
	}
}
