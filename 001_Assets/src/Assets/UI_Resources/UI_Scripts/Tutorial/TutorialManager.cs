/*
 * Runs scripted tutorial sequences. Init picks a TutorialSequence by name, masks off normal board
 * and UI input, and steps through the sequence's configs one at a time. Each step names a
 * TutorialStepTrigger. Triggers register themselves in a dictionary keyed by the hash of their
 * name, and a step whose trigger has not registered yet waits until Register sees that key. Next
 * dismisses the current trigger and advances. SetupNextStep applies the step's settings and shows
 * the hover billboard over the trigger. Finish clears the sequence and lifts the mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Renderers.CellColor;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Tutorial
{
    public class TutorialManager : SingletonMonoBehaviour<TutorialManager>
    {
        /// <summary>
        /// Sequences assigned in the inspector; Init looks one up by its Name and throws if none
        /// matches.
        /// </summary>
        public TutorialSequence[] TutorialSequences;
        private TutorialSequence CurrentSequence;
        private TutorialStepTrigger _currentActiveTrigger;
        private TutorialStepConfig _nextStepConfig;
        /// <summary>
        /// Index into CurrentSequence.Steps; it is -1 before the first Next, so the first Next
        /// lands on step 0.
        /// </summary>
        private int _currentStep;
        /// <summary>
        /// Keyed by Name.GetHashCode(), so two triggers with the same Name cannot both be
        /// registered.
        /// </summary>
        public Dictionary<int, TutorialStepTrigger> Triggers = new Dictionary<int, TutorialStepTrigger>();
        /// <summary>
        /// Seconds the tutorial mask takes to fade in or out.
        /// </summary>
        public float MaskFadeDuration = 0.3f;
        private CanvasGroup _disableUiCanvasGroup;
        private HoverBillboardWidget _billboard;

        public void Register(TutorialStepTrigger trigger)
        {
            int key = trigger.Name.GetHashCode();
            Dictionary<int, TutorialStepTrigger> dictionary = Instance.Triggers;
            if (dictionary.ContainsKey(key))
            {
                throw new Exception("A Tutorial Step is already registered with this key");
            }

            dictionary.Add(key, trigger);
            Debug.Log("Register Tutorial Step Trigger: " + trigger.Name);

            // Only a pending step whose StepTriggerName hashes to this key is resumed; any other
            // registration just adds to the dictionary.
            if (_nextStepConfig != null && key == _nextStepConfig.StepTriggerName.GetHashCode())
            {
                _currentActiveTrigger = trigger;
                SetupNextStep();
            }
        }

        public void Unregister(TutorialStepTrigger trigger)
        {
            int key = trigger.Name.GetHashCode();
            // Dictionary.Remove returns false and changes nothing when the key is absent.
            Instance.Triggers.Remove(key);
        }

        public void Init(string sequenceName)
        {
            if (_billboard == null)
            {
                _billboard = UI_Manager.Instance.HoverBillboard;
            }
            // The billboard is looked up once and hidden instantly before the first step is set
            // up.
            _billboard.InstantFade(true);

            // SingleOrDefault also throws if more than one sequence shares the name.
            var sequence = TutorialSequences.SingleOrDefault(x => x.Name == sequenceName);
            if (sequence == null)
            {
                throw new MissingReferenceException("No Sequence with that name could be found");
            }

            CurrentSequence = sequence;
            // Resetting to -1 and clearing the pending config lets a sequence restart from step 0
            // after an earlier run.
            _currentStep = -1;
            _nextStepConfig = null;

            Mask(true);

            Next();

            Debug.Log("Starting Tutorial Sequence: " + CurrentSequence.Name);
        }

        public void Finish()
        {
            Debug.Log("Completed Tutorial Sequence: " + CurrentSequence.Name);

            CurrentSequence = null;
            _currentStep = -1;
            _nextStepConfig = null;

            Mask(false);
        }

        public void Next()
        {
            // The previous step's trigger loses its active state and the billboard hides before
            // the tutorial advances.
            if (_currentActiveTrigger != null)
            {
                _billboard.Hide(0);
                _currentActiveTrigger.DismissActiveTrigger();
            }

            if (CurrentSequence == null)
            {
                return;
            }

            _currentStep++;
            // Example: with 3 steps, successive calls bring _currentStep to 0, 1 and 2; the fourth
            // call makes it 3, fails this check and calls Finish.
            if (_currentStep < CurrentSequence.Steps.Count)
            {
                TutorialStepConfig nextStepConfig = CurrentSequence.Steps[_currentStep];
                if (nextStepConfig == null)
                {
                    throw new MissingReferenceException("Missing step in tutorial sequence");
                }

                _nextStepConfig = nextStepConfig;

                SetupNextStep();
            }
            else
            {
                Finish();
            }
        }

        public void SetupNextStep()
        {
            TutorialStepTrigger trigger = GetTrigger(_nextStepConfig);
            if (trigger == null)
            {
                // will be called again when a matching step trigger is registered
                return;
            }

            _currentActiveTrigger = trigger;

            // Camera control, panel dismissal and painter visibility apply at once; activating the
            // trigger waits for the billboard's hide callback.
            RtsCameraControl.Instance.enabled = !_nextStepConfig.DisableCameraControl;
            DismissPanels(_nextStepConfig);
            TutorialPainter.Instance.CellPainter.GetComponent<Renderer>().enabled = _nextStepConfig.ShowTutorialPainter;

            // The callback reads the _nextStepConfig field when it runs, not when Hide was called.
            _billboard.Hide(0, () =>
            {
                trigger.SetAsActiveTrigger();
                _billboard.Setup(trigger, _nextStepConfig);
                _billboard.Show();
            });
        }


        private void DismissPanels(TutorialStepConfig config)
        {
            // The three flags are independent; any combination runs, in this order.
            if (config.DismissCurrentExclusive)
            {
                UI_PanelManager.Instance.DismissCurrentExclusive();
            }
            if (config.DismissCurrentExclusiveWithCellSelection)
            {
                UI_PanelManager.Instance.DismissCurrentExclusiveWithCellSelection();
            }
            if (config.DismissCurrentDialog)
            {
                UI_PanelManager.Instance.DismissCurrentDialog();
            }
        }

        private TutorialStepTrigger GetTrigger(TutorialStepConfig config)
        {
            int key = config.StepTriggerName.GetHashCode();

            return Triggers.ContainsKey(key) ? Triggers[key] : null;
        }


        private void Mask(bool state)
        {
            UI_Manager.Instance.PreventBoardInteractions = state;
            UI_Manager.Instance.PreventCustomLeftClickInteractions = state;
            UI_Manager.Instance.PreventCustomMiddleClickInteractions = state;
            UI_Manager.Instance.PreventCustomRightClickInteractions = state;

            // The CanvasGroup is added to UI_Manager on first use and reused afterwards;
            // interactable false disables UI under it, except groups that ignore parent groups.
            _disableUiCanvasGroup = _disableUiCanvasGroup ?? UI_Manager.Instance.gameObject.AddComponent<CanvasGroup>();
            _disableUiCanvasGroup.interactable = !state;

            var maskObject = UI_PanelManager.Instance.GetSortingLayerTransform(UI_Manager.SortingLayers.Tutorial).gameObject;
            if (state)
            {
                maskObject.SetActive(true);

                maskObject.GetComponent<CanvasGroup>().DOFade(1, MaskFadeDuration);
            }
            else
            {
                // On unmask the mask object stays active until the fade ends; then it is hidden
                // and camera control is turned back on, undoing any step that set
                // DisableCameraControl.
                maskObject.GetComponent<CanvasGroup>().DOFade(0, MaskFadeDuration).OnComplete(() =>
                {
                    maskObject.SetActive(false);
                    RtsCameraControl.Instance.enabled = true;
                });
            }
        }


        // DEBUG
        [ContextMenu("Test Tutorial Sequence")]
        public void TestTutorial()
        {
            // Runs from the component's inspector context menu and starts the sequence named TEST.
            Init("TEST");
        }
    }
}
