namespace Prosper.Attributes.RestrictionsConditions
{
    /// <summary>
    /// A card breakdown that gives metals, gas and crystals; only a ResourceReceiver can take it.
    /// </summary>
    public class ResourceGiver : IProfitGiver
    {
        public double Metals { get; set; }
        public double Gas { get; set; }
        public double Crystals { get; set; }

        public bool IsValid(IProfitReceiver receiver)
        {
            return receiver is ResourceReceiver;
        }

        /// <summary>
        /// Any other receiver gets nothing.
        /// </summary>
        public void Apply(IProfitReceiver receiver)
        {
            var resourceReceiver = receiver as ResourceReceiver;
            if (resourceReceiver != null)
            {
                resourceReceiver.Apply(new DynamicResource(0, Metals, Gas, Crystals));
            }
        }
    }
}
