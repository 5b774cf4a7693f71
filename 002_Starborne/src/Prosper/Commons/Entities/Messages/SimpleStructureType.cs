namespace Prosper.Commons.Entities.Messages
{
	/// <summary>
	/// What a spy report was taken on. Every type below Station reads as an outpost, so new
	/// outpost kinds go before Station.
	/// </summary>
	public enum SimpleStructureType : byte
	{
		Outpost,
		Station
	}
}
