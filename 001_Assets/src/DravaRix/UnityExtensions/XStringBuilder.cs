/*
 * Extends StringBuilder with helpers that wrap text in Unity rich-text tags such as <b>, <i>,
 * <color>, <size> and <indent>. One Append overload scans a string for custom tag names taken from
 * RichTextSettings. It replaces each match with the tags of that entry's TextSettings, using Start
 * for opening tags and End for closing tags. The other styled overloads take a TextSettings
 * directly and write the opening tags, the text and the closing tags in one call.
 * TextSettings.Data packs the effect in its low three bits and the size in the bits above them.
 * Tags open in the order size, bold, italic, color and close in reverse, so the output nests
 * properly, and every method returns the same builder for chaining.
 */
namespace DravaRix.UnityExtensions
{
	using System.Text;
	using UnityEngine;

	/// <summary>
	/// Extension methods for stringbuilder class.
	/// </summary>
	public static class XStringBuilder
	{
		/// <summary>
		/// Appends the string with settings a bit the way rich text does.
		/// </summary>
		public static StringBuilder Append(this StringBuilder builder, string input, params RichTextSettings[] settings)
		{
			// Stop two characters before the end, because the shortest tag, such as "<b>", needs
			// three characters. A '<' in the last two positions is copied through as plain text.
			// Empty input makes count negative, so the loop is skipped and nothing is appended,
			// while null input throws here.
			int count = input.Length - 2;
			// start marks the first character not yet copied to the builder. Plain text is flushed
			// in spans from start up to each matched tag.
			int start = 0;
			for (int i = 0; i < count; i++)
			{
				if (input[i] == '<')
				{
					bool isStart = true;
					int j = i + 1;
					char c = input[j];
					// A '/' after '<' makes this a closing tag, so the name begins one character
					// later. If the '/' is too near the end for a name and '>' to follow, the
					// whole scan stops and the tail append below copies the rest.
					if (c == '/')
					{
						// handle '</'
						if (i + 1 >= count) break;
						isStart = false;
						j++;
						c = input[j];
					}
					// Each setting is tried in turn. A setting matches only when its first
					// character equals c, its full name follows, and '>' comes right after it, so
					// "<bold>" does not match a tag named "b".
					for (int count2 = settings.Length, k = 0; k < count2; k++)
					{
						string tagName = settings[k].TagName;
						int tagLength = tagName.Length;
						// The bounds test guarantees the index of the expected '>' exists before
						// it is read.
						if (tagName[0] == c && j + tagLength < input.Length && input[j + tagLength] == '>')
						{
							int l = 1;
							for (; l < tagLength; l++)
							{
								if (input[j + l] != tagName[l]) break;
							}

							// l reaches tagLength only when every character matched. A
							// one-character name skips the loop and matches on the first-character
							// and '>' checks alone.
							if (l >= tagLength)
							{
								// found a good match
								if (i > start)
								{
									// Flush the plain text between the previous tag and this '<'
									// before writing the replacement tags.
									builder.Append(input, start, i - start);
								}

								// Skip past the tag: '<', the name and '>' take tagLength + 2
								// characters, and a closing tag needs one more for '/', added in
								// the else branch. For "a<b>c</b>" with tag "b", the opening tag
								// at i = 1 gives start = 4. The closing tag at i = 5 gives 8, then
								// 9.
								start = i + tagLength + 2;
								if (isStart)
								{
									// The custom tag itself is never copied. Start writes the
									// rich-text opening tags of its settings instead, and End
									// writes the matching closing tags.
									builder.Start(settings[k].Settings);
								}
								else
								{
									builder.End(settings[k].Settings);
									start++;
								}

								// The loop's i++ then lands exactly on start, so scanning resumes
								// right after the tag.
								i = start - 1;
							}
						}
					}
				}
			}

			// Copy everything after the last matched tag, including unmatched '<' sequences and
			// the final two characters the loop never inspects.
			if (start < input.Length)
			{
				builder.Append(input, start, input.Length - start);
			}

			return builder;
		}

