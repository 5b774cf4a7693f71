/*
 * Wraps an IBoxedAction as a single context-menu entry with a name, an optional tooltip and a
 * disabled state. A parent menu asks Handles or HasTooltip with a slash-separated path, reads
 * Items for the label to show, and calls OnItemSelect when the user picks the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRix;

public class BoxedContextAction : IContextObject, IContextAction, IHazContextMenu
{

    protected IBoxedAction Action;

    public BoxedContextAction(string name, IBoxedAction action, Func<bool> disabilityCheck=null)
    {
        Name = name;
        Action = action;
        Tooltip = null;
        Disabled = false;
        DisabledChecker = disabilityCheck;
    }

    public BoxedContextAction(string name, ITooltipObject tooltip, IBoxedAction action, Func<bool> disabilityCheck = null)
    {
        Name = name;
        Action = action;
        Tooltip = tooltip;
        Disabled = false;
        DisabledChecker = disabilityCheck;
    }

    public string Name { get; private set; }

    public ITooltipObject Tooltip { get; private set; }

    public bool HasTooltip(string item) => Handles(item) && Tooltip != null;
    public ITooltipObject GetTooltip(string item) => Tooltip;

    public bool Handles(string item)
    {
        // Only the text before the first '/' is compared, so "Save/extra" is handled by an entry
        // named "Save"; a label carrying the "(disabled)" suffix from Items does not equal Name
        // and is not matched.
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
        // Unlike Execute, selection checks the action for null and matches the path first, so an
        // entry built without an action does nothing here.
        if (Action != null && Handles(item))
        {
            Action.Execute();
        }
    }

    public void Execute()
    {
        Action.Execute();
    }

    #region Disability
    public bool Disabled { get; set; }
    public Func<bool> DisabledChecker { get; set; }

    public bool IsDisabled()
    {
        // The checker runs on every call, so the disabled state can change without rebuilding the
        // menu; either source being true disables the entry.
        if (DisabledChecker != null)
        {
            return Disabled || DisabledChecker();
        }

        return Disabled;
    }
    #endregion
}
