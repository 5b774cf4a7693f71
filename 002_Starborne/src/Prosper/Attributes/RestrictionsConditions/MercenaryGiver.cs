namespace Prosper.Attributes.RestrictionsConditions
{
    /// <summary>
    /// A card breakdown that gives Count copies of the card CardId; only a MercenaryReceiver can
    /// take it.
    /// </summary>
    public class MercenaryGiver : IProfitGiver
    {
        public int CardId { get; set; }
        public int Count { get; set; }

        public MercenaryGiver()
        {
            Count = 1;
        }

        public bool IsValid(IProfitReceiver receiver)
        {
            return receiver is MercenaryReceiver;
        }

        /// <summary>
        /// Any other receiver gets nothing.
        /// </summary>
        public void Apply(IProfitReceiver receiver)
        {
            var mercenaryReceiver = receiver as MercenaryReceiver;
            if (mercenaryReceiver != null)
            {
                mercenaryReceiver.Apply(CardId, Count);
            }
        }
    }
}
