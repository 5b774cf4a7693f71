/*
 * Chooses a detail panel for a structure by its runtime type: a station gets a StationBillboard
 * and an outpost gets an OutpostBillboard, each created under StructureDetailContainer with its
 * local layout kept and then set up with the structure. Any other structure type leaves the
 * container empty.
 */
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using UnityEngine;

public class StructureBillboard : MonoBehaviour
{
	private IStructure _structure;

	public StationBillboard StationBillboardPrefab;
	public OutpostBillboard OutpostBillboardPrefab;

	public RectTransform StructureDetailContainer;

	public void Setup(IStructure structure)
	{
		_structure = structure;
		if (_structure is Station)
		{
			SetupStationDetail();
		}
		else if (_structure is Outpost)
		{
			SetupOutpostDetail();
		}
	}

	private void SetupStationDetail()
	{
		var stationBillboard = Instantiate(StationBillboardPrefab);
		stationBillboard.transform.SetParent(StructureDetailContainer, false);
		stationBillboard.Setup(_structure as Station);
	}

	private void SetupOutpostDetail()
	{
		var outpostBillboard = Instantiate(OutpostBillboardPrefab);
		outpostBillboard.transform.SetParent(StructureDetailContainer, false);
		outpostBillboard.Setup(_structure as Outpost);
	}
}
