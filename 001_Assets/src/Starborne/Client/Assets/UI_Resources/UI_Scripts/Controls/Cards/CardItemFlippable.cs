/*
 * Drives one face-down card in the cache-opening view: it shows its back tinted by rarity, pops in
 * with a staggered scale and sound, and on Reveal crossfades to a freshly built card face. Setup
 * has to run before Reveal, since it fetches the two CanvasGroups Reveal uses and resets them to
 * the back-facing state. Reveal finishes by notifying the CachePanel.
 */
using System;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.OpenCachePanel;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Prosper.Attributes.Cards;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Controls.Cards
{
    /// <summary>
    ///     Script used to control flipping cards in the open cache panel
    /// </summary>
    public class CardItemFlippable : ViewElementFade
    {
        [HideInNormalInspector]
        public bool Revealed;
        
        [Header("Card Front")] 
        public RectTransform CardFaceContainer;

        public GameObject CardItemPrefab;

        [Header("Card Back")] 
        public RectTransform CardBackContainer;

        public Image CardBackImage;

        public Image[] CardColorImages;

        [Header("Card Rarity")] 
        public CardRarity Rarity;

        public ColorSwatch ColorCommon;
        public ColorSwatch ColorRare;
        public ColorSwatch ColorEpic;
        public ColorSwatch ColorLegendary;

        [Header("Intro Settings")] 
        public float IntroFadeDuration;

        public float IntroFadeDelay;
        public string IntroSoundGroupName;
        public float IntroAudioStartingPitch;
        public float IntroAudioPitchStep;

        [Header("Reveal Settings")] 
        public float RevealFadeDuration;
        public string RevealSoundGroupName;
        private Card _card;
        private CanvasGroup _faceCanvasGroup;
        private CanvasGroup _backCanvasGroup;
        
        public OpenCachePanel CachePanel;
        
        public void Setup(Card card)
        {
            _card = card;
            Revealed = false;

            _faceCanvasGroup = CardFaceContainer.GetComponent<CanvasGroup>();
            _backCanvasGroup = CardBackContainer.GetComponent<CanvasGroup>();

            // Back fully visible, face hidden; both groups stay interactable and block raycasts
            // until Reveal hands input to the face alone.
            _faceCanvasGroup.alpha = 0f;
            _backCanvasGroup.alpha = 1f;

            _faceCanvasGroup.interactable = true;
            _backCanvasGroup.interactable = true;
            _faceCanvasGroup.blocksRaycasts = true;
            _backCanvasGroup.blocksRaycasts = true;

            Rarity = _card.Rarity;
            ApplyRarity();
        }

        /// <summary>
        /// The context menu lets the tint be previewed in the editor from the serialized Rarity; a
        /// value outside the four handled rarities throws ArgumentOutOfRangeException.
        /// </summary>
        [ContextMenu("Apply Rarity")]
        private void ApplyRarity()
        {
            switch (Rarity)
            {
                case CardRarity.Common:
                    SetColor(ColorCommon);
                    break;
                case CardRarity.Rare:
                    SetColor(ColorRare);
                    break;
                case CardRarity.Epic:
                    SetColor(ColorEpic);
                    break;
                case CardRarity.Legendary:
                    SetColor(ColorLegendary);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void SetColor(ColorSwatch colorSwatch)
        {
            // Every image in CardColorImages gets the same swatch colour.
            foreach (var image in CardColorImages)
            {
                image.color = colorSwatch.Color;
            }
        }

        public override void Show(int index = 0)
        {
            base.Show(index);

            // With FadeOnEnter off, only the base Show runs, with no scale pop or intro sound.
            if (!FadeOnEnter)
                return;
         
            // Cards start at half scale and grow with OutBack, each delayed by its index: with
            // IntroFadeDelay 0.1, index 3 waits 0.3 seconds.
            transform.localScale = Vector3.one * 0.5f;

            transform.DOScale(Vector3.one, IntroFadeDuration)
                .SetEase(Ease.OutBack)
                .SetDelay(index * IntroFadeDelay)
                .OnComplete(() =>
                {
                    // Pitch rises by one step per index, so with a starting pitch of 1 and a step
                    // of 0.05, index 3 plays at 1.15.
                    MasterAudio.PlaySoundAndForget(IntroSoundGroupName, pitch: IntroAudioStartingPitch + IntroAudioPitchStep * index);
                });
        }

        public void Reveal()
        {
            Revealed = true;

            _faceCanvasGroup.interactable = true;
            // The back stops taking input and raycasts so pointer events reach the card face.
            _backCanvasGroup.interactable = false;
            _faceCanvasGroup.blocksRaycasts = true;
            _backCanvasGroup.blocksRaycasts = false;

            InstanceCardItem();

            _faceCanvasGroup.DOFade(1f, RevealFadeDuration);
            _backCanvasGroup.DOFade(0f, RevealFadeDuration);

            MasterAudio.PlaySoundAndForget(RevealSoundGroupName);

            //Fire event to cache panel for earned cards
            CachePanel.CheckCardsRevealed();
        }

        private void InstanceCardItem()
        {
            // Destroys any card face built earlier so repeated reveals do not stack items; Unity's
            // Destroy takes effect at the end of the frame, so the old item briefly coexists with
            // the new one.
            Clear();

            var item = Instantiate(CardItemPrefab);
            item.transform.SetParent(CardFaceContainer, false);

            var card = item.GetComponent<CardItem>();
            card.Setup(_card, true);
        }

        private void Clear()
        {
            foreach (Transform child in CardFaceContainer)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
