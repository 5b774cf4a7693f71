namespace Prosper.GamePieces
{
    /// <summary>
    /// Moves DynamicResource amounts in and out; Affords checks a withdrawal before it is made.
    /// </summary>
    public interface IPatron
    {
        void Deposit(DynamicResource resources);
        void Withdraw(DynamicResource resources);
        bool Affords(DynamicResource resources);
    }

    /// <summary>
    /// A patron that pays for things of kind TType; CanHandle tells whether it can take on that
    /// kind at all. Contravariant in TType like ISupplier.
    /// </summary>
    public interface IPatron<in TType> : IPatron
    {
        bool CanHandle(TType type);
    }
}
