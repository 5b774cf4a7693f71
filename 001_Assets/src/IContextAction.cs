/// <summary>
/// A context menu element that runs an action when chosen, unless it is disabled.
/// </summary>
public interface IContextAction : IContextObject
{
    string Name { get; }

    bool IsDisabled();

    void Execute();
}
