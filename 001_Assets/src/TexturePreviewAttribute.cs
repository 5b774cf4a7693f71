using UnityEngine;

/// <summary>
/// Marker for texture fields the inspector draws with a preview; it carries no data.
/// </summary>
public class TexturePreviewAttribute : PropertyAttribute { }
