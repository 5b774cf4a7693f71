using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rich-text helpers, as extension methods: wrap a text in one of the style sheet's colour styles
/// (primary, secondary, ternary, positive, negative), in a fixed character width or in a size,
/// and set the alpha of sprites and images. UI_Manager's formatters of the same names point here.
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
    /// gives "&lt;mspace=2.5em&gt;text&lt;/mspace&gt;".
    /// </summary>
    public static string Monospace(this string text, float width)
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

    private static string Style(string style, string text)
    {
        return "<style=\"" + style + "\">" + text + "</style>";
    }
}
