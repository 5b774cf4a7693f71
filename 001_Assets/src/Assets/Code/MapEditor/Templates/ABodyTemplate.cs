/*
 * Base template for a body in a system: an ID, a content id, a name, a hex position, a radius and
 * a list of child OrbitingBody objects, which the generic subclass turns into a concrete ABody
 * through Generate.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Board;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Templates
{
	/// <summary>
	/// The root discriminator and known-type list let BSON store and restore the concrete subclass.
	/// </summary>
	[BsonDiscriminator(RootClass = true)]
	[BsonKnownTypes(typeof(OrbitingBodyTemplate), typeof(PlanetTemplate), typeof(StarTemplate))]
	public abstract class ABodyTemplate
	{
		protected ABodyTemplate(int id, int contentId, string name = "", HexIndex position = new HexIndex(), int radius = 0)
		{
			ID = id;
			ContentId = contentId;
			Name = name;
			Position = position;
			Radius = radius;
			Bodies = new List<OrbitingBody>();
		}
		public int ID { get; set; }
		public int ContentId { get; set; }
		public CellContentType Content => CellContentProperties.GetTypeById(ContentId);
		public string Name { get; set; }
		public HexIndex Position { get; set; }
		public int Radius { get; set; }
		public List<OrbitingBody> Bodies { get; set; }

		/// <summary>
		/// Adds a child body; adding the same body twice is ignored, as on the body itself.
		/// </summary>
		public void AddBody(OrbitingBody body)
		{
			if (!Bodies.Contains(body))
				Bodies.Add(body);
		}

		/// <summary>
		/// Writes this body's content id at its own hex, then each child writes its own; a later
		/// write to the same hex overwrites an earlier one.
		/// </summary>
		public virtual void PopulateMap(Dictionary<HexIndex, int> map)
		{
			map[Position] = ContentId;
			foreach (OrbitingBody b in Bodies)
			{
				b.PopulateMap(map);
			}
		}

		/// <summary>
		/// Never matches this body's own position: it asks each child in order and returns the
		/// first non-null result, or null when there is none or the list is empty.
		/// </summary>
		public virtual ABody GetBody(HexIndex position)
		{
			return Bodies.Select(b => b.GetBody(position)).FirstOrDefault(b => b != null);
		}
	}

	public abstract class ABodyTemplate<T> : ABodyTemplate where T:ABody
	{
		protected ABodyTemplate(int id, int contentId, string name = "", HexIndex position = new HexIndex(), int radius = 0) :
			base(id, contentId, name, position, radius)
		{
			ID = id;
			ContentId = contentId;
			Name = name;
			Position = position;
			Radius = radius;
		}
		public abstract T Generate();
	}
}
