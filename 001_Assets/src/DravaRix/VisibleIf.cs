/*
 * Property attribute describing when a field should be shown: by a named callback, by comparing
 * one property against enum names or numeric bounds, or by a Yields state over one to five
 * properties. Every constructor sets Type, and how Values must be read depends on it: enum names
 * for the enum kinds, a min and max pair of doubles for the range kinds, and property names when
 * PropertyName is null. Overloads taking a label call the matching unlabeled constructor first and
 * then set Label.
 */
using System;
using System.Linq;
using UnityEngine;

namespace DravaRix
{
	public class VisibleIf : PropertyAttribute
	{
		public readonly string PropertyName;
		public readonly object[] Values;
		public string Label;
		public StateType Type;
		/// <summary>
		/// The byte values are relied on: Yields arguments are cast straight to this enum, and the
		/// range constructor adds 7 to a Ranges value, so entries 7 to 10 must stay in this order.
		/// </summary>
		public enum StateType : byte
		{
			NonNullReference     = 0,
			NullReference        = 1,
			True                 = 2,
			False                = 3,
			EnumEquals           = 4,
			EnumNotEquals        = 5,
			FunctionCall         = 6,
			ExclusivelyInRange   = 7,
			InclusivelyInRange   = 8,
			ExclusivelyOutOfRange = 9,
			InclusivelyOutOfRange = 10
		}

		/// <summary>
		/// These three are set only through named attribute arguments; Width defaults to 1,
		/// LabelWidth and LineOffset to 0.
		/// </summary>
		public float LabelWidth;
		public float Width = 1;
		public float LineOffset = 0;

		// ReSharper disable once InconsistentNaming
		public VisibleIf()
		{
			// No callback name is given, so Type is FunctionCall with a null PropertyName.
			PropertyName = null;
			Type = StateType.FunctionCall;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string nameOfCallbackFunction)
		{
			PropertyName = nameOfCallbackFunction;
			Type = StateType.FunctionCall;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName, Is equality, params string[] enumValueNames)
		{
			PropertyName = propertyName;
			// Names are boxed to object so Values can also hold the double bounds used by the
			// range kinds.
			Values = enumValueNames.Cast<object>().ToArray();
			Type = equality == Is.Equal ? StateType.EnumEquals : StateType.EnumNotEquals;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName, Yields state)
		{
			PropertyName = propertyName;
			Type = (StateType)state;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName1, string propertyName2, Yields state)
		{
			// With several properties the names go into Values in argument order and PropertyName
			// stays null.
			PropertyName = null;
			Values = new object[] { propertyName1, propertyName2 };
			Type = (StateType)state;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName1, string propertyName2, string propertyName3, Yields state)
		{
			PropertyName = null;
			Values = new object[] { propertyName1, propertyName2, propertyName3 };
			Type = (StateType)state;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName1, string propertyName2, string propertyName3, string propertyName4, 
			Yields state)
		{
			PropertyName = null;
			Values = new object[] { propertyName1, propertyName2, propertyName3, propertyName4 };
			Type = (StateType)state;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName1, string propertyName2, string propertyName3, string propertyName4, 
			string propertyName5, Yields state)
		{
			PropertyName = null;
			Values = new object[] { propertyName1, propertyName2, propertyName3, propertyName4, propertyName5 };
			Type = (StateType)state;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName, Is equality, double value)
		{
			PropertyName = propertyName;
			Type = equality == Is.Equal
				? StateType.InclusivelyInRange
				: StateType.ExclusivelyOutOfRange;
			// A single value becomes a zero-width range with both bounds equal; for example
			// Is.Equal with 5 stores InclusivelyInRange over 5 to 5.
			Values = new object[] { value, value };
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName, Ranges range, double min, double max)
		{
			PropertyName = propertyName;
			// Ranges values are shifted into the range kinds: 0 becomes 7, ExclusivelyInRange, and
			// 3 becomes 10, InclusivelyOutOfRange.
			Type = (StateType)(byte)((byte)range + 7);
			Values = new object[] { min, max };
		}

		// LABELS

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string nameOfCallbackFunction, string label) : this(nameOfCallbackFunction)
		{
			Label = label;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string label, string propertyName, Is equality, params string[] enumValueNames) : this(propertyName, equality, enumValueNames)
		{
			// The label comes first in this overload because the enum names are a params array,
			// which must be the last parameter.
			Label = label;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName, Yields state, string label) : this(propertyName, state)
		{
			Label = label;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName1, string propertyName2, Yields state, string label) : this(propertyName1, propertyName2, state)
		{
			Label = label;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName1, string propertyName2, string propertyName3, Yields state, string label) : this(propertyName1, propertyName2, propertyName3, state)
		{
			Label = label;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName1, string propertyName2, string propertyName3, string propertyName4, Yields state, string label) : this(propertyName1, propertyName2, propertyName3, propertyName4, state)
		{
			Label = label;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName1, string propertyName2, string propertyName3, string propertyName4, string propertyName5,
			Yields state, string label) : this(propertyName1, propertyName2, propertyName3, propertyName4, propertyName5, state)
		{
			Label = label;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName, Is equality, double value, string label) : this(propertyName, equality, value)
		{
			Label = label;
		}

		// ReSharper disable once InconsistentNaming
		public VisibleIf(string propertyName, Ranges range, double min, double max, string label) : this(propertyName, range, min, max)
		{
			Label = label;
		}
	}

	/// <summary>
	/// Adds no data; its constructor runs the base parameterless one, so it carries FunctionCall
	/// with no name and only its type tells it apart.
	/// </summary>
	public class VisibleIfPlaying : VisibleIf
	{
		public VisibleIfPlaying()
		{

		}
	}

	/// <summary>
	/// Same as VisibleIfPlaying: base defaults only, distinguished solely by its type.
	/// </summary>
	public class VisibleIfNotPlaying : VisibleIf
	{
		public VisibleIfNotPlaying()
		{

		}
	}
}
