/*
 * Lets the player move ships between a fleet and the garrison at the station on its cell, using a
 * slider whose value is the fleet's ship count after the transfer. Setup captures the counts and
 * limits once; UpdateCounts turns each slider value into a transfer amount and shows the resulting
 * counts.
 */
using Assets.Code.Components.Interface;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Controls
{
    public class ShipTransferSlider : ViewElement
    {
        public TextMeshProUGUI GarrisonCount;
        public TextMeshProUGUI ShipCount;
        public Button TransferButton;

        public Slider Slider;

        private Fleet _fleet;
        private Station _station;

        private int _garrisonCount;
        private int _shipCount;
        private int _startingValue;
        private int _originalGarrisonCount;
        private int _toTransfer;

        public void Setup(Fleet fleet)
        {
            _fleet = fleet;

            SetupSlider();
        }

        private void SetupSlider()
        {
            _startingValue = _shipCount = _fleet.Count;
            var garrison = _fleet.GarrisonCounterpart;
            var cell = Cell.At(_fleet.Position);
            _station = cell.Station;

            // Without a station owned by Player.Me, or while the fleet is moving, the garrison
            // counts as empty and both the slider and the button are made non-interactable.
            if (_station == null || _station.Owner != Player.Me || _fleet.IsMoving)
            {
                _garrisonCount = 0;
                Slider.interactable = false;
                TransferButton.interactable = false;
            }
            else if (garrison == null)
            {
                _garrisonCount = 0;
            }
            else
            {
                _garrisonCount = garrison.Count;
            }

            _originalGarrisonCount = _garrisonCount;

            GarrisonCount.text = _garrisonCount.ToString();
            ShipCount.text = _shipCount.ToString();

            Slider.minValue = 0;

            // Example: fleet 10, garrison 5, MaxCount 12 gives a range of 0 to 12, starting at 10.
            Slider.maxValue = Mathf.Min((int) _fleet.MaxCount, _fleet.Count + _garrisonCount);
            Slider.value = _startingValue;
        }

        public void UpdateCounts(float value)
        {
            // Continuing that example, a value of 12 gives _toTransfer 2, garrison 3 and ships 12;
            // a value of 4 gives -6, so garrison 11 and ships 4.
            _toTransfer = (int) value - _startingValue;
            _garrisonCount = _originalGarrisonCount - _toTransfer;
            _shipCount = _fleet.Count + _toTransfer;

            GarrisonCount.text = _garrisonCount.ToString();
            ShipCount.text = _shipCount.ToString();
        }
    }
}
