/*
 * Applies a ColorScheme to groups of UI objects, one group per color role, and a ColorBlock to the
 * listed Selectables. One SetColors overload takes a scheme directly. The virtual overload gets a
 * scheme for a view element from GetApplicableColorScheme and does nothing if none is found.
 * OnValidate offers an inspector action that prunes each group and the selectable list.
 */
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using DravaRix;
using UnityEngine;
using UnityEngine.UI;

public partial class UI_ColorSetter : MonoBehaviour
{
    public UI_ColorObjects PrimaryColorObjects;
    public UI_ColorObjects SecondaryColorObjects;
    public UI_ColorObjects TertiaryColorObjects;
    public UI_ColorObjects PositiveColorObjects;
    public UI_ColorObjects NegativeColorObjects;
    public UI_ColorObjects MilitaryColorObjects;
    public UI_ColorObjects DomainColorObjects;
    public UI_ColorObjects IndustrialColorObjects;
    public UI_ColorObjects BorderPrimaryColorObjects;
    public UI_ColorObjects BorderSecondaryColorObjects;
    public UI_ColorObjects NeutralBlurColorObjects;
    public UI_ColorObjects ColoredBlurColorObjects;
    public UI_ColorObjects TintedColorObjects;
    public Selectable[] ColorBlockColorObjects = new Selectable[0];

    /// <summary>
    /// Acts as a one-shot inspector action: OnValidate resets it to false as soon as it sees it
    /// set.
    /// </summary>
    [LookLikeButton]
    public bool Clean;

    protected void OnValidate()
    {
        if (Clean)
        {
            Clean = false;
            PrimaryColorObjects.Clean();
            SecondaryColorObjects.Clean();
            TertiaryColorObjects.Clean();
            PositiveColorObjects.Clean();
            NegativeColorObjects.Clean();
            MilitaryColorObjects.Clean();
            DomainColorObjects.Clean();
            IndustrialColorObjects.Clean();
            BorderPrimaryColorObjects.Clean();
            BorderSecondaryColorObjects.Clean();
            NeutralBlurColorObjects.Clean();
            ColoredBlurColorObjects.Clean();
            TintedColorObjects.Clean();

            // Drops null or destroyed entries and repeats, keeping the first occurrence of each in
            // order.
            ColorBlockColorObjects = ColorBlockColorObjects.Where(x => x != null).Distinct().ToArray();
        }
    }

    public void SetColors(ColorScheme colorScheme, bool forceAlpha = false, float alpha = 1f)
    {
        // forceAlpha and alpha go unchanged to every group's SetColor.
        PrimaryColorObjects.SetColor(colorScheme.Primary.Color, forceAlpha, alpha);
        SecondaryColorObjects.SetColor(colorScheme.Secondary.Color, forceAlpha, alpha);
        // The tertiary group takes the scheme's Ternary color.
        TertiaryColorObjects.SetColor(colorScheme.Ternary.Color, forceAlpha, alpha);
        PositiveColorObjects.SetColor(colorScheme.Positive.Color, forceAlpha, alpha);
        NegativeColorObjects.SetColor(colorScheme.Negative.Color, forceAlpha, alpha);
        MilitaryColorObjects.SetColor(colorScheme.Military.Color, forceAlpha, alpha);
        DomainColorObjects.SetColor(colorScheme.Domain.Color, forceAlpha, alpha);
        IndustrialColorObjects.SetColor(colorScheme.Industrial.Color, forceAlpha, alpha);
        BorderPrimaryColorObjects.SetColor(colorScheme.BorderPrimary.Color, forceAlpha, alpha);
        BorderSecondaryColorObjects.SetColor(colorScheme.BorderSecondary.Color, forceAlpha, alpha);
        NeutralBlurColorObjects.SetColor(colorScheme.NeutralBlur.Color, forceAlpha, alpha);
        ColoredBlurColorObjects.SetColor(colorScheme.ColoredBlur.Color, forceAlpha, alpha);
        TintedColorObjects.SetColor(colorScheme.Tinted.Color, forceAlpha, alpha);

        foreach (Selectable selectable in ColorBlockColorObjects)
        {
            // Entries that are missing or destroyed are skipped here rather than removed.
            if (selectable)
            {
                selectable.colors = colorScheme.DefaultColorBlock.ColorBlock;
            }
        }
    }

    public virtual void SetColors(AViewElement viewElement, bool forceAlpha = false, float alpha = 1f)
    {
        ColorScheme colorScheme = GetApplicableColorScheme(viewElement);

        // A null scheme leaves every color as it was.
        if (colorScheme == null)
        {
            return;
        }

        SetColors(colorScheme, forceAlpha, alpha);
    }
}
