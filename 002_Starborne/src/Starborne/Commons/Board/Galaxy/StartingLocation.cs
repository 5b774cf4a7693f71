namespace Starborne.Commons.Board.Galaxy {
    /// <summary>
    /// Orbiting body that marks a player start position, tagged with a zone ID.
    /// </summary>
    public class StartingLocation : OrbitingBody {

        public StartingLocation()
        {
            // Parameterless constructor for serialization
        }

        /// <summary>
        /// ZoneId is not copied; the copy starts with 0.
        /// </summary>
        public StartingLocation(StartingLocation other) : base(other)
        {

        }

        public int ZoneId { get; set; }

        public override ABody GetCopy()
        {
            return new StartingLocation(this);
        }
    }
}
