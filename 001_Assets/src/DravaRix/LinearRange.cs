using UnityEngine;

namespace DravaRix
{
	// http://stackoverflow.com/questions/3849786/can-i-store-in-an-attribute-a-minimum-and-maximum-value-for-a-double
	public class LinearRange : PropertyAttribute
	{
		public readonly float Min;
		public readonly float Max;

		public LinearRange(float min, float max)
		{
			Min = min;
			Max = max;
		}

		/// <summary>
		/// Doubles are narrowed to float, so very large or very precise bounds lose precision.
		/// </summary>
		public LinearRange(double min, double max)
		{
			Min = (float)min;
			Max = (float)max;
		}

		public LinearRange(int min, int max)
		{
			Min = (int)min;
			Max = (int)max;
		}
	}

	/// <summary>
	/// The property will display as a slider, where center is in the dead center.<br></br>
	/// Min has to be less than center, center has to be less than max.<br></br>
	/// If not, then your changes will be reset to half way between Min and Max.
	/// </summary>
	public class LogarithmicRange : PropertyAttribute
	{
		public readonly float Min;
		public readonly float Center;
		public readonly float Max;

		public LogarithmicRange(float min, float center, float max)
		{
			Min = min;
			Center = center;
			Max = max;
		}

		public LogarithmicRange(float min, float max)
		{
			// center is 0.25 of the way distance from min to max
			Min = min;
			// Example: min 0 and max 100 give a center of 25.
			Center = min + (max - min) * 0.25f;
			Max = max;
		}
	}

	// similar to the ValueCallback, but applied to bool
	public class LookLikeButton : PropertyAttribute
	{
		// if no callback, just show the look-like-a-button style
		public string Callback;
		public float Width;
		public float Height;
		public Vector2 Offset;
		public string LabelFunction;

		public LookLikeButton(string callback, int column, int totalInRow) : this(column, totalInRow)
		{
			Callback = callback;
		}

		// no callback, only positions. Just show the state, as if it was a button, but don't bother executing anything
		public LookLikeButton(int column, int totalInRow)
		{
			// Example: 3 per row gives a width of 1/3 - 0.01 ≈ 0.323. OrAtLeast1 guards against
			// dividing by zero.
			Width = 1f / totalInRow.OrAtLeast1() - 0.01f;
			Height = 24;
			// Column 2 of 3 is offset by about 0.667 across and -2 vertically.
			Offset = new Vector2((Width + 0.01f) * column, -column);
			LabelFunction = null;
		}

		public LookLikeButton(string callback)
		{
			Callback = callback;
			Width = 1;
			Height = 24;
			Offset = Vector2.zero;
			LabelFunction = null;
		}

		public LookLikeButton()
		{
			Callback = null;
			Width = 1;
			Height = 24;
			Offset = Vector2.zero;
			LabelFunction = null;
		}
	}
}
