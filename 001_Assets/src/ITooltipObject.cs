using System.Text;

/// <summary>
/// Something that can write its own tooltip text; the text is built only when a tooltip is shown.
/// </summary>
public interface ITooltipObject
{
    void BuildTooltip(StringBuilder container);
}
