namespace Prosper.Attributes.RestrictionsConditions
{
    /// <summary>
    /// A card breakdown that gives prestige; only a PrestigeReceiver can take it.
    /// </summary>
    public class PrestigeGiver : IProfitGiver
    {
        public int Prestige { get; set; }

        public bool IsValid(IProfitReceiver receiver)
        {
            return receiver is PrestigeReceiver;
        }

        /// <summary>
        /// Any other receiver gets nothing.
        /// </summary>
        public void Apply(IProfitReceiver receiver)
        {
            var prestigeReceiver = receiver as PrestigeReceiver;
            if (prestigeReceiver != null)
            {
                prestigeReceiver.Apply(Prestige);
            }
        }
    }
}
