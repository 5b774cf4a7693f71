namespace DravaRix
{
	/// <summary>
	/// The comparison a VisibleIf makes against enum names or a value; EqualTo is another name for
	/// Equal.
	/// </summary>
	public enum Is
	{
		Equal,
		NotEqualTo,
		EqualTo = Equal
	}
}
