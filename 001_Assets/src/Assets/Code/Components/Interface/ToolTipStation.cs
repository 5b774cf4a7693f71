/*
 * Fills a hex-anchored station tooltip from a Station: level labels, capital or regular icon, a
 * close-up name block, a far name label, NPC or player markers and an ESA protection label with a
 * background built on demand. Setup(Cell) checks the board for a station, then hands off to
 * Setup(Station), which stores the station that the avatar handler and ToCloseUp later use. While
 * enabled, the component listens for player avatar updates, so the owner's icon on a capital
 * refreshes when that owner's avatar changes.
 */
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Assets.UI_Resources.UI_Scripts.Panels.PlayerSummary;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Starborne.Client.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Components.Interface
{
    public class ToolTipStation : ViewElementFade, IHexAnchoredToolTip
    {
        public TextMeshProUGUI EsaProtected;
        public TextMeshProUGUI[] StationLevelLabels;
        public TextMeshProUGUI StationNameLabelClose;
        public TextMeshProUGUI StationNameLabelFar;
        public Image StationIcon;
        public Sprite CapitalStationIconSprite;
        public Sprite RegularStationIconSprite;
        public bool DisplayIsNpc;
        public GameObject IsNpcContainer;
        public GameObject IsPlayerContainer;
        public bool DisplayIsPlayer;
        public AvatarImage PlayerIcon;
        public StateActivatorEnablerWithRadiusCulling FarActivator;
        private AViewElement _background;
        public ChildViewElement BackgroundConfig;
        private Station _station;

        public override void OnEnable()
        {
            base.OnEnable();
            // Subscribed here and removed in OnDisable, so a disabled tooltip gets no avatar
            // events.
            PlayerHandler.PlayerAvatarUpdated += OnPlayerAvatarUpdated;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            PlayerHandler.PlayerAvatarUpdated -= OnPlayerAvatarUpdated;
        }

        public void Setup(Cell cell)
        {
            var station = StationHandler.Instance.At(cell.Position);
            // With no station at the cell, a warning is logged and the tooltip keeps whatever it
            // showed before.
            if(station == null)
            {
                Debug.LogWarning($"Could not find a station at {cell.Position}");
                return;
            }
            Setup(cell.Station);
        }

        public void Setup(Station station)
        {
            _station = station;
            FarActivator.Position = _XHexIndex.ToVector3(station.Position);
            // Labels show Level plus one, so a station at Level 0 reads as 1.
            int stationLevel = _station.Level + 1;
            foreach(var label in StationLevelLabels)
                label.text = stationLevel.ToString();
            bool isNpc = _station.Owner.IsNpc;
            IsNpcContainer.SetActive(DisplayIsNpc && isNpc);
            // The player container and avatar appear only for a non-NPC capital, and only when
            // DisplayIsPlayer is set.
            IsPlayerContainer.SetActive(_station.IsCapital && DisplayIsPlayer && !isNpc);
            if(_station.IsCapital && DisplayIsPlayer && !isNpc)
            {
                UpdatePlayerIcon();
            }
            StationIcon.sprite = _station.IsCapital ? CapitalStationIconSprite : RegularStationIconSprite;
            // Pads to two digits: level 7 gives "L-07 " and level 12 gives "L-12 ".
            var stationLevelText = $"L-{(stationLevel >= 10 ? stationLevel.ToString() : "0" + stationLevel)} ";
            var splitName = _station.Name.Split(' ');
            // Drops the first word and its space: "Alpha Base Two" leaves "Base Two". The Min caps
            // the count for a one-word name, so "Alpha" removes 5 characters rather than 6 and
            // leaves an empty string.
            var nameRemainder = _station.Name.Remove(0, Mathf.Min(splitName[0].Length + 1, _station.Name.Length));
            // Only player stations show influence, floored to a whole number, for example 12.7
            // becomes 12.
            var influenceText = isNpc ? string.Empty : $"<size=-1>Influence: {Mathf.Floor((float)_station.InfluenceYieldContribution)}\n</size>";
            var subTextLowerNameLabel = isNpc ? nameRemainder + " (<style=primary><b>NPC</b></style>)" 
                : stationLevelText + " " + _station.Owner.Name;
            // NPC stations show only their uppercased first word in bold, with the rest of the
            // name and an NPC tag below it. Player stations show the full name, then the level and
            // the owner's name.
            StationNameLabelClose.text = $"<b>{(isNpc ? splitName[0] : _station.Name).ToUpperInvariant()}</b>\n{influenceText}<size=-1>{subTextLowerNameLabel}</size>";
            StationNameLabelFar.text = $"<size=+4>{_station.Name}</size>";
            bool isProtected = _station.Owner.IsProtected();
            EsaProtected.text = isProtected ? "ESA Protected" : string.Empty;
            // The background is created the first time a protected station is shown and kept
            // afterwards. Later calls only switch it on or off.
            if(isProtected && _background == null)
            {
                _background = PopulateChildViewElement(BackgroundConfig, false);
            }
            if(_background != null) _background.gameObject.SetActive(isProtected);
        }

        private void OnPlayerAvatarUpdated(Player player)
        {
            // Refreshes only when the updated player owns the displayed station.
            if(_station != null && _station.Owner == player) UpdatePlayerIcon();
        }

        private void UpdatePlayerIcon()
        {
            PlayerIcon.Setup(_station.Owner.AvatarImageId);
        }

        public void ToCloseUp()
        {
            CloseUpRenderer.Instance.Display(_station);
        }
    }
}
