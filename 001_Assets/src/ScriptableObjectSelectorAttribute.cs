using System;
using UnityEngine;

/// <summary>
/// Lets the inspector pick the field's asset from the ScriptableObject assets of Type.
/// </summary>
public class ScriptableObjectSelectorAttribute : PropertyAttribute
{
    public readonly Type Type;

    public ScriptableObjectSelectorAttribute(Type type)
    {
        Type = type;
    }
}
