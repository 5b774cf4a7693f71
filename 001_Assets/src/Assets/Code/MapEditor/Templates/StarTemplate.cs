/*
 * Template for a system's central star. Besides the plain constructors, it can be built from an
 * existing Star, taking that star's content id, position and radius and a GetCopy of each child;
 * Generate turns it back into a new Star.
 */
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Templates
{
	public class StarTemplate : ABodyTemplate<Star>
	{
		public StarTemplate(int id, int contentId, string name) : base(id, contentId, name)
		{
		}
		public StarTemplate(int id, int contentId, string name = "", HexIndex position = new HexIndex(), int radius = 0) : 
			base(id, contentId, name, position, radius)
		{
		}
		public StarTemplate(int id, string name, Star star) : 
			base(id, star.ContentId, name, star.Position, star.Radius)
		{
			foreach (OrbitingBody b in star.Bodies)
			{
				AddBody(b.GetCopy() as OrbitingBody);
			}
		}

		public override Star Generate()
		{
			Star body = new Star
			{
				ContentId = ContentId,
				Radius = Radius,
				TemplateId = ID,
			};
			foreach (OrbitingBody b in Bodies)
			{
				body.AddBody(b.GetCopy() as OrbitingBody);
			}
			body.SetPosition(Position);
			body.Initialize();
			return body;
		}
	}
}
