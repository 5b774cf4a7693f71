/*
 * Station cells use the base HexAnchor tooltip behaviour unchanged.
 */
namespace Assets.Code.Components.Interface
{
    public class HexStationAnchor : HexAnchor
    {
    }
}
