/*
 * Internal contract for game events that need fleets and stat totals. It counts the extra fleets
 * needed and checks unit and stat requirements against a performer. It also reports a formation's
 * stat value, the performer's result, and the recommended and minimum totals.
 */
using Prosper.GameEvents;

namespace Prosper.Commons.GameEvents.GameEvent
{
    internal interface IRequireFleetAndStats
    {
        int GetAdditionalFleetsRequired(IGameEventPerformer performer);
        bool FulfillsUnitRequirements(IGameEventPerformer performer);
        bool FulfillsStatRequirements(IGameEventPerformer performer);
        double GetStatValue(Formation formation);
        double GetStatResult(IGameEventPerformer performer);
        int GetRecommendedStatTotal(IGameEventPerformer performer);
        int GetMinimumStatTotal(IGameEventPerformer performer);
    }
}
