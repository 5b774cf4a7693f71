/*
 * Shows a station's ship production queue as a list of rows. QueuePanel instantiates row prefabs
 * under a container and destroys them again on Clear or when the panel is disabled. Each
 * ShipQueueItem row fills itself from one production request: Setup writes its text, icon and
 * starting bar once, and UpdateProgress recomputes the bar, countdown, counts and delivery button
 * from the same request on each call. Deliver and Cancel send the row's station id to the server
 * through NetworkRelay, and Cancel does so only after the player confirms a yes/no dialog.
 */
using System;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Panels;
using Prosper.Localization;
using Starborne.Client.Handlers;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Entities.Stations;
using DravaRix;
using Starborne.Commons;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.Commons.Networking;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class ShipQueueItem : QueueItem
    {
        [Header("ShipQueueItem")]
        public Image ShipTypeIcon;
        public Button DeliveryButton;
        private UnitProductionRequest _productionEvent;
        private string _typeName;


        /// <summary>
        /// A null request turns the row into an empty slot, with blank top text, an "Empty Slot"
        /// label and no delivery button. The ship artwork starts as a transparent placeholder and
        /// is replaced when the image handler's callback supplies the sprite.
        /// </summary>
        public void Setup(UnitProductionRequest productionEvent)
        {
            _typeName = productionEvent != null ? Localize.ShipClass(productionEvent.UnitType).ClassName : string.Empty;
            _productionEvent = productionEvent;
            ProgressBar.Set(0f, 1f);

            if (_productionEvent == null)
            {
                TopSectionText.text = string.Empty;
                ProgressBar.SetValueString("Empty Slot");
                DeliveryButton.gameObject.SetActive(false);
                return;
            }

            var span = _productionEvent.TimeLeft;
            ProgressBar.SetValueString(span.ToStringAsTime());

            // The type name goes on the first line and Available/AmountRemaining on the second, so
            // 2 available with 5 remaining reads as 2/5 under the name.
            TopSectionText.text = string.Format("{2}\n{0}/{1}", productionEvent.Available, productionEvent.AmountRemaining, _typeName);
            ShipTypeIcon.sprite = UIImageHandler.Instance.GenericTransparentSprite;
            UIImageHandler.Instance.GetShipArtwork(productionEvent.UnitType,
                sprite => ShipTypeIcon.sprite = sprite);
        }

        public void Deliver()
        {
            NetworkRelay.SendOperation(OperationCode.PRODUCTION_DELIVER,
                        new ParameterPair(ParameterCode.STATION_ID, _productionEvent.StationId));
        }

        /// <summary>
        /// The cancel request is held in a closure and sent only from the dialog's yes action. It
        /// names the slot through a one-element SLOT_INDEX array.
        /// </summary>
        public void Cancel()
        {
            Action clickAction =
                () =>
                {
                    NetworkRelay.SendOperation(OperationCode.PRODUCTION_CANCEL,
                        new ParameterPair(ParameterCode.STATION_ID, _productionEvent.StationId),
                        new ParameterPair(ParameterCode.SLOT_INDEX, new int[] { _productionEvent.SlotIndex }));
                };
            var warningMessage = Extensions.Loc("ship_queue_cancel_warning", false);

            UI_PanelManager.Instance.Show<GenericDialog>()
                .Setup(warningMessage, Extensions.Loc("global_yes", false), Extensions.Loc("global_no", false), clickAction,
                null, true, true);
        }

        public void UpdateProgress()
        {
            // With no request, or with an unset StartTime (DateTime.MinValue), the row counts as
            // not started: only the delivery button is hidden, and the bar keeps the 0 of 1 that
            // Setup gave it.
            if (_productionEvent == null || _productionEvent.StartTime == DateTime.MinValue)
            {
                DeliveryButton.gameObject.SetActive(false);
                return;
            }

            float timeSinceStart;
            TimeSpan span = _productionEvent.TimePassed;
            timeSinceStart = (float)span.TotalMilliseconds;
            float timeSinceComplete = (float)_productionEvent.Duration.TotalMilliseconds;
            // The bar shows elapsed over total duration in milliseconds, so 30,000 of 120,000
            // fills a quarter.
            ProgressBar.Set(timeSinceStart, timeSinceComplete);

            // Delivery is offered only on the row whose request is the very object the garrison
            // reports as its current production, and only once at least one unit is available.
            var deliveryButtonActive = _productionEvent == _productionEvent.Station.Garrison.CurrentUnitProduction
                                       && _productionEvent.Available > 0;
            DeliveryButton.gameObject.SetActive(deliveryButtonActive);

            span = _productionEvent.TimeLeft;
            // Hours are the floored total, so whole days fold into them: 1 day 2 h 5 min 9 s left
            // shows as 26:05:09.
            ProgressBar.SetValueString($"{(int)Math.Floor(span.TotalHours)}:{span.Minutes:00}:{span.Seconds:00}");

            TopSectionText.text = string.Format("{2}\n{0}/{1}", _productionEvent.Available, _productionEvent.AmountRemaining, _typeName);
        }
    }

    public class QueuePanel : ViewElement
    {
        public bool ShowEmptySlots;

        [Header("UI Elements")]
        public GameObject QueueItemPrefab;
        public RectTransform QueueItemContainer;
        public TextMeshProUGUI RemainingSlots;

        public override void OnDisable()
        {
            Clear();
        }

        public GameObject CreateQueueItem()
        {
            GameObject item = Instantiate(QueueItemPrefab);
            // Passing false to SetParent keeps the prefab's local layout values instead of
            // preserving its world position, which UI children need.
            item.transform.SetParent(QueueItemContainer, false);
            return item;
        }


        public void Clear()
        {
            // Unity's Destroy takes effect at the end of the frame, so the removed rows stay
            // children of the container until then.
            foreach (RectTransform queueItem in QueueItemContainer)
            {
                Destroy(queueItem.gameObject);
            }

            RemainingSlots.text = string.Empty;
        }
    }

    public class ShipQueuePanel : QueuePanel
    {
    }
}
