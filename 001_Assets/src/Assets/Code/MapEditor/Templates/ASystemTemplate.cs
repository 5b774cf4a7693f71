/*
 * Abstract system template that the editor stores, lists and serializes. Subclasses supply
 * generation, map filling, body lookup and editing, copying and initialization, and the BSON
 * attributes let a saved list restore its concrete subclass.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Templates
{
	[BsonDiscriminator(RootClass = true)]
	[BsonKnownTypes(typeof(SolarSystemTemplate))]
	public abstract class ASystemTemplate
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public SystemType Type { get; set; }
		public int Weight { get; set; }

		public ASystemTemplate() {}
		public ASystemTemplate(int id, string name)
		{
			ID = id;
			Name = name;
		}
		public abstract ASystem Generate();
		public abstract void PopulateMap(Dictionary<HexIndex, int> map);
		public abstract ABody GetBody(HexIndex position);
		public abstract void AddBody(OrbitingBody body);
		public abstract void RemoveBody(OrbitingBody body);
		public abstract IEnumerable<ABody> GetBodies();
		public abstract ASystemTemplate GetCopy();
		public abstract void Initialize();
	}
}
