/// <summary>
/// The shipyard as its unit modules see it: a clicked module asks it to become the selected one.
/// </summary>
public interface IShipyardPanel
{
    void ChangeSelected(ProducableUnitModule producable);
}
