namespace Assets.Code.Components.Interface.InputControl
{
    /// <summary>
    /// The UI trigger on which an InputContext makes itself the active input context.
    /// </summary>
    public enum ContextAssignmentMethod
    {
        None,
        OnEnable,
        OnPointerClick,
        OnPointerEnter,
        OnSelect
    }
}
