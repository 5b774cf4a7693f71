/*
 * Something that reports a HarvestValue and an integer harvest radius.
 */
namespace Prosper.Board
{
    public interface IHarvester
    {
        HarvestValue GetHarvestValue();
        int GetHarvestRadius();
    }
}
