/*
 * Property attribute holding a title and subtitle; constructors given fewer arguments leave the
 * missing ones null.
 */
using UnityEngine;

namespace DravaRix
{
	public class Separator : PropertyAttribute
	{
		public readonly string Title;
		public readonly string Subtitle;

		public Separator(string title, string subtitle)
		{
			Title = title;
			Subtitle = subtitle;
		}

		public Separator(string title)
		{
			Title = title;
		}

		public Separator()
		{
			Title = null;
		}

	}
}
