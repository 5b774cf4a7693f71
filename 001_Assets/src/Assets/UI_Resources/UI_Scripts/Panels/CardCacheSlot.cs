using Assets.Code.Components.Interface;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// One card reward with its count. The prefab carries the card's CardItem, which the caller
    /// sets up after Setup.
    /// </summary>
    public class CardCacheSlot : ViewElement
    {
        public CardItem CardItem;
        public TextMeshProUGUI QuantityLabel;

        public void Setup(int quantity)
        {
            QuantityLabel.text = quantity.ToString();
        }
    }
}
