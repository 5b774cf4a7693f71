using System.Text;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Prosper.Attributes.Cards;
using Prosper.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shows one card face: its type background and artwork, its name and its effects. A click on a
/// selectable card opens its details, unless the holder turned that off.
/// </summary>
public class CardItem : ViewElement, IPointerClickHandler
{
    public Image TypeImage;
    public Image ArtworkImage;
    public TextMeshProUGUI NameLabel;
    public TextMeshProUGUI EffectTextLabel;

    public bool ShowDetailsOnClick = true;

    private bool _isSelectable;

    public Card Card { get; private set; }

    public void Setup(Card card, bool isSelectable = true)
    {
        Card = card;
        _isSelectable = isSelectable;

        var info = Localize.Card(card);
        NameLabel.text = info.Name;

        var effects = new StringBuilder();
        foreach (var effect in info.Effects)
        {
            effects.AppendLine(effect.Description);
        }
        EffectTextLabel.text = effects.ToString();

        TypeImage.sprite = UIImageHandler.Instance.GetCardTypeBackground(card.Type);
        // The artwork may arrive after this item is gone; the image's null check keeps a late
        // callback off a destroyed image.
        UIImageHandler.Instance.GetCardArtwork(card.ImageID, sprite =>
        {
            if (ArtworkImage)
            {
                ArtworkImage.sprite = sprite;
            }
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ShowDetailsOnClick && _isSelectable && Card != null)
        {
            UI_PanelManager.Instance.ToggleViewCardDialog(Card);
        }
    }
}
