using System.Collections.Generic;

/// <summary>
/// Anything that offers menu entries: Items lists the entry paths, and OnItemSelect runs the one
/// chosen.
/// </summary>
public interface IHazContextMenu
{
    IEnumerable<string> Items { get; }

    void OnItemSelect(string item);
}
