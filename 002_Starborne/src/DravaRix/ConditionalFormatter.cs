using System;
using System.Globalization;

namespace DravaRix
{
	/// <summary>
	/// The format provider of XString.Format: a formattable argument is formatted with the
	/// invariant culture, so the text does not change with the machine's culture; any other
	/// argument uses its own ToString.
	/// </summary>
	public sealed class ConditionalFormatter : IFormatProvider, ICustomFormatter
	{
		public static readonly ConditionalFormatter Instance = new ConditionalFormatter();

		public object GetFormat(Type formatType)
		{
			return formatType == typeof(ICustomFormatter) ? this : null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			var formattable = arg as IFormattable;
			if (formattable != null)
				return formattable.ToString(format, CultureInfo.InvariantCulture);
			return arg == null ? string.Empty : arg.ToString();
		}
	}
}
