/// <summary>
/// Boxes an action that takes no parameters.
/// </summary>
public class BoxedAction : IBoxedAction
{
    readonly System.Action _action;

    public BoxedAction(System.Action a)
    {
        _action = a;
    }

    /// <summary>
    /// A null action makes Execute do nothing.
    /// </summary>
    public void Execute() { if (_action != null) _action(); }
}
