using Prosper;
using DravaRix.Sorcery;


namespace Prosper
{
	/// <summary>
	/// describes a named container of attribs
	/// </summary>
	public class AttribGroup
	{
		public string ContainerName;
		public Attrib[] Attributes;



		public AttribGroup(string containerName, Attrib[] attribs)
		{
			// Stores the array reference as given, with no copy.
			this.ContainerName = containerName;
			this.Attributes = attribs;
		}
	}
}
