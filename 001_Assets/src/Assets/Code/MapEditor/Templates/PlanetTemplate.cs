/*
 * Template that builds a Planet. Generate sets content id, ID as TemplateId and radius, and adds
 * each child's GetCopy result. It then calls Initialize before SetPosition, the reverse of the
 * order in the other body templates.
 */
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Templates
{
	public class PlanetTemplate : ABodyTemplate<Planet>
	{
		public PlanetTemplate(int id, int contentId, string name) :
			base(id, contentId, name)
		{
		}
		public PlanetTemplate(int id, int contentId, string name = "", HexIndex position = new HexIndex(), int radius = 0) :
			base(id, contentId, name, position, radius)
		{
		}
		public override Planet Generate()
		{
			Planet body = new Planet
			{
				ContentId = ContentId,
				TemplateId = ID,
				Radius = Radius
			};
			foreach (OrbitingBody b in Bodies)
			{
				body.AddBody(b.GetCopy() as OrbitingBody);
			}
			body.Initialize();
			body.SetPosition(Position);
			return body;
		}
	}
}
