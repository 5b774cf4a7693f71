using UnityEngine;

/// <summary>
/// Marker for fields the inspector shows but does not let the user edit; it carries no data.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute { }
