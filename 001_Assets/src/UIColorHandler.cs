/*
 * Holds inspector-set UI colors as a singleton, including the bright valid and invalid colors used
 * by the billboards. GetCardTypeColor uses the card type's integer value as an index and falls
 * back to white when it is out of range.
 */
using System;
using Assets.Code.Components.Interface.ScriptableObjects;
using Prosper.Attributes.Cards;
using UnityEngine;

public class UIColorHandler : SingletonSerializedMonoBehaviour<UIColorHandler>
{
    [Header( "Card Type Colors" )]
    public Color[] CardTypeColors;

    public Color ValidColorBright;
    public Color InvalidColorBright;

    [Header( "In Game Colors" )]
    public ColorPalette PoliticalAllianceColorPalette;

    public Color GetCardTypeColor(CardType type)
    {
        var index = (int) type;
        return index >= 0 && index < CardTypeColors.Length
            ? CardTypeColors[index]
            : Color.white;
    }
}
