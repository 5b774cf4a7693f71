namespace DravaRix
{
	/// <summary>
	/// What the watched property of a VisibleIf must yield; the values are cast straight onto
	/// VisibleIf.StateType 0 to 3, so they keep that order.
	/// </summary>
	public enum Yields : byte
	{
		NonNullReference = 0,
		NullReference = 1,
		True = 2,
		False = 3
	}
}
