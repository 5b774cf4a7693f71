using System;
using Prosper;
using UnityEngine;

/// <summary>
/// Follows the board pointer, snapped to the centre of the hovered cell, and tells listeners each
/// time the snapped cell changes. Off the map it keeps the last cell.
/// </summary>
public class MoveOnBoardPointer : SingletonMonoBehaviour<MoveOnBoardPointer>
{
	public event Action<HexIndex> OnChangeSnappedHexEvent;

	private HexIndex _snappedHex = HexIndex.Unknown;

	protected void Update()
	{
		if (!BoardRaycaster.PointingAtMap) return;

		var hex = BoardRaycaster.PointerHexIndex;
		if (hex == _snappedHex) return;

		_snappedHex = hex;
		transform.position = hex.ToVector3();
		if (OnChangeSnappedHexEvent != null) OnChangeSnappedHexEvent(hex);
	}
}
