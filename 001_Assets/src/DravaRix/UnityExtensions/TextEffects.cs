namespace DravaRix.UnityExtensions
{
	/// <summary>
	/// The rich-text effects a TextSettings opens and closes: bit 1 bold, bit 2 italic, bit 4
	/// colour, bit 8 size. Only End reads the size bit; Start takes the size from the data above
	/// the low three bits.
	/// </summary>
	public enum TextEffects
	{
		None = 0,
		Bold = 1,
		Italic = 2,
		ItalicBold = 3,
		Color = 4,
		ColorBold = 5,
		ColorItalic = 6,
		ColorItalicBold = 7,
		Size = 8,
		SizeBold = 9,
		SizeItalic = 10,
		SizeItalicBold = 11,
		SizeColor = 12,
		SizeColorBold = 13,
		SizeColorItalic = 14,
		SizeColorItalicBold = 15
	}
}
