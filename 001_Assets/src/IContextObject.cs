/// <summary>
/// One element of a context menu: a single action or a (sub)menu holding more elements. It tells
/// which entry paths it handles and which of them have a tooltip.
/// </summary>
public interface IContextObject : IHazContextMenu
{
    bool Handles(string item);

    bool HasTooltip(string item);

    ITooltipObject GetTooltip(string item);
}
