/*
 * Template for a body that orbits a parent. Generate builds a new OrbitingBody from this
 * template's content id, ID (as TemplateId) and radius, adds each child's GetCopy result, then
 * positions and initializes it.
 */
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Templates
{
	public class OrbitingBodyTemplate : ABodyTemplate<OrbitingBody>
	{
		public OrbitingBodyTemplate(int id, int contentId, string name) :
			base(id, contentId, name)
		{
		}
		public OrbitingBodyTemplate(int id, int contentId, string name = "", HexIndex position = new HexIndex(), int radius = 0) :
			base(id, contentId, name, position, radius)
		{
		}

		public override OrbitingBody Generate()
		{
			OrbitingBody body = new OrbitingBody
				{
					ContentId = ContentId,
					TemplateId = this.ID,
					Radius = Radius
				};
			foreach (OrbitingBody b in this.Bodies)
			{
				body.AddBody(b.GetCopy() as OrbitingBody);
			}
			body.SetPosition(Position);
			body.Initialize();
			return body;
		}
	}
}
