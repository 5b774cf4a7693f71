/*
 * System template whose content is a single Star. Map filling, body lookup, adding, removing,
 * listing and initialization all pass straight to that star, and Generate and GetCopy build new
 * objects around Star.GetCopy().
 */
using System.Collections.Generic;
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Templates
{
	public class SolarSystemTemplate : ASystemTemplate
	{
		public SolarSystemTemplate() { }
		public SolarSystemTemplate(int id, string name) : base(id, name) { }
		/// <summary>
		/// Must be set before any other member is used; the parameterless constructor leaves it
		/// null and every override dereferences it.
		/// </summary>
		public Star Star { get; set; }

		public override ASystem Generate()
		{
			return new SolarSystem
			{
			    TemplateId = ID,
				Star = Star.GetCopy() as Star,
			    Type = Type
			};
		}

		public override void PopulateMap(Dictionary<HexIndex, int> map)
		{
			Star.PopulateMap(map);
		}

		public override ABody GetBody(HexIndex position)
		{
			return Star.GetBody(position);
		}

		public override void AddBody(OrbitingBody body)
		{
			Star.AddBody(body);
		}

		public override void RemoveBody(OrbitingBody body)
		{
			// Removes only from the star's direct children, not from bodies nested deeper.
			Star.Bodies.Remove(body);
		}
		public override IEnumerable<ABody> GetBodies()
		{
			List<ABody> bodies = new List<ABody>();
			Star.GetBodies(bodies);
			return bodies;
		}

		public override ASystemTemplate GetCopy()
		{
			SolarSystemTemplate copy = new SolarSystemTemplate
			{
				ID = ID,
				Star = Star.GetCopy() as Star,
				Name = Name,
				Type = Type,
				Weight = Weight
			};
			return copy;
		}

		public override void Initialize()
		{
			Star.Initialize();
		}
	}
}
