namespace Prosper.Attributes
{
    /// <summary>Used to satisfy certain normally-infallible calculations with no data to use.</summary>
    public class StatStub : IStats
    {
        /// <summary>
        /// Every attribute reads 0, so anything divided by a stat from here becomes Infinity or
        /// NaN.
        /// </summary>
        public double this[Attrib attribute]
        {
            get { return 0; }
        }
    }
}
