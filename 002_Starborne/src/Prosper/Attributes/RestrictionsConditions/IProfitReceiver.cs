namespace Prosper.Attributes.RestrictionsConditions
{
    /// <summary>
    /// Receives what breaking a card down gives. It has no members: each receiver has its own
    /// Apply for the kind of profit it takes, and the giver picks the receiver it can pay.
    /// </summary>
    public interface IProfitReceiver
    {
    }
}
