/*
 * Binds a three-argument delegate to argument values captured at construction and exposes it as
 * one context-menu entry with a name, an optional tooltip and a disabled state. Menus route a
 * slash-separated path through Handles, show the single label from Items, and invoke the stored
 * delegate through OnItemSelect or Execute with the same three arguments each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRix;

public class ContextAction<T1, T2, T3> : IContextObject, IContextAction, IHazContextMenu
{
    /// <summary>
    /// The delegate and its arguments are readonly, so an entry always makes the same call;
    /// different arguments need a new entry.
    /// </summary>
    protected readonly Action<T1, T2, T3> Action;
    protected readonly T1 Param1;
    protected readonly T2 Param2;
    protected readonly T3 Param3;

    public ContextAction(string name, Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3, Func<bool> disabilityCheck=null)
    {
        Name = name;
        Action = action;
        Tooltip = null;
        Disabled = false;
        Param1 = param1;
        Param2 = param2;
        Param3 = param3;
        DisabledChecker = disabilityCheck;
    }

    public ContextAction(string name, ITooltipObject tooltip, Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3, Func<bool> disabilityCheck = null)
    {
        Name = name;
        Tooltip = tooltip;
        Action = action;
        Param1 = param1;
        Param2 = param2;
        Param3 = param3;
        Disabled = false;
        DisabledChecker = disabilityCheck;
    }

    public string Name { get; private set; }

    public ITooltipObject Tooltip { get; private set; }

    public bool HasTooltip(string item) => Handles(item) && Tooltip != null;

    public ITooltipObject GetTooltip(string item) => Tooltip;
    public bool Handles(string item)
    {
        // Compares only the first path segment; for example "Move/Fleet" is handled by an entry
        // named "Move".
        return Name.Equals(item.Split('/').FirstOrDefault());
    }

    public IEnumerable<string> Items
    {
        get
        {
            string name = Name;

            if (IsDisabled())
            {
                // The suffix changes only the displayed label, not Name.
                name += "(disabled)";
            }

            yield return name;
        }
    }

    public void OnItemSelect(string item)
    {
        if (Action != null && Handles(item))
        {
            Action(Param1, Param2, Param3);
        }
    }

    public void Execute()
    {
        Action(Param1, Param2, Param3);
    }

    #region Disability
    public bool Disabled { get; set; }
    public Func<bool> DisabledChecker { get; set; }

    public bool IsDisabled()
    {
        if (DisabledChecker != null)
        {
            // Disabled is tested first, so the checker is not called when the flag is already set.
            return Disabled || DisabledChecker();
        }

        return Disabled;
    }
    #endregion
}
