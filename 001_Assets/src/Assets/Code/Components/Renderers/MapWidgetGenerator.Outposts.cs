using Assets.Code.Components.Interface;
using Prosper;
using Prosper.Board;

namespace Assets.Code.Components.Renderers
{
	public partial class MapWidgetGenerator
	{
		/// <summary>
		/// Outposts get a structure anchor in their cell, filtered by owner like stations; unlike
		/// stations they have no capital to single out.
		/// </summary>
		private void ProcessCellContentForOutposts( HexIndex cellPos, PlayerOwnership ownership = PlayerOwnership.All )
		{
			var cell = Cell.At( cellPos );

			var outpost = cell.Outpost;
			if( outpost == null ) return;

			if( ownership == PlayerOwnership.OnlyMine && outpost.Owner != Player.Me ) return;
			if( ownership == PlayerOwnership.AllButMine && outpost.Owner == Player.Me ) return;

			var anchor = Insert( HexStationAnchor, cellPos ).GetComponent<HexStationAnchor>();
			anchor.Setup( cell );
		}
	}
}
