/*
 * Pairs a commander pack with a list of cache objects. Both are set by the constructor and kept as
 * the references passed in.
 */
using System.Collections.Generic;
using Prosper;
using Starborne.Commons.Entities.Caches;

namespace Starborne.Commons.Entities.GlobalInventory
{
    public class CommanderPackViewModel : AObject
    {
        public GlobalInventoryCommanderPack CommanderPack { get; set; }
        public List<ACache> Caches { get; set; }

        public CommanderPackViewModel(GlobalInventoryCommanderPack commanderPack, List<ACache> caches)
        {
            CommanderPack = commanderPack;
            this.Caches = caches;
        }
    }
}
