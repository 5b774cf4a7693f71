using System.Globalization;
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rich-text helpers, as extension methods: wrap a text in one of the style sheet's colour styles
/// (primary, secondary, ternary, positive, negative), in a fixed character width or in a size,
/// and set the alpha of sprites and images; also UI_Manager's resource and tooltip formatters
/// as extension methods. UI_Manager's formatters of the same names point here.
/// </summary>
public static class Extras
{
    public static string Primary(this string text)
    {
        return Style("primary", text);
    }

    public static string Secondary(this string text)
    {
        return Style("secondary", text);
    }

    public static string Ternary(this string text)
    {
        return Style("ternary", text);
    }

    public static string Positive(this string text)
    {
        return Style("positive", text);
    }

    public static string Negative(this string text)
    {
        return Style("negative", text);
    }

    /// <summary>
    /// Gives every character the same advance of width em, so numbers keep their columns: 2.5
    /// gives "&lt;mspace=2.5em&gt;text&lt;/mspace&gt;", the width used when none is given.
    /// </summary>
    public static string Monospace(this string text, float width = 2.5f)
    {
        return "<mspace=" + width.ToString(CultureInfo.InvariantCulture) + "em>" + text + "</mspace>";
    }

    /// <summary>
    /// The opening tag of the positive style when true and of the negative style when false; the
    /// caller closes it with "&lt;/style&gt;".
    /// </summary>
    public static string PosNeg(this bool positive)
    {
        return positive ? "<style=\"positive\">" : "<style=\"negative\">";
    }

    public static string PosNeg(this bool positive, string text)
    {
        return positive ? Positive(text) : Negative(text);
    }

    /// <summary>
    /// size is written as given, so "10", "+2" and "150%" all work.
    /// </summary>
    public static string Size(string text, string size)
    {
        return "<size=" + size + ">" + text + "</size>";
    }

    /// <summary>
    /// The text at opacity alpha, from 0 to 1, through the rich text alpha tag: 0.2 gives
    /// "&lt;alpha=#33&gt;text".
    /// </summary>
    public static string Alpha(string text, float alpha)
    {
        return "<alpha=#" + ((int)(alpha * 255)).ToString("X2") + ">" + text;
    }

    public static void Alpha(this SpriteRenderer sprite, float alpha)
    {
        var color = sprite.color;
        color.a = alpha;
        sprite.color = color;
    }

    public static void Alpha(this Image image, float alpha)
    {
        var color = image.color;
        color.a = alpha;
        image.color = color;
    }

    /// <summary>
    /// The value in the positive style when it is larger than than, plain otherwise, so only
    /// non-empty counts stand out.
    /// </summary>
    public static string ColorLarger(this int value, int than)
    {
        return value > than ? Positive(value.ToString()) : value.ToString();
    }

    /// <summary>
    /// Wraps text in a colour tag; hexColor is "RRGGBB" or "RRGGBBAA" without the "#".
    /// </summary>
    public static string Color(this string text, string hexColor)
    {
        return "<#" + hexColor + ">" + text + "</color>";
    }

    /// <summary>
    /// The icon of the unit type from the ship type sprite sheet.
    /// </summary>
    public static string GetShipTypeIcon(this UnitType type)
    {
        return "<sprite=\"ShipTypeIcons\" name=\"" + type + "\">";
    }

    public static string AddTooltip(this string text, string tooltip)
    {
        return UI_Manager.AddTooltip(text, tooltip);
    }

    public static string Mat(this DynamicResource res, string separator = " ", float[] materialsIndents = null)
    {
        return UI_Manager.Mat(res, separator, materialsIndents);
    }

    public static string MatState(this DynamicResource res, DynamicResource compareTo, UI_Manager.CompareOp compareOp = UI_Manager.CompareOp.Less,
        string separator = " ", float[] materialsIndents = null, string open = "", string overrideOpen = "<style=\"negative\">", string label = "")
    {
        return UI_Manager.MatState(res, compareTo, compareOp, separator, materialsIndents, open, overrideOpen, label);
    }

    private static string Style(string style, string text)
    {
        return "<style=\"" + style + "\">" + text + "</style>";
    }
}
