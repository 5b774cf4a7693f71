namespace Assets.Code.ClientModel.Handlers
{
    /// <summary>
    /// Holds the vision values.
    /// </summary>
    public class VisionValue
    {
        /// <summary>
        /// Constructor for Vision Value.
        /// </summary>
        public VisionValue()
        {

        }

        /// <summary>
        /// Mission.
        /// </summary>
        /// <value>
        /// Mission.
        /// </value>
        public double Mission { get; set; }

        /// <summary>
        /// Structure.
        /// </summary>
        /// <value>
        /// Structure.
        /// </value>
        public double Structure { get; set; }

        /// <summary>
        /// Movement.
        /// </summary>
        /// <value>
        /// Movement.
        /// </value>
        public double Movement { get; set; }

        /// <summary>
        /// Neighborhood Watch.
        /// </summary>
        /// <value>
        /// Neighborhood Watch.
        /// </value>
        public double NeighborhoodWatch { get; set; }
    }
}