		/// <summary>
		/// Writes only the opening tags for the settings, in the order size, bold, italic, color,
		/// so that End can close them in reverse. A size of zero writes no size tag.
		/// </summary>
		public static StringBuilder Start(this StringBuilder builder, TextSettings settings)
		{
			var data = settings.Data;
			// The bits above the low three hold the size. For example, Data = 0b11000001 gives
			// size 24 and effect bits 001.
			int size = data >> 3;
			if (size > 0)
			{
				builder.Append("<size=").Append(size).Append('>');
			}

			// Bold opens before italic, and color is always innermost, matching the closing order
			// End uses.
			switch ((TextEffects)(data & 0b00000111))
			{
				case TextEffects.None: return builder;
				case TextEffects.Bold: return builder.Append("<b>");
				case TextEffects.Italic: return builder.Append("<i>");
				case TextEffects.ItalicBold: return builder.Append("<b><i>");

				// The color value is '#' followed by XColor.ToStringHexRGBA of settings.Color.
				case TextEffects.Color: return builder.Append("<color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>');
				case TextEffects.ColorBold: return builder.Append("<b><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>');
				case TextEffects.ColorItalic: return builder.Append("<i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>');
				case TextEffects.ColorItalicBold: return builder.Append("<b><i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>');
			}

			return builder;
		}

		/// <summary>
		/// Closes what Start opened for the same settings: color first, then italic, then bold, and
		/// size last.
		/// </summary>
		public static StringBuilder End(this StringBuilder builder, TextSettings settings)
		{
			var data = settings.Data;
			// The second term adds 8 only when a size is present. For a size of 1 to 524288,
			// -(size) >> 16 is a negative number from -1 to -8, and each of those has bit 3 set,
			// so & 8 yields 8. A size of zero yields 0. The result is one switch value that
			// encodes both the effect and whether </size> is needed.
			switch ((TextEffects)((data & 0b00000111) | (-(data >> 3) >> 16 & 8)))
			{
				case TextEffects.None: return builder;
				case TextEffects.Bold: return builder.Append("</b>");
				case TextEffects.Italic: return builder.Append("</i>");
				case TextEffects.ItalicBold: return builder.Append("</i></b>");

				case TextEffects.Color: return builder.Append("</color>");
				case TextEffects.ColorBold: return builder.Append("</color></b>");
				case TextEffects.ColorItalic: return builder.Append("</color></i>");
				case TextEffects.ColorItalicBold: return builder.Append("</color></i></b>");

				// These Size cases are reached through the added bit and close the </size> that
				// Start wrote last.
				case TextEffects.Size: return builder.Append("</size>");
				case TextEffects.SizeBold: return builder.Append("</b></size>");
				case TextEffects.SizeItalic: return builder.Append("</i></size>");
				case TextEffects.SizeItalicBold: return builder.Append("</i></b></size>");

				case TextEffects.SizeColor: return builder.Append("</color></size>");
				case TextEffects.SizeColorBold: return builder.Append("</color></b></size>");
				case TextEffects.SizeColorItalic: return builder.Append("</color></i></size>");
				case TextEffects.SizeColorItalicBold: return builder.Append("</color></i></b></size>");
			}

			return builder;
		}

		/// <summary>
		/// Wraps input in the full opening and closing tags of settings in one call. The closing
		/// tags come from the same case that wrote the opening ones, so they always mirror each
		/// other.
		/// </summary>
		public static StringBuilder Append(this StringBuilder builder, TextSettings settings, string input)
		{
			var data = settings.Data;
			int size = data >> 3;
			if (size > 0)
			{
				builder.Append("<size=").Append(size).Append('>');
				// With a size present, every branch closes </size> last, after the effect tags.
				switch ((TextEffects)(data & 0b00000111))
				{
					case TextEffects.None:          return builder.Append(input).Append("</size>");
					case TextEffects.Bold:          return builder.Append("<b>").Append(input).Append("</b></size>");
					case TextEffects.Italic:        return builder.Append("<i>").Append(input).Append("</i></size>");
					case TextEffects.ItalicBold:    return builder.Append("<b><i>").Append(input).Append("</i></b></size>");

					case TextEffects.Color:         return builder.Append("<color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></size>");
					case TextEffects.ColorBold:     return builder.Append("<b><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></b></size>");
					case TextEffects.ColorItalic:   return builder.Append("<i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></i></size>");
					case TextEffects.ColorItalicBold: return builder.Append("<b><i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></i></b></size>");
				}
			}

			// Reached when the size is zero, so only the effect tags surround the text.
			switch ((TextEffects)(data & 0b00000111))
			{
				case TextEffects.None:          return builder.Append(input);
				case TextEffects.Bold:          return builder.Append("<b>").Append(input).Append("</b>");
				case TextEffects.Italic:        return builder.Append("<i>").Append(input).Append("</i>");
				case TextEffects.ItalicBold:    return builder.Append("<b><i>").Append(input).Append("</i></b>");

				case TextEffects.Color:         return builder.Append("<color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color>");
				case TextEffects.ColorBold:     return builder.Append("<b><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></b>");
				case TextEffects.ColorItalic:   return builder.Append("<i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></i>");
				case TextEffects.ColorItalicBold: return builder.Append("<b><i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></i></b>");
			}

			// Effect values outside the listed cases append the text without tags.
			return builder.Append(input);
		}

		/// <summary>
		/// Works like the string overload, but first converts input with ToString so any value can
		/// be styled.
		/// </summary>
		public static StringBuilder AppendGeneric<T>(this StringBuilder builder, TextSettings settings, T input)
		{
			var data = settings.Data;
			// A null reference input throws on this call.
			string text = input.ToString();
			int size = data >> 3;
			if (size > 0)
			{
				builder.Append("<size=").Append(size).Append('>');
				switch ((TextEffects)(data & 0b00000111))
				{
					case TextEffects.None:          return builder.Append(text).Append("</size>");
					case TextEffects.Bold:          return builder.Append("<b>").Append(text).Append("</b></size>");
					case TextEffects.Italic:        return builder.Append("<i>").Append(text).Append("</i></size>");
					case TextEffects.ItalicBold:    return builder.Append("<b><i>").Append(text).Append("</i></b></size>");

					case TextEffects.Color:         return builder.Append("<color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></size>");
					case TextEffects.ColorBold:     return builder.Append("<b><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></b></size>");
					case TextEffects.ColorItalic:   return builder.Append("<i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></i></size>");
					case TextEffects.ColorItalicBold: return builder.Append("<b><i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></i></b></size>");
				}
			}

			switch ((TextEffects)(data & 0b00000111))
			{
				case TextEffects.None:          return builder.Append(text);
				case TextEffects.Bold:          return builder.Append("<b>").Append(text).Append("</b>");
				case TextEffects.Italic:        return builder.Append("<i>").Append(text).Append("</i>");
				case TextEffects.ItalicBold:    return builder.Append("<b><i>").Append(text).Append("</i></b>");

				case TextEffects.Color:         return builder.Append("<color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color>");
				case TextEffects.ColorBold:     return builder.Append("<b><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></b>");
				case TextEffects.ColorItalic:   return builder.Append("<i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></i>");
				case TextEffects.ColorItalicBold: return builder.Append("<b><i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></i></b>");
			}

			return builder.Append(text);
		}

		/// <summary>
		/// Same tag layout as Append(settings, input), but ends with a line break.
		/// </summary>
		public static StringBuilder AppendLine(this StringBuilder builder, TextSettings settings, string input)
		{
			var data = settings.Data;
			int size = data >> 3;
			if (size > 0)
			{
				builder.Append("<size=").Append(size).Append('>');
				switch ((TextEffects)(data & 0b00000111))
				{
					case TextEffects.None:          return builder.Append(input).Append("</size>\n");
					case TextEffects.Bold:          return builder.Append("<b>").Append(input).Append("</b></size>\n");
					case TextEffects.Italic:        return builder.Append("<i>").Append(input).Append("</i></size>\n");
					case TextEffects.ItalicBold:    return builder.Append("<b><i>").Append(input).Append("</i></b></size>\n");

					case TextEffects.Color:         return builder.Append("<color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></size>\n");
					case TextEffects.ColorBold:     return builder.Append("<b><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></b></size>\n");
					case TextEffects.ColorItalic:   return builder.Append("<i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></i></size>\n");
					case TextEffects.ColorItalicBold: return builder.Append("<b><i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></i></b></size>\n");
				}
			}

			switch ((TextEffects)(data & 0b00000111))
			{
				// StringBuilder.AppendLine adds Environment.NewLine, which is "\r\n" on Windows.
				// The other cases add a bare '\n'.
				case TextEffects.None:          return builder.AppendLine(input);
				case TextEffects.Bold:          return builder.Append("<b>").Append(input).Append("</b>\n");
				case TextEffects.Italic:        return builder.Append("<i>").Append(input).Append("</i>\n");
				case TextEffects.ItalicBold:    return builder.Append("<b><i>").Append(input).Append("</i></b>\n");

				case TextEffects.Color:         return builder.Append("<color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color>\n");
				case TextEffects.ColorBold:     return builder.Append("<b><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></b>\n");
				case TextEffects.ColorItalic:   return builder.Append("<i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></i>\n");
				case TextEffects.ColorItalicBold: return builder.Append("<b><i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(input).Append("</color></i></b>\n");
			}

			return builder.Append(input).Append('\n');
		}

		/// <summary>
		/// Combines AppendGeneric's ToString conversion with AppendLine's line endings.
		/// </summary>
		public static StringBuilder AppendLineGeneric<T>(this StringBuilder builder, TextSettings settings, T input)
		{
			var data = settings.Data;
			string text = input.ToString();
			int size = data >> 3;
			if (size > 0)
			{
				builder.Append("<size=").Append(size).Append('>');
				switch ((TextEffects)(data & 0b00000111))
				{
					case TextEffects.None:          return builder.Append(text).Append("</size>\n");
					case TextEffects.Bold:          return builder.Append("<b>").Append(text).Append("</b></size>\n");
					case TextEffects.Italic:        return builder.Append("<i>").Append(text).Append("</i></size>\n");
					case TextEffects.ItalicBold:    return builder.Append("<b><i>").Append(text).Append("</i></b></size>\n");

					case TextEffects.Color:         return builder.Append("<color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></size>\n");
					case TextEffects.ColorBold:     return builder.Append("<b><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></b></size>\n");
					case TextEffects.ColorItalic:   return builder.Append("<i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></i></size>\n");
					case TextEffects.ColorItalicBold: return builder.Append("<b><i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></i></b></size>\n");
				}
			}

			switch ((TextEffects)(data & 0b00000111))
			{
				// As in AppendLine, this untagged case ends with Environment.NewLine rather than
				// '\n'.
				case TextEffects.None:          return builder.AppendLine(text);
				case TextEffects.Bold:          return builder.Append("<b>").Append(text).Append("</b>\n");
				case TextEffects.Italic:        return builder.Append("<i>").Append(text).Append("</i>\n");
				case TextEffects.ItalicBold:    return builder.Append("<b><i>").Append(text).Append("</i></b>\n");

				case TextEffects.Color:         return builder.Append("<color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color>\n");
				case TextEffects.ColorBold:     return builder.Append("<b><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></b>\n");
				case TextEffects.ColorItalic:   return builder.Append("<i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></i>\n");
				case TextEffects.ColorItalicBold: return builder.Append("<b><i><color=#").Append(XColor.ToStringHexRGBA(settings.Color)).Append('>').Append(text).Append("</color></i></b>\n");
			}

			return builder.Append(text).Append('\n');
		}

		public static StringBuilder AppendWithColor(this StringBuilder builder, Color color, string input)
		{
			// Prefixes '#' to the hex text of the color and passes it to the string overload.
			return builder.AppendWithColor("#" + XColor.ToStringHexRGBA(color), input);
		}

		public static StringBuilder AppendLineWithColor(this StringBuilder builder, Color color, string input)
		{
			return builder.AppendLineWithColor("#" + XColor.ToStringHexRGBA(color), input);
		}

		public static StringBuilder AppendWithColor(this StringBuilder builder, string colorString, string input)
		{
			// colorString is written verbatim between "<color=" and '>', so the caller supplies
			// any leading '#'.
			builder.Append("<color=");
			builder.Append(colorString);
			builder.Append('>');
			builder.Append(input);
			return builder.Append("</color>");
		}

		public static StringBuilder AppendLineWithColor(this StringBuilder builder, string colorString, string input)
		{
			builder.Append("<color=");
			builder.Append(colorString);
			builder.Append('>');
			builder.Append(input);
			// The closing tag and line break come from AppendLine, which uses Environment.NewLine.
			return builder.AppendLine("</color>");
		}

		/// <summary>
		/// The int size is written in the current culture's integer format.
		/// </summary>
		public static StringBuilder AppendWithSize(this StringBuilder builder, int size, string input)
		{
			builder.Append("<size=");
			builder.Append(size);
			builder.Append('>');
			builder.Append(input);
			return builder.Append("</size>");
		}

		public static StringBuilder AppendLineWithSize(this StringBuilder builder, int size, string input)
		{
			builder.Append("<size=");
			builder.Append(size);
			builder.Append('>');
			builder.Append(input);
			return builder.AppendLine("</size>");
		}

		public static StringBuilder AppendInBold(this StringBuilder builder, string input)
		{
			builder.Append("<b>");
			builder.Append(input);
			return builder.Append("</b>");
		}

		public static StringBuilder AppendLineInBold(this StringBuilder builder, string input)
		{
			builder.Append("<b>");
			builder.Append(input);
			return builder.AppendLine("</b>");
		}

		public static StringBuilder AppendInItalic(this StringBuilder builder, string input)
		{
			builder.Append("<i>");
			builder.Append(input);
			return builder.Append("</i>");
		}

		public static StringBuilder AppendLineInItalic(this StringBuilder builder, string input)
		{
			builder.Append("<i>");
			builder.Append(input);
			return builder.AppendLine("</i>");
		}

		/// <summary>
		/// The value comes from XColor.ToHexRGBA, and no '#' is added here, unlike AppendWithColor.
		/// </summary>
		public static StringBuilder ColorStart(this StringBuilder builder, Color color)
		{
			builder.Append("<color=");
			builder.Append(XColor.ToHexRGBA(color));
			return builder.Append('>');
		}

		public static StringBuilder ColorStart(this StringBuilder builder, string colorString)
		{
			builder.Append("<color=");
			builder.Append(colorString);
			return builder.Append('>');
		}

		/// <summary>
		/// Closes a tag opened by either ColorStart overload; the caller pairs them.
		/// </summary>
		public static StringBuilder ColorEnd(this StringBuilder builder)
		{
			return builder.Append("</color>");
		}

		public static StringBuilder SizeStart(this StringBuilder builder, int size)
		{
			builder.Append("<size=");
			builder.Append(size);
			return builder.Append('>');
		}

		public static StringBuilder SizeEnd(this StringBuilder builder)
		{
			return builder.Append("</size>");
		}

		/// <summary>
		/// Indents the lines that follow by indent percent of the line width until EndIndent.
		/// </summary>
		public static StringBuilder StartIndent(this StringBuilder builder, float indent)
		{
			builder.Append("<indent=");
			// Invariant culture keeps '.' as the decimal separator on every locale. For example,
			// 12.5 yields "<indent=12.5%>", not "12,5".
			builder.Append(indent.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return builder.Append("%>");
		}

		public static StringBuilder EndIndent(this StringBuilder builder)
		{
			return builder.Append("</indent>");
		}

		/// <summary>
		/// These bare start/end helpers leave nesting order to the caller, unlike the TextSettings
		/// overloads.
		/// </summary>
		public static StringBuilder BoldStart(this StringBuilder builder)
		{
			return builder.Append("<b>");
		}

		public static StringBuilder BoldEnd(this StringBuilder builder)
		{
			return builder.Append("</b>");
		}

		public static StringBuilder ItalicStart(this StringBuilder builder)
		{
			return builder.Append("<i>");
		}

		public static StringBuilder ItalicEnd(this StringBuilder builder)
		{
			return builder.Append("</i>");
		}
	}
}
