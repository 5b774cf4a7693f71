namespace DravaRix
{
	/// <summary>
	/// The range tests of a VisibleIf; adding 7 maps them onto VisibleIf.StateType 7 to 10, so they
	/// keep that order.
	/// </summary>
	public enum Ranges : byte
	{
		ExclusivelyInRange = 0,
		InclusivelyInRange = 1,
		ExclusivelyOutOfRange = 2,
		InclusivelyOutOfRange = 3
	}
}
