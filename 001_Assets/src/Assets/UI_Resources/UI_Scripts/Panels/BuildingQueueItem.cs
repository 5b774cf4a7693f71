/*
 * Shows one slot of a station's construction queue. Setup binds a ConstructionRequest, or null for
 * an empty slot, and fills in the building icon, the building name with its projected level, and
 * the time left. It also picks which of the cancel, rush and builder buttons appear. The projected
 * level comes from replaying the station's queue up to this request, so each item reflects the
 * upgrades and downgrades queued before it. The presenter's Update calls UpdateProgress every
 * frame to refresh the bar and switch from the builder button to the rush button once the request
 * can be completed. Cancel, Rush and AssignConstructionSpeedupCard act on the bound request.
 */
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.GamePieces.Structures.Buildings;
using DravaRix;
using Starborne.Client.Handlers;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using ConstructionType = Starborne.Commons.Events.ConstructionType;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class BuildingQueueItem : QueueItem
    {
        public Button CancelButton;

        public Button RushButton;
        public Button BuilderButton;
        public Image BuildingTypeIcon;

        /// <summary>
        /// The request this slot shows; null marks an empty slot, and UpdateProgress then does
        /// nothing.
        /// </summary>
        private ConstructionRequest _constructionEvent;

        public override void Show(int index = 0)
        {
            // All three buttons are hidden after the base Show, and Setup reveals the ones that
            // apply.
            base.Show(index);

            CancelButton.gameObject.SetActive(false);
            RushButton.gameObject.SetActive(false);
            BuilderButton.gameObject.SetActive(false);
        }

        public void Setup(ConstructionRequest constructionEvent)
        {
            _constructionEvent = constructionEvent;

            // Text and bar are reset before the null check so that a reused item never keeps
            // values from an earlier request.
            TopSectionText.text = string.Empty;
            ProgressBar.Set(0, 1);

            if (_constructionEvent == null)
            {
                ProgressBar.SetValueString("Empty Slot");
                CancelButton.gameObject.SetActive(false);
                RushButton.gameObject.SetActive(false);
                BuilderButton.gameObject.SetActive(false);
                return;
            }

            // Do not show rush button unless the event is being built.
            if (_constructionEvent.IsBeingBuilt)
            {
                // A running request that can already be completed gets the rush button; one still
                // counting down gets the builder button for speed-up cards.
                var canComplete = _constructionEvent.CanBeCompleted();
                RushButton.gameObject.SetActive(canComplete);
                BuilderButton.gameObject.SetActive(!canComplete);
            }
            else
            {
                RushButton.gameObject.SetActive(false);
                BuilderButton.gameObject.SetActive(false);
            }

            // Rush starts disabled even when shown; the UpdateProgress call at the end of Setup
            // enables it once CanBeCompleted is true.
            RushButton.interactable = false;
            CancelButton.gameObject.SetActive(true);
            CancelButton.interactable = true;
            BuilderButton.interactable = true;

            var station = StationManager.WithId(_constructionEvent.StationId);
            var building = station.BuildingHandler.GetBuilding(_constructionEvent.BuildingTypeId);
            var level = building.Level;

            var queue = station.BuildingHandler.ConstructionQueue;

            // Walks the queue from the front up to and including this request. Each entry for the
            // same building type adds 1 for an upgrade and subtracts 1 for any other type.
            // Example: a level 3 building with two queued upgrades, this being the second, shows
            // level 5.
            foreach (var queueEvent in queue)
            {
                if (queueEvent.BuildingTypeId == _constructionEvent.BuildingTypeId)
                {
                    level += queueEvent.ConstructionType == ConstructionType.Upgrade ? 1 : -1;
                }

                if (_constructionEvent == queueEvent)
                    break;
            }

            // The generic sprite shows until the artwork callback replaces it.
            BuildingTypeIcon.sprite = UIImageHandler.Instance.GenericSprite;
            UIImageHandler.Instance.GetBuildingArtwork(building.TypeId, false, sprite =>
            {
                BuildingTypeIcon.sprite = sprite;
            });
            // Levels below 10 get a leading zero, so level 5 shows as L-05 and level 12 as L-12.
            TopSectionText.text = $"{building.Type.Name}\nL-{(level >= 10 ? string.Empty : "0")}{level}";

            ProgressBar.SetValueString(_constructionEvent.TimeLeft.ToStringAsTime());

            UpdateProgress();
        }

        public void Cancel()
        {
            // Only upgrades go through the confirmation dialog; every other construction type is
            // cancelled at once.
            if (_constructionEvent.ConstructionType == ConstructionType.Upgrade)
            {
                // Require confirmation to cancel an ugprade since it cannot be instant completed.
                Action yesAction = () =>
                {
                    // This action is handed to the dialog, so the upgrade is cancelled only
                    // through it.
                    StationHandler.Instance.CancelConstruction(_constructionEvent);
                };

                UI_PanelManager.Instance.Show<GenericDialog>().Setup 
                (
                    "building_queue_cancel_warning".Loc(),
                     "global_yes".Loc(),
                     "global_no".Loc(),
                     yesAction,
                     null, 
                     true, 
                     true
                );

            }
            else
            {
                StationHandler.Instance.CancelConstruction(_constructionEvent);
            }
        }

        public void Rush()
        {
            StationHandler.Instance.RushConstruction(_constructionEvent);
        }

        /// <summary>
        /// Opens the card picker for this request. The callback builds the dialog's message from
        /// its current state: no cards owned, no card selected, or the effect of the selected card.
        /// </summary>
        public void AssignConstructionSpeedupCard()
        {
            var dialog = UI_PanelManager.Instance.Show<SelectCardDialog>();
            dialog.Setup(_constructionEvent, CardDuration.Immediate, () =>
            {
                if (dialog.TotalCardCount == 0)
                {
                    return $"You don't have any {CardCategory.ConstructionTime} cards";
                }

                if (dialog.SelectedCardSlot == null)
                {
                    return $"Select a card.";
                }

                var card = dialog.SelectedCardSlot.CardItem.Card;
                var name = Prosper.Localization.Localize.Building(_constructionEvent.BuildingTypeId).Name;

                if (_constructionEvent.IsBeingBuilt && !_constructionEvent.CanBeCompleted())
                {
                    // Only the card's first effect that targets xConstructionTime is used. Its
                    // Modifier is in minutes and is added to the time left, so a negative value
                    // shortens it.
                    var modifierValue = card.Effects.FirstOrDefault(effect => effect.TargetAttribute == Attrib.xConstructionTime);
                    if (modifierValue == null)
                    {
                        return $"Cannot modify construction time with the selected card";
                    }

                    // Example: 30 minutes left and a modifier of -45 give -15 minutes, and the
                    // text says the construction will complete. A result of exactly zero still
                    // shows a remaining time.
                    var newTimeLeft = _constructionEvent.TimeLeft + TimeSpan.FromMinutes(modifierValue.Modifier);
                    var postText = newTimeLeft.TotalMinutes < 0 ? "This will complete the construction." : $"The new remaining time will be {newTimeLeft.ToStringAsTime().Monospace()}";

                    return $" Modifies construction timer of {name} by {modifierValue.Modifier} minutes.\n{postText}";
                }
                else
                {
                    // This branch covers requests that are not being built as well as running ones
                    // that can already be completed.
                    if (_constructionEvent.CanBeCompleted())
                    {
                        return $"Cannot modify the construction timer of the {name} - it can be completed by pressing the Rush button on the construction event";
                    }
                    else
                    {
                        return $"Cannot modify the construction time of this {name}";
                    }
                }
            });
        }


        public void UpdateProgress()
        {
            if (_constructionEvent == null)
                return;

            var progress = _constructionEvent.Progress;
            // Progress is treated as a fraction from 0 to 1, since the bar's max is 1.
            ProgressBar.Set(progress, 1);

            var timeLeft = _constructionEvent.TimeLeft;
            // Adds 0.999 s so that a part-second still left counts as a whole second once
            // fractions are dropped. For example, 4.2 s becomes 5.199 s.
            ProgressBar.SetValueString((timeLeft + TimeSpan.FromSeconds(0.999)).ToStringAsTime());

            // Only switches toward rush: an item that is not yet completable keeps the buttons as
            // Setup left them.
            if (_constructionEvent.CanBeCompleted())
            {
                RushButton.gameObject.SetActive(true);
                RushButton.interactable = true;
                BuilderButton.gameObject.SetActive(false);
                BuilderButton.interactable = false;
            }

            // A request that cannot be cancelled keeps its cancel button visible but disabled,
            // overriding the enabled state Setup gave it.
            if (!_constructionEvent.IsCancellable)
            {
                CancelButton.gameObject.SetActive(true);
                CancelButton.interactable = false;
            }
        }
    }
}
