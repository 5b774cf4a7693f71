using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A single <see cref="IContextAction"/> that can appear in the context menu. Right Click Actions.
/// </summary>
public class ContextAction : IContextAction, IContextObject, IHazContextMenu {
    protected readonly Action Action;

    /// <summary>
    /// Constructor for a single <see cref="ContextAction"/>.
    /// </summary>
    /// <param name="name">Text used for the action in a menu.</param>
    /// <param name="action">Action (method without parameters) invoked when the action is clicked in a menu.</param>
    public ContextAction(String name, Action action) {
        Name = name;
        Action = action;
        Tooltip = null;

        Disabled = false;
        DisabledChecker = null;
    }

    public ContextAction(String name, ITooltipObject tooltip, Action action) {
        Name = name;
        Action = action;
        Tooltip = tooltip;

        Disabled = false;
        DisabledChecker = null;
    }

    public ContextAction(String name, Action action, Func<bool> disabilityChecker) {
        Name = name;
        Action = action;
        Tooltip = null;
        Disabled = false;
        DisabledChecker = disabilityChecker;
    }

    public ContextAction(String name, ITooltipObject tooltip, Action action, Func<bool> disabilityChecker) {
        Name = name;
        Action = action;
        Tooltip = tooltip;
        Disabled = false;
        DisabledChecker = disabilityChecker;
    }

    #region Tooltip object
    /// <summary>
    /// Gets the name of the action/object.
    /// </summary>
    /// <value>The name.</value>
    public String Name { get; private set; }

    /// <summary>
    /// Gets the tooltip object.
    /// </summary>
    /// <value>The tooltip.</value>
    public ITooltipObject Tooltip { get; private set; }

    /// <summary>
    /// Determines whether the provided item has a tooltip.
    /// </summary>
    /// <returns><c>true</c>, if tooltip exists, <c>false</c> otherwise.</returns>
    /// <param name="item">Item.</param>
    public bool HasTooltip(string item) { return Handles(item) && Tooltip != null; }

    public ITooltipObject GetTooltip(string item) { return Tooltip; }
    #endregion

    #region Context Action
    /// <summary>
    /// Only the part of the item before the first '/' is compared with Name, ordinal and
    /// case-sensitive. A null item throws.
    /// </summary>
    public bool Handles(String item) { return Name.Equals(item.Split('/').FirstOrDefault()); }

    public IEnumerable<String> Items {
        get {
            String name = Name;
            // The "(disabled)" suffix changes the item text, so Handles no longer matches a
            // disabled entry and OnItemSelect will not run it.
            if (IsDisabled()) name += "(disabled)";
            yield return name;
        }
    }

    /// <summary>
    /// Called when the item is selected from the menu. Invokes the action attached to instance.
    /// </summary>
    /// <param name="item">Item.</param>
    public void OnItemSelect(String item) { if (Action != null && Handles(item)) Action.Invoke(); }

    /// <summary>
    /// Invokes the action.
    /// </summary>
    public void Execute() { Action.Invoke(); }


    /// <summary>
    /// Determines whether this instance is disabled, i.e. prevented from use.
    /// </summary>
    /// <returns><c>true</c> if this instance is disabled; otherwise, <c>false</c>.</returns>
    public bool Disabled { get; set; }

    ///<see cref="DisabledChecker"/>
    public Func<bool> DisabledChecker { get; set; }

    /// <summary>
    /// Determines if this instance is disabled or not
    /// </summary>
    /// <returns><c>true</c> if this instance is disabled, <c>false</c> otherwise.</returns>
    public bool IsDisabled() {
        // With a checker, the action is disabled when Disabled is set or the checker
        // returns true.
        if (DisabledChecker != null) return Disabled || DisabledChecker();
        return Disabled;
    }

    #endregion

}

/// <summary>
/// A single <see cref="IContextAction"/> with a parameter passed to its action that can appear in the context menu. Right Click Actions.
/// </summary>
public class ContextAction<T> : IContextObject, IContextAction, IHazContextMenu {
    protected readonly Action<T> Action;
    protected readonly T Param;

    /// <summary>
    /// Constructor for an associated <see cref="ContextAction"/>.
    /// </summary>
    /// <param name="name">Text used for the action in a menu.</param>
    /// <param name="action">Action (method with one parameter) invoked when the action is clicked in a menu.</param>
    /// <param name="param">Paramter for the method <paramref name="action"/>.</param>
    /// <param name="disabilityCheck"><see cref="DisabledChecker"/></param>
    public ContextAction(String name, Action<T> action, T param, Func<bool> disabilityCheck = null) {
        Name = name;
        Action = action;
        Param = param;
        Tooltip = null;

        Disabled = false;
        DisabledChecker = disabilityCheck;
    }

    public ContextAction(String name, ITooltipObject tooltip, Action<T> action, T param, Func<bool> disabilityCheck = null)
    {
        Name = name;
        Tooltip = tooltip;
        Action = action;
        Param = param;

        Disabled = false;
        DisabledChecker = disabilityCheck;
    }

    #region Tooltip Object
    /// <summary>
    /// Gets the name of the action/object.
    /// </summary>
    /// <value>The name.</value>
    public String Name { get; private set; }

    /// <summary>
    /// Gets the tooltip object.
    /// </summary>
    /// <value>The tooltip.</value>
    public ITooltipObject Tooltip { get; private set; }

    /// <summary>
    /// Determines whether the provided item has a tooltip.
    /// </summary>
    /// <returns><c>true</c>, if tooltip exists, <c>false</c> otherwise.</returns>
    /// <param name="item">Item.</param>
    public bool HasTooltip(string item) { return Handles(item) && Tooltip != null; }
    #endregion

    #region Context Action
    /// <summary>
    /// Determines whether this <see cref="ContextAction"/> handles the specified item.
    /// </summary>
    /// <param name="item">Item.</param>
    public bool Handles(String item) { return Name.Equals(item.Split('/').FirstOrDefault()); }

    /// <summary>
    /// Gets the items for this specific <see cref="ContextAction"/>.
    /// </summary>
    /// <value>The items.</value>
    public IEnumerable<String> Items {
        get {
            String name = Name;
            // Same "(disabled)" suffix as the parameterless form, which blocks selection through
            // Handles.
            if (IsDisabled()) name += "(disabled)";
            yield return name;
        }
    }

    public ITooltipObject GetTooltip(string item) { return Tooltip; }

    /// <summary>
    /// Called when the item is selected from the menu. Invokes the action attached to instance.
    /// </summary>
    /// <param name="item">Item.</param>
    public void OnItemSelect(String item) { if (Action != null && Handles(item)) Action.Invoke(Param); }

    /// <summary>
    /// Invokes the action with its parameter.
    /// </summary>
    public void Execute() { Action.Invoke(Param); }

    /// <summary>
    /// Determines whether this instance is disabled or not.
    /// </summary>
    /// <returns><c>true</c> if this instance is disabled; otherwise, <c>false</c>.</returns>
    public bool Disabled { get; set;  }

    ///<see cref="DisabledChecker"/>
    public Func<bool> DisabledChecker { get; set; }

    /// <summary>
    /// Determines whether this instance is disabled or not.
    /// </summary>
    /// <returns><c>true</c> if this instance is disabled; otherwise, <c>false</c>.</returns>
    public bool IsDisabled() {
        // Disabled is true or the checker returns true; a null checker falls back to Disabled.
        if (DisabledChecker != null) return Disabled || DisabledChecker();
        return Disabled;
    }

    #endregion
}
