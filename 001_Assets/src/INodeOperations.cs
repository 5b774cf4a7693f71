using Prosper.Entities.Stations;

/// <summary>
/// What a planner node's popup asks for a station's building: one level up or one level down.
/// </summary>
public interface INodeOperations
{
    void Upgrade(Station station, int buildingTypeId);
    void Downgrade(Station station, int buildingTypeId);
}
