namespace Assets.UI_Resources.UI_Scripts.Panels {
	/// <summary>
	/// What a cell holds as far as the cell buttons panel is concerned, choosing which sub-panel
	/// buttons it shows; a cell with both a station and an outpost counts as a station. Not the
	/// library's Prosper.Board.CellContentType (the celestial content of a cell), which this one
	/// hides inside this namespace.
	/// </summary>
	public enum CellContentType {
		NoStructure,
		Station,
		Outpost,
	}
}
