/*
 * Reports an alliance as full once its member count reaches GameRules.MaxAllianceSize.
 */
using System.Linq;
using Prosper.Entities.Alliances;

namespace Prosper {
    public static class GameRuleHelpers {
        public static bool IsFull(this Alliance alliance) {
            return alliance.Members.Count() >= GameRules.MaxAllianceSize;
        }
    }
}
