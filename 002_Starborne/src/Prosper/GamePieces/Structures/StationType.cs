namespace Prosper.GamePieces.Structures
{
	/// <summary>
	/// Station kinds as the level under which StationRules keeps their recipe: a new station is
	/// built with the level 0 recipe, the one an upgrade to level 1 follows.
	/// </summary>
	public static class StationType
	{
		public const int Station = 0;
	}
}
