/*
 * Round-trips game objects through their BSON byte form. AObject.ToBytes and FromBytes must bring
 * back the concrete subclass with its values. ObjectSequence, Formation and the struct serializer
 * are checked either the same way or by reading the written document directly. The holder types
 * give the packed value types and GameTime a property to travel in, and PlainPoint gives the
 * struct serializer a public field and a settable property.
 */
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Prosper.Serialization;
using Xunit;

namespace Tests.Library
{
	/// <summary>
	/// An AObject holding the byte-packed value types, each of which is written by its own
	/// serializer.
	/// </summary>
	public class PackedValues : AObject
	{
		public DualKey Key { get; set; }
		public UID Id { get; set; }
		public DynamicResource Cost { get; set; }
	}

	[System.Obsolete("GameTime is marked Do not use; this holder only carries it through its serializer.")]
	public class TimedValues : AObject
	{
		public GameTime At { get; set; }
	}

	/// <summary>
	/// One public field and one auto-property with a setter, the two member kinds the struct
	/// serializer test reads back by name.
	/// </summary>
	public struct PlainPoint
	{
		public int X;
		public string Label { get; set; }
	}

	public class BsonSerializationTests
	{
		[Fact]
		public void AObjectBytesComeBackAsTheConcreteTypeWithItsHexes()
		{
			// Negative coordinates in both positions, so a lost sign in the hex encoding would
			// show.
			var line = new TradeLine { Position = new HexIndex(3, -4), Target = new HexIndex(-120, 77) };

			var back = Assert.IsType<TradeLine>(AObject.FromBytes(AObject.ToBytes(line)));

			Assert.Equal(new HexIndex(3, -4), back.Position);
			Assert.Equal(new HexIndex(-120, 77), back.Target);
		}

		[Fact]
		public void AStationsBuildingsKeyedByTypeIdSurviveTheRoundTrip()
		{
			// A dictionary keyed by other than strings, as the 1.x driver wrote it (as pairs).
			var station = new Station();
			station.Buildings[7] = 3;

			var back = Assert.IsType<Station>(AObject.FromBytes(AObject.ToBytes(station)));

			Assert.Equal(3, back.Buildings[7]);
		}

		[Fact]
		public void ObjectSequenceBytesKeepTheItemsInOrder()
		{
			var sequence = new[]
			{
				new TradeLine { Position = new HexIndex(1, 1) },
				new TradeLine { Position = new HexIndex(2, 2) },
			}.AsSequence();

			// FromBytes is cast back to ObjectSequence; the order is checked through the positions
			// (1,1) then (2,2).
			var back = (ObjectSequence)ObjectSequence.FromBytes(ObjectSequence.ToBytes(sequence));

			Assert.Equal(new[] { new HexIndex(1, 1), new HexIndex(2, 2) }, back.Cast<TradeLine>().Select(t => t.Position));
		}

		[Fact]
		public void DualKeyUidAndResourcesSurviveTheRoundTrip()
		{
			var values = new PackedValues
			{
				Key = new DualKey(9, 4),
				Id = new UID(123456, 3),
				Cost = new DynamicResource(1, 20.5, 300, 4000),
			};

			var back = Assert.IsType<PackedValues>(AObject.FromBytes(AObject.ToBytes(values)));

			// After the round trip the test expects A to hold the second constructor argument, 4,
			// and B the first, 9.
			Assert.Equal(4, back.Key.A);
			Assert.Equal(9, back.Key.B);
			Assert.Equal(new UID(123456, 3), back.Id);
			// Metals 20.5 checks that a fractional amount survives packing alongside the whole
			// ones.
			Assert.Equal(new[] { 1, 20.5, 300, 4000 }, new[] { back.Cost.Deuterium, back.Cost.Metals, back.Cost.Gases, back.Cost.Crystals });
		}

		[Fact]
		[System.Obsolete("GameTime is marked Do not use; this only checks its ported serializer.")]
		public void GameTimeIsStoredAsItsTicks()
		{
			var back = Assert.IsType<TimedValues>(AObject.FromBytes(AObject.ToBytes(new TimedValues { At = new GameTime(4321) })));

			Assert.Equal(4321, back.At.Ticks);
		}

		[Fact]
		public void FormationBytesListTheIdsOfItsFleets()
		{
			var formation = new Formation(new Fleet { Id = 5 }, new Fleet { Id = 8 });

			// The bytes are read as a raw document to see the stored field: the formation keeps
			// only its fleets' ids, 5 and 8, under the key _f.
			var document = BsonSerializer.Deserialize<BsonDocument>((byte[])Formation.ToBytes(formation));

			Assert.Equal(new BsonValue[] { 5, 8 }, document["_f"].AsBsonArray);
		}

		[Fact]
		public void StructSerializerWritesFieldsAndSettablePropertiesByName()
		{
			var serializer = new StructBsonSerializer();
			var document = new BsonDocument();
			using (var writer = new BsonDocumentWriter(document))
			{
				// The serializer is called directly with a root context over a document writer;
				// the nominal type tells it which struct's members to write.
				serializer.Serialize(BsonSerializationContext.CreateRoot(writer), new BsonSerializationArgs { NominalType = typeof(PlainPoint) }, new PlainPoint { X = 7, Label = "gate" });
			}

			Assert.Equal(7, document["X"].AsInt32);
			PlainPoint back;
			using (var reader = new BsonDocumentReader(document))
			{
				// Deserialize builds the struct named by the nominal type and returns it as an
				// object, so it is cast back to PlainPoint.
				back = (PlainPoint)serializer.Deserialize(BsonDeserializationContext.CreateRoot(reader), new BsonDeserializationArgs { NominalType = typeof(PlainPoint) });
			}
			Assert.Equal(7, back.X);
			Assert.Equal("gate", back.Label);
		}
	}
}
