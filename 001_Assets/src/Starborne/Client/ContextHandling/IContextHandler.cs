namespace Starborne.Client.ContextHandling
{
    /// <summary>
    /// A handler as the ContextManager's registry stores it, whatever its target type.
    /// </summary>
    public interface IContextHandler
    {
    }

    /// <summary>
    /// Adds its entries to the context menu of a target of type T (a cell, a hex, a structure).
    /// </summary>
    public interface IContextHandler<T> : IContextHandler
    {
        void UpdateContext(T target, ContextObject context);
    }
}
