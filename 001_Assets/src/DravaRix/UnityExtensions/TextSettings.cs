using UnityEngine;

namespace DravaRix.UnityExtensions
{
	/// <summary>
	/// How XStringBuilder marks up a text: Data holds the size above the low three bits and the
	/// TextEffects bits in them (size 12 and Bold is 12 &lt;&lt; 3 | 1), Color the colour the
	/// colour effects use.
	/// </summary>
	public struct TextSettings
	{
		public int Data;
		public Color Color;
	}
}
