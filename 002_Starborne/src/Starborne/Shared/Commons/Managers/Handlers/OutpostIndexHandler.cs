/*
 * Picks and checks sub-indexes for outposts of one type on a station. The free set is the first
 * (max minus unlocked count) indexes, plus those unlocked by filled station module slots, minus
 * those already used by the station's outposts as listed by the injected IOutpostHandler. The
 * Station-taking overloads gather these three inputs and pass them to the array-based overloads,
 * which do the set arithmetic, so those can be called directly with prepared values.
 */
using System;
using System.Linq;
using Prosper;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.Managers;

namespace Starborne.Shared.Commons.Managers.Handlers
{
    public class OutpostIndexHandler
    {
        private readonly IOutpostHandler _handler;

        public OutpostIndexHandler ( IOutpostHandler handler )
        {
            _handler = handler;
        }

        public int GetNextSubIndex ( Station station, OutpostType type )
        {
            var maxOfType = station.MaxOfType( type );
            var unlockedIndexes = GetUnlockedIndexes( station, type );
            var takenIndexes = GetTakenSubIndexes( station, type );
            return GetNextSubIndex( maxOfType, unlockedIndexes, takenIndexes );
        }

        public int[] GetUnlockedIndexes ( Station station, OutpostType type )
        {
            // Only slots that currently hold a card and list outpost entries count. Within them,
            // entries of other outpost types are skipped.
            return station.Cards.StationModuleSlots
                          .Where( slot => slot.DependentOutpostEntries != null
                                       && slot.DependentOutpostEntries.Length > 0
                                       && station.Cards.GetCardInSlot( slot.Index ) != null )
                          .SelectMany( slot => slot.DependentOutpostEntries
                                                   .Where( entry => entry.OutpostType == type )
                                                   .Select( entry => entry.SubIndex ) )
                          .ToArray();
        }

        public int[] GetTakenSubIndexes ( Station station, OutpostType type )
        {
            return _handler.For( station )
                           .Where( outpost => outpost.OPType == type )
                           .Select( outpost => outpost.SubIndex )
                           .ToArray();
        }

        public int GetNextSubIndex ( int maxOfType, int[] unlockedIndexes, int[] takenIndexes )
        {
            // With a maximum of one or less, index 0 is returned without checking whether it is
            // already taken.
            if ( maxOfType <= 1 )
            {
                return 0;
            }
            var availableIndexes = GetAvailableSubIndexes( maxOfType, unlockedIndexes, takenIndexes );
            if ( !availableIndexes.Any() )
            {
                // -1 tells the caller that no sub-index is free.
                return -1;
            }
            return availableIndexes.First();
        }

        public bool IsSubIndexAvailable ( Station station, OutpostType outpostType, int subIndex )
        {
            var maxOfType = station.MaxOfType( outpostType );
            var takenIndexes = GetTakenSubIndexes( station, outpostType );
            var unlockedIndexes = GetUnlockedIndexes( station, outpostType );
            // This uses the same set as GetNextSubIndex, but with no special case for a maximum of
            // one or less.
            return GetAvailableSubIndexes( maxOfType, unlockedIndexes, takenIndexes ).Contains( subIndex );
        }

        public int[] GetAvailableSubIndexes ( int maxOfType, int[] unlockedIndexes, int[] takenIndexes )
        {
            // Example: max 4, unlocked [5], taken [0, 5]. The range is 0..2, the union gives 0, 1,
            // 2, 5, and Except leaves [1, 2], so GetNextSubIndex returns 1. Math.Max keeps the
            // range count from going negative when more indexes are unlocked than allowed.
            var limitedByCanister = Math.Max( 0, maxOfType - unlockedIndexes.Length );
            return Enumerable.Range( 0, limitedByCanister )
                             .Union( unlockedIndexes )
                             .Except( takenIndexes )
                             .ToArray();
        }
    }
}
