/*
 * Exposes a two-argument delegate, with both argument values fixed at construction, as a single
 * context-menu entry that follows the same naming, tooltip and disable rules as the three-argument
 * variant. A menu matches it by the first segment of a slash-separated path, shows its one label
 * and, on selection, runs the delegate with the stored arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRix;

public class ContextAction<T1, T2> : IContextObject, IContextAction, IHazContextMenu
{
    /// <summary>
    /// Readonly fields keep the delegate and both arguments fixed for the entry's lifetime.
    /// </summary>
    protected readonly Action<T1, T2> Action;
    protected readonly T1 Param1;
    protected readonly T2 Param2;

    public ContextAction(string name, Action<T1, T2> action, T1 param1, T2 param2, Func<bool> disabilityCheck=null)
    {
        Name = name;
        Action = action;
        Tooltip = null;
        Disabled = false;
        Param1 = param1;
        Param2 = param2;
        DisabledChecker = disabilityCheck;
    }

    public ContextAction(string name, ITooltipObject tooltip, Action<T1, T2> action, T1 param1, T2 param2, Func<bool> disabilityCheck = null)
    {
        Name = name;
        Tooltip = tooltip;
        Action = action;
        Param1 = param1;
        Param2 = param2;
        Disabled = false;
        DisabledChecker = disabilityCheck;
    }

    public string Name { get; private set; }

    public ITooltipObject Tooltip { get; private set; }

    /// <summary>
    /// A tooltip is reported only for paths this entry handles, while GetTooltip returns the stored
    /// tooltip without checking the path.
    /// </summary>
    public bool HasTooltip(string item) => Handles(item) && Tooltip != null;
    public ITooltipObject GetTooltip(string item) => Tooltip;

    public bool Handles(string item)
    {
        return Name.Equals(item.Split('/').FirstOrDefault());
    }

    public IEnumerable<string> Items
    {
        get
        {
            string name = Name;

            if (IsDisabled())
            {
                name += "(disabled)";
            }

            yield return name;
        }
    }

    public void OnItemSelect(string item)
    {
        if (Action != null && Handles(item))
        {
            Action(Param1, Param2);
        }
    }

    public void Execute()
    {
        Action(Param1, Param2);
    }

    #region Disability
    public bool Disabled { get; set; }
    public Func<bool> DisabledChecker { get; set; }

    /// <summary>
    /// With no checker only the Disabled flag decides; otherwise either source can disable the
    /// entry.
    /// </summary>
    public bool IsDisabled()
    {
        if (DisabledChecker != null)
        {
            return Disabled || DisabledChecker();
        }

        return Disabled;
    }
    #endregion
}
