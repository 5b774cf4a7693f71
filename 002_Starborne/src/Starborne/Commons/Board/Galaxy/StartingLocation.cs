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
        /// Copies the body, including its ZoneId.
        /// </summary>
        public StartingLocation(StartingLocation other) : base(other)
        {
            ZoneId = other.ZoneId;

        }

        public int ZoneId { get; set; }

        public override ABody GetCopy()
        {
            return new StartingLocation(this);
        }
    }
}
