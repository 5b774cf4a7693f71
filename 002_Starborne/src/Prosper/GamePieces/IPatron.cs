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
}
