/*
 * Binds a board cell to a world-space panel and rebuilds the panel's contents on request.
 * UpdateBillboard destroys every child of Content and, when the cell holds a structure, creates a
 * StructureBillboard under it for that structure. Setup must run first, because UpdateBillboard,
 * HasAnythingToDisplay and GetHexDistanceTo all read Cell.
 */
using DravaRix;
using DravaRix.UnityExtensions;
using UnityEngine;

public class CellBillboard : MonoBehaviour
{
	public StructureBillboard StructureBillboardPrefab;

	public Assets.Code.Components.UI___New.World_Space.FleetBillboard FleetBillboardPrefab;

	public RectTransform Content;

	private Prosper.Board.Cell _cell;

	public RectTransform RectTransform
	{
		get
		{
			return transform as RectTransform;
		}
	}

	public Prosper.Board.Cell Cell
	{
		get;
		set;
	}

	public bool HasAnythingToDisplay { get { return Cell.HasStructure; } }

	public void Setup(Prosper.Board.Cell cell)
	{
		Cell = cell;
	}

	public void UpdateBillboard()
	{
		Clear();

		var cell = Cell;

		if (cell.HasStructure)
		{
			var structureBillboard = Instantiate<StructureBillboard>(StructureBillboardPrefab);
			// Passing false keeps the prefab's local layout under Content instead of keeping its
			// world position.
			structureBillboard.transform.SetParent(Content, false);
			structureBillboard.Setup(Cell.Structure);
		}
	}

	public float GetVectorDistanceTo( Vector3 point )
	{
		return transform.position.DistanceTo( point );
	}

	public int GetHexDistanceTo( Prosper.HexIndex position )
	{
		return Cell.Position.DistanceTo( position );
	}

	private void Clear()
	{
		// Destroy is deferred to the end of the frame, so the old children still exist while the
		// new billboard is added.
		foreach (Transform child in Content)
		{
			Destroy(child.gameObject);
		}
	}
}
