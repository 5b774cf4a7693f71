/*
 * Holds an ordered list of context-menu entries and nested submenus and routes menu paths among
 * them. Labels from Items are prefixed with this object's Name and a '/', and selection, Handles
 * and the tooltip lookups strip that prefix again before asking each child, so names nest into
 * paths such as "Fleet/Attack". The Add overloads wrap plain delegates, delegates with bound
 * arguments, or IBoxedAction instances in entry objects and append them in call order, which is
 * also the order entries are listed and matched.
 */
using DravaRix;
using System;
using System.Collections.Generic;
using System.Linq;

public class ContextObject : IContextObject, IHazContextMenu
{
    public ContextObject()
    {
        Name = string.Empty;
        Actions = new List<IContextObject>();
        Disabled = false;
    }

    public ContextObject(Dictionary<string, Action> actions)
    {
        Name = string.Empty;
        // Each dictionary pair becomes one entry whose label is the key and whose action is the
        // value.
        Actions = actions.Select(a => new ContextAction(a.Key, a.Value)).Cast<IContextObject>().ToList();
        Disabled = false;
    }

    public string Name { get; set; }

    public string Tooltip { get; set; }

    public bool Disabled { get; set; }

    public bool IsDisabled()
    {
        return Disabled;
    }

    public List<IContextObject> Actions { get; private set; }

    #region Add methods
    public void AddDisabled(string actionName)
    {
        ContextAction a;
        // Creates an entry with no action and marks it disabled, so it is listed but has nothing
        // to run.
        a = new ContextAction(actionName, null) {Disabled = true};
        Actions.Add(a);
    }

    public void AddDisabled(string actionName, ITooltipObject tooltip)
    {
        ContextAction a;
        a = new ContextAction(actionName, tooltip, null) { Disabled = true };
        Actions.Add(a);
    }

    public void Add(string actionName, Action action, Func<bool> disabilityCheck = null)
    {
        Actions.Add(new ContextAction(actionName, action, disabilityCheck));
    }

    public void Add(string actionName, ITooltipObject tooltip, Action action, Func<bool> disabilityCheck = null)
    {
        Actions.Add(new ContextAction(actionName, tooltip, action, disabilityCheck));
    }

    public void Add<T>(string actionName, Action<T> action, T param, Func<bool> disabilityCheck = null)
    {
        Actions.Add(new ContextAction<T>(actionName, action, param, disabilityCheck));
    }

    public void Add<T>(string actionName, ITooltipObject tooltip, Action<T> action, T param, Func<bool> disabilityCheck = null)
    {
        Actions.Add(new ContextAction<T>(actionName, tooltip, action, param, disabilityCheck));
    }

    public void Add<T1, T2>(string actionName, Action<T1, T2> action, T1 param1, T2 param2, Func<bool> disabilityCheck = null)
    {
        Actions.Add(new ContextAction<T1, T2>(actionName, action, param1, param2, disabilityCheck));
    }

    public void Add<T1, T2>(string actionName, ITooltipObject tooltip, Action<T1, T2> action, T1 param1, T2 param2, Func<bool> disabilityCheck = null)
    {
        Actions.Add(new ContextAction<T1, T2>(actionName, tooltip, action, param1, param2, disabilityCheck));
    }

    public void Add<T1, T2, T3>(string actionName, Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3, Func<bool> disabilityCheck = null)
    {
        Actions.Add(new ContextAction<T1, T2, T3>(actionName, action, param1, param2, param3, disabilityCheck));
    }

    public void Add<T1, T2, T3>(string actionName, ITooltipObject tooltip, Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3, Func<bool> disabilityCheck = null)
    {
        Actions.Add(new ContextAction<T1, T2, T3>(actionName, tooltip, action, param1, param2, param3, disabilityCheck));
    }

    public void Add(string actionName, IBoxedAction action, Func<bool> disabilityCheck = null)
    {
        var a = new BoxedContextAction(actionName, action, disabilityCheck);
        Actions.Add(a);
    }

    public void Add(string actionName, ITooltipObject tooltip, IBoxedAction action, Func<bool> disabilityCheck = null)
    {
        var a = new BoxedContextAction(actionName, tooltip, action, disabilityCheck);
        Actions.Add(a);
    }

    /// <summary>
    /// A nested ContextObject added here forms a submenu whose own Name becomes the next path
    /// segment.
    /// </summary>
    public void Add(IContextObject subContext)
    {
        Actions.Add(subContext);
    }
    #endregion

    public IEnumerable<string> Items
    {
        get
        {
            // An empty Name leaves child labels unprefixed, so an unnamed root adds no path
            // segment; with Name "Fleet" and a child label "Attack" the result is "Fleet/Attack".
            return Name.Length <= 0
                ? Actions.SelectMany(a => a.Items)
                : Actions.SelectMany(a => a.Items.Select(i => Name + "/" + i));
        }
    }

    public void OnItemSelect(string item)
    {
        string localItem = item;

        if (Name.Length > 0)
        {
            // Strips this menu's own segment so children see paths relative to themselves.
            localItem = localItem.RemoveStart(Name + "/");
        }

        // Only the first matching child is selected, so among entries sharing a first segment the
        // earliest added wins; if none matches, First throws InvalidOperationException.
        var actionsToInvoke = Actions.First(a => a.Handles(localItem));
        actionsToInvoke.OnItemSelect(localItem);
    }

    public bool Handles(string item)
    {
        string localItem = item;

        // An empty path is never handled, and this is decided before any prefix stripping.
        if (localItem.Length == 0)
        {
            return false;
        }

        if (Name.Length > 0)
        {
            localItem = localItem.RemoveStart(Name + "/");
        }

        return Actions.Any(a => a.Handles(localItem));
    }

    public bool HasTooltip(string item)
    {
        string localItem = item;
        if (Name.Length > 0)
        {
            localItem = localItem.RemoveStart(Name + "/");
        }
        return Actions.Any(a => a.HasTooltip(localItem));
    }

    public ITooltipObject GetTooltip(string item)
    {
        // Checked first so that First below always finds a child with a tooltip.
        if (!HasTooltip(item))
        {
            return null;
        }

        string localItem = item;
        if (Name.Length > 0)
        {
            localItem = localItem.RemoveStart(Name + "/");
        }
        return Actions.First(a => a.HasTooltip(localItem)).GetTooltip(localItem);
    }

}
