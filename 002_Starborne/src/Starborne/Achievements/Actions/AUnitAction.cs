namespace Starborne.Achievements.Actions {
    using Prosper;
    /// <summary>
    /// Base for actions about a single unit type.
    /// </summary>
    public abstract class AUnitAction : APlayerAction {
        /// <summary>
        /// Type ID of the unit.
        /// </summary>
        public UnitType Type { get; set; }
    }
}
