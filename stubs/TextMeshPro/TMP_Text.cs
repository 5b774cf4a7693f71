// Stand-in for TextMeshPro's text components (TMPro TMP_Text, TextMeshProUGUI, TextMeshPro), which
// no registry serves: the text, its colour, size and alignment, and the text info (characters,
// links and their vertex colours) read from the rich-text tags. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft,
		Center,
		Midline,
		TopJustified,
	}

	/// <summary>
	/// Which parts of the vertex data UpdateVertexData sends.
	/// </summary>
	public enum TMP_VertexDataUpdateFlags
	{
		Colors32,
	}

	/// <summary>
	/// A text shown with TextMeshPro.
	/// </summary>
	public abstract class TMP_Text : Graphic
	{
		string value = string.Empty;
		TMP_TextInfo info;

		public virtual string text
		{
			get { return value; }
			set
			{
				this.value = value ?? string.Empty;
				info = null;
			}
		}

		public override Color color
		{
			get { return base.color; }
			set
			{
				base.color = value;
				info = null;
			}
		}

		public float alpha
		{
			get { return color.a; }
			set
			{
				var c = color;
				c.a = value;
				color = c;
			}
		}

		public float fontSize { get; set; } = 36f;

		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

		/// <summary>
		/// The characters and links of the text as shown, rich-text tags left out; made again
		/// after the text or colour changes.
		/// </summary>
		public TMP_TextInfo textInfo
		{
			get { return info ?? (info = TMP_TextInfo.Parse(value, color)); }
		}

		/// <summary>
		/// Sends the changed vertex data to the mesh; with nothing drawn there is nowhere to send it.
		/// </summary>
		public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
		{
		}
	}

	/// <summary>
	/// A text on a UI canvas.
	/// </summary>
	public class TextMeshProUGUI : TMP_Text
	{
	}

	/// <summary>
	/// A text in the world.
	/// </summary>
	public class TextMeshPro : TMP_Text
	{
	}

	/// <summary>
	/// One character of the shown text: whether it is drawn (not white space) and where its four
	/// vertices start in the mesh.
	/// </summary>
	public struct TMP_CharacterInfo
	{
		public char character;
		public bool isVisible;
		public int materialReferenceIndex;
		public int vertexIndex;
	}

	/// <summary>
	/// One link of the shown text: its id and the characters it covers.
	/// </summary>
	public struct TMP_LinkInfo
	{
		internal string linkId;
		public int linkTextfirstCharacterIndex;
		public int linkTextLength;

		public string GetLinkID()
		{
			return linkId ?? string.Empty;
		}
	}

	/// <summary>
	/// The vertex colours of the text's mesh, four to each visible character.
	/// </summary>
	public struct TMP_MeshInfo
	{
		public Color32[] colors32;
	}

	/// <summary>
	/// The shown text: its characters, links and mesh.
	/// </summary>
	public class TMP_TextInfo
	{
		public TMP_CharacterInfo[] characterInfo;
		public TMP_LinkInfo[] linkInfo;
		public TMP_MeshInfo[] meshInfo;

		/// <summary>
		/// Reads the text, leaving out the tags (anything between angle brackets) and noting the
		/// characters between each link tag and its closing tag.
		/// </summary>
		internal static TMP_TextInfo Parse(string text, Color color)
		{
			var characters = new List<TMP_CharacterInfo>();
			var links = new List<TMP_LinkInfo>();
			var open = -1;
			var visible = 0;
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				var close = c == '<' ? text.IndexOf('>', i + 1) : -1;
				if (close > i)
				{
					var tag = text.Substring(i + 1, close - i - 1).Trim();
					if (tag.StartsWith("link=") || tag.StartsWith("link "))
					{
						links.Add(new TMP_LinkInfo { linkId = tag.Substring(5).Trim().Trim('"', '\''), linkTextfirstCharacterIndex = characters.Count });
						open = links.Count - 1;
					}
					else if (tag == "/link" && open >= 0)
					{
						var link = links[open];
						link.linkTextLength = characters.Count - link.linkTextfirstCharacterIndex;
						links[open] = link;
						open = -1;
					}
					i = close;
					continue;
				}
				var isVisible = !char.IsWhiteSpace(c);
				characters.Add(new TMP_CharacterInfo { character = c, isVisible = isVisible, vertexIndex = isVisible ? visible * 4 : 0 });
				if (isVisible)
				{
					visible++;
				}
			}
			if (open >= 0)
			{
				var link = links[open];
				link.linkTextLength = characters.Count - link.linkTextfirstCharacterIndex;
				links[open] = link;
			}
			var colors = new Color32[visible * 4];
			Color32 vertexColor = color;
			for (var i = 0; i < colors.Length; i++)
			{
				colors[i] = vertexColor;
			}
			return new TMP_TextInfo
			{
				characterInfo = characters.ToArray(),
				linkInfo = links.ToArray(),
				meshInfo = new[] { new TMP_MeshInfo { colors32 = colors } },
			};
		}
	}

	/// <summary>
	/// Hit tests on shown text.
	/// </summary>
	public static class TMP_TextUtilities
	{
		/// <summary>
		/// The index of the link under the screen position, or -1; as nothing is laid out on
		/// screen, no link is under any position.
		/// </summary>
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			return -1;
		}
	}
}
