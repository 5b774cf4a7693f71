/*
 * Sends construction requests for one station building to the server through NetworkRelay. The two
 * methods differ only in the construction type, upgrade or downgrade, and no response is handled
 * here.
 */
using Prosper;
using Prosper.Entities.Stations;
using Starborne.Commons.Events;
using Starborne.Commons.Networking;

public class NodePlayerOperations : INodeOperations
{
    /// <summary>
    /// Identifies the target by station id and building type id, not by a building instance.
    /// </summary>
    public void Upgrade(Station station, int buildingTypeId)
    {
        NetworkRelay.SendOperation(OperationCode.RequestConstruction,
            new ParameterPair(ParameterCode.StationId, station.Id),
            new ParameterPair(ParameterCode.ConstructionType, ConstructionType.Upgrade),
            new ParameterPair(ParameterCode.BuildingId, buildingTypeId));                 
    }

    public void Downgrade(Station station, int buildingTypeId)
    {
        NetworkRelay.SendOperation(OperationCode.RequestConstruction,
            new ParameterPair(ParameterCode.StationId, station.Id),
            new ParameterPair(ParameterCode.ConstructionType, ConstructionType.Downgrade),
            new ParameterPair(ParameterCode.BuildingId, buildingTypeId));
    }
}
