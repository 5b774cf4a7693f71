using UnityEngine;

/// <summary>
/// Shows the field in the inspector only while the bool field named PropertyName holds Value;
/// the field is serialized either way.
/// </summary>
public class DisplayBasedOnBoolAttribute : PropertyAttribute
{
    public readonly string PropertyName;
    public readonly bool Value;

    public DisplayBasedOnBoolAttribute(string propertyName, bool value = true)
    {
        PropertyName = propertyName;
        Value = value;
    }
}
