namespace Assets.Code.Components.Interface.InputControl
{
    /// <summary>
    /// The UI trigger on which an InputContext gives up being the active input context.
    /// </summary>
    public enum ContextDismissMethod
    {
        None,
        OnDisable,
        OnPointerExit,
        OnDeselect
    }
}
