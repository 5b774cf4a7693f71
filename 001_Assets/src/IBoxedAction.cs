/// <summary>
/// An action packed with its arguments, so it can be passed on and run later without them.
/// </summary>
public interface IBoxedAction
{
    void Execute();
}
