/*
 * Displays one card slot as a small tile and feeds the shared hover tooltip. Setup stores the card
 * and slot, picks the timed or core colour from the slot type and fills the image for one of three
 * states: locked, empty slot, or attached card. UpdateProgress redraws the remaining-time fill for
 * limited-duration cards. Pointer enter builds the tooltip and sets _hovering, Update rewrites its
 * text every frame while an attached card is hovered, pointer exit hides it, and clicks go out
 * through CardClicked.
 */
using System;
using System.Text;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Prosper.Attributes.Cards;
using DravaRix;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


// ReSharper disable once CheckNamespace

namespace Assets.UI_Resources.UI_Scripts.Controls
{
    /// <summary>
    /// Small reusable card display. Used for both Equipped Cards and Card Inventory Cards
    /// </summary>
    public class Card_Mini : ViewElement, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler
    {
        [Header("Card")] 
        public Image TypeImage;
        
        [Header("Duration")] 
        public Image ProgressImage;
        public TextMeshProUGUI ProgressValue;

        public UI_ColorSetterSingle IconColorSetter;
        
        public bool IsTimed;
        public CardAttachmentGroup CardAttachmentGroup;

        private AttachedCard _card;
        private ICardSlot _cardSlot;

        public event Action<AttachedCard, CardSlotIndex, bool, PointerEventData.InputButton> CardClicked;

        private bool _hovering;

        public void Setup(AttachedCard card, ICardSlot cardSlot, bool locked = false)
        {
            _card = card;
            _cardSlot = cardSlot;
            // A slot counts as timed only when it is a TimedSlot; any other ICardSlot gets the
            // core colour setting.
            IsTimed = cardSlot is TimedSlot;

            IconColorSetter.ColorSetting = IsTimed
                ? UI_ColorSetterSingle.ColorSettings.CardTimed
                : UI_ColorSetterSingle.ColorSettings.CardCore;

            // Cleared up front because the locked and empty branches return without touching it,
            // so text from a previously shown card would otherwise remain.
            ProgressValue.text = string.Empty;

            // ReSharper disable once InvertIf
            if (locked)
            {
                // Locked
                TypeImage.sprite = UIImageHandler.Instance.LockedSprite;
                ProgressImage.enabled = false;

                return;
            }

            //Card slot empty
            if (_card == null)
            {
                TypeImage.sprite = UIImageHandler.Instance.GetCardSlotIcon(cardSlot.Index.ToString());
                ProgressImage.enabled = false;

                return;
            }

            //Card slot not empty
            TypeImage.sprite = UIImageHandler.Instance.GetCardTypeBackground(_card.Card.Type);
            // The type background stays until the artwork callback runs; the TypeImage check skips
            // the assignment if the image has been destroyed by then, using Unity's boolean test
            // on objects.
            UIImageHandler.Instance.GetCardArtwork(_card.Card.ImageID, sprite =>
            {
                if (TypeImage)
                {
                    TypeImage.sprite = sprite;
                }
            });

            // The fill is shown only for limited-duration cards, and UpdateProgress writes values
            // only for those cards as well.
            ProgressImage.enabled = _card.Card.Duration == CardDuration.Limited;
            UpdateProgress();
        }

        public void UpdateProgress()
        {
            // ReSharper disable once InvertIf
            if (_card != null && _card.Card.Duration == CardDuration.Limited)
            {
                ProgressImage.fillAmount = (float) _card.Progress;
                ProgressValue.text = _card.Remaining.ToSimpleString();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Requires Setup to have run, since _cardSlot is dereferenced; _card is null for an
            // empty slot, so handlers receive null in that case.
            CardClicked?.Invoke(_card, _cardSlot.Index, IsTimed, eventData.button);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();
            _hovering = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The slot header appears only for AttachableSlot instances; an attached card adds its
            // details, expiry for limited cards and the click hints, while an empty slot shows
            // only the assign prompt.
            var sb = new StringBuilder();

            // ReSharper disable once InvertIf
            if (_cardSlot is AttachableSlot attachableSlot)
            {
                sb.AppendLine(
                    $"{attachableSlot.Index} slot");
                sb.AppendLine();
            }

            if (_card != null)
            {
                _card.ToToolTip(sb);

                if (_card.Card.Duration == CardDuration.Limited)
                {
                    //has remaining duration
                    sb.AppendLine(UI_Manager.Positive($"\nExpires in {_card.Remaining.ToStringAsTime()}"));
                }

                sb.AppendLine(UI_Manager.Secondary("\nLMB to See Card Details\nRMB to Remove Attached Card"));
            }
            else
            {
                sb.AppendLine(
                    UI_Manager.Secondary("LMB to Assign Card"));
            }

            SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ShowHoverTooltip(sb.ToString(), _card);
            _hovering = true;
        }

        public override void Update()
        {
            base.Update();

            // Nothing is refreshed for an empty slot, so its assign prompt stays as set on enter;
            // for an attached card the text is rebuilt each frame, which keeps the expiry
            // countdown current.
            if (!_hovering || _card == null)
                return;

            var sb = new StringBuilder();
            _card.ToToolTip(sb);

            if (_card.Card.Duration == CardDuration.Limited)
            {
                //has remaining duration
                sb.AppendLine(UI_Manager.Positive($"\nExpires in {_card.Remaining.ToStringAsTime()}"));
            }

            sb.AppendLine(UI_Manager.Secondary("\nLMB to See Card Details\nRMB to Remove Attached Card"));

            SingletonSerializedMonoBehaviour<UI_Manager>.Instance.SetHoverTooltipText(sb.ToString());
        }
    }
}
