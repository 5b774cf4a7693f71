/*
 * Join and leave actions that hold the Alliance object directly rather than an ID.
 */
namespace Starborne.Achievements.Actions {
    using Prosper.Entities.Alliances;

    public class AAllianceAction : APlayerAction {
        public Alliance Alliance { get; set; }
    }
    public class AllianceJoined : AAllianceAction {}
    public class AllianceLeft : AAllianceAction {}
}
