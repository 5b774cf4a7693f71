/*
 * Extension methods that forward to UnitSelectionHandler: whether a cell has relevant actions, and
 * whether a fleet is in the current selection Formation.
 */
using System;
using Prosper;
using UnityEngine;
using UnityEngine.EventSystems;
using Prosper.Board;

public static class UnitSelectionHelper
{

    public static bool RelevantActions(this Cell target, ContextObject context)
    {
        return UnitSelectionHandler.RelevantActions(target, context);
    }
    
    public static bool IsSelected(this Fleet unit)
    {
        return UnitSelectionHandler.Formation.Contains(unit);
    }

}
