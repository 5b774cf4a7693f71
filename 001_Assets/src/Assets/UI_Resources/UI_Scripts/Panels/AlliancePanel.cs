/*
 * Controls the alliance window as a set of view states, each listing sub-panel toggles and the
 * sub-panels they open. Awake registers one sub-panel per type and hides the toggles and
 * sub-panels. SetViewState pushes the current state, its sub-panel type and its alliance id onto a
 * history stack, hides every toggle, then shows the requested state's toggles and can switch on
 * the first one. DisplayAndReturnSubPanel swaps the single visible sub-panel, and
 * GetPreviousViewStateHistoryItem pops the stack for going back. Toggling the panel clears both
 * the history and the current sub-panel.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Panels.SubPanels;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels {

    /// <summary>
    /// Pairs a state type with the content it offers; the order of ViewableContent decides which
    /// toggle ShowViewState can preselect.
    /// </summary>
    [System.Serializable]
    public class AllianceViewState {

        public AllianceViewStateType StateType;
        public AllianceContentReference[] ViewableContent;

    }

    /// <summary>
    /// One toggle and the sub-panel it opens. SubPanel may be null, which the hide and show loops
    /// check for.
    /// </summary>
    [System.Serializable]
    public class AllianceContentReference {

        public AllianceSubPanelType SubPanelType;
        public GameObject PanelToggle;

        public AAllianceSubPanel SubPanel;
    }

    /// <summary>
    /// Snapshot pushed by SetViewState so that the previous view state, its active sub-panel and
    /// its alliance id can be restored.
    /// </summary>
    public class AllianceViewStateHistoryItem
    {
        public AllianceViewState ViewState { get; set; }
        public AllianceSubPanelType ActiveSubPanel { get; set; }

        public int AllianceId;
    }

    [RequireComponent(typeof(PanelHeader))]
    public class AlliancePanel : ViewElementFade {

        [Header("Setup")]
        public AllianceViewState[] PageReference;
        public ToggleGroupCustom ToggleGroup;

        [Header("General")]
        public GameObject LoadingContainer;

        [Header("Members")]
        public float RowFadeDelay;
        public float RowFadeDuration;

        private AllianceViewState _currentViewState;
        private AAllianceSubPanel _currentSubPanel;
        private int _allianceId;
        private AllianceSubPanelType _currentSubPanelType;

        /// <summary>
        /// Holds one sub-panel per type. When several view states reference the same type, Awake
        /// keeps only the first one it meets, and later entries of that type are neither hidden nor
        /// registered.
        /// </summary>
        private readonly Dictionary<AllianceSubPanelType, AAllianceSubPanel> _subPanelDictionary = new Dictionary<AllianceSubPanelType, AAllianceSubPanel>();

        /// <summary>
        /// The top of the stack is the state shown before the current one.
        /// </summary>
        private readonly Stack<AllianceViewStateHistoryItem> _navigationHistory = new Stack<AllianceViewStateHistoryItem>();

        /// <summary>
        /// Assigned in Awake, so it refers to the most recently awoken AlliancePanel.
        /// </summary>
        private static AlliancePanel _instance;
        public static AlliancePanel Instance {
            get { return _instance; }
        }

        /// <summary>
        /// Valid only after SetViewState has run, because _currentViewState is null until then.
        /// </summary>
        public AllianceViewStateType ViewState {
            get { return _currentViewState.StateType; }
        }

        public override void Awake() {

            _instance = this;

            var allViewableContent = PageReference.SelectMany(pr => pr.ViewableContent.Select(vc => vc));

            foreach (var viewableContent in allViewableContent) {

                if (!_subPanelDictionary.ContainsKey(viewableContent.SubPanelType)) {
                    viewableContent.PanelToggle.gameObject.SetActive(false);
                    // None entries have their toggle hidden but get no sub-panel registered, so
                    // DisplayAndReturnSubPanel returns null for None.
                    if(viewableContent.SubPanelType == AllianceSubPanelType.None) {
                        continue;
                    }
                    viewableContent.SubPanel.gameObject.SetActive(false); // hide all sub panels
                    _subPanelDictionary.Add(viewableContent.SubPanelType, viewableContent.SubPanel);
                }
            }

            base.Awake();
        }

        public override void Init(AViewElement parent = null) {
            base.Init(parent);
            PanelHeader.SetupHeader("Alliance");
        }

        public override void OnDestroy() {
            _subPanelDictionary.Clear();
        }
        /// <summary>
        /// Every open or close starts navigation fresh. _currentViewState is kept, though, so the
        /// next SetViewState still pushes a history item.
        /// </summary>
        public override void OnToggle(bool state) {
            base.OnToggle(state);
            _currentSubPanel = null;
            _navigationHistory.Clear();
        }

        public void SetLoading(bool state) {
            Debug.Log("SetLoading " + state, gameObject);
            LoadingContainer.SetActive(state);
        }

        /// <summary>
        /// Only calls after the first push history, so right after the first call
        /// GetPreviousViewStateAllianceId returns -1. The id is stored after the push, so the
        /// pushed item carries the alliance id of the state being left.
        /// </summary>
        public void SetViewState(AllianceViewStateType viewState, int allianceId, bool preselectFirst = true) {
            
            if (_currentViewState != null) {
                var oldViewState = PageReference.FirstOrDefault(pr => pr.StateType == viewState);
                _navigationHistory.Push(new AllianceViewStateHistoryItem { ActiveSubPanel = _currentSubPanelType, ViewState = _currentViewState, AllianceId = _allianceId });
                HideViewState(oldViewState);
            }

            var newViewState = PageReference.FirstOrDefault(pr => pr.StateType == viewState);
            ShowViewState(newViewState, preselectFirst);
            
            _allianceId = allianceId;
        }

        /// <summary>
        /// Turns off every toggle and sub-panel of every configured state, which leaves a blank
        /// slate for ShowViewState.
        /// </summary>
        private void HideViewState(AllianceViewState viewState) {

            var allViewableContent = PageReference.SelectMany(pr => pr.ViewableContent.Select(vc => vc));

            foreach (var viewableContent in allViewableContent) {

                viewableContent.PanelToggle.SetActive(false);
                if (viewableContent.SubPanel != null) {
                    viewableContent.SubPanel.gameObject.SetActive(false); // hide all sub panels
                }
            }
        }

        /// <summary>
        /// -1 means there is no earlier state. Peek reads without removing, so this can be checked
        /// before GetPreviousViewStateHistoryItem pops.
        /// </summary>
        public int GetPreviousViewStateAllianceId() {
            if(_navigationHistory.Count == 0) {
                return -1;
            }
            return _navigationHistory.Peek().AllianceId;
        }
        /// <summary>
        /// Hides the current content and removes the top history item. Pop throws
        /// InvalidOperationException on an empty stack, so check GetPreviousViewStateAllianceId for
        /// -1 first.
        /// </summary>
        public AllianceViewStateHistoryItem GetPreviousViewStateHistoryItem() {
            HideViewState(_currentViewState);
            var viewState = _navigationHistory.Pop();
            return viewState;
        }

        /// <summary>
        /// Switches on the toggle whose AlliancePageToggle.PageType equals subPanelType and
        /// switches the rest off; if none matches, all end up off. Every PanelToggle must carry an
        /// AlliancePageToggle component.
        /// </summary>
        public void SelectToggleForViewState(AllianceViewState viewState, AllianceSubPanelType subPanelType) {

            foreach (var viewableContent in viewState.ViewableContent) {

                var pageToggle = viewableContent.PanelToggle.GetComponent<AlliancePageToggle>();

                if (pageToggle.PageType == subPanelType) {
                    pageToggle.isOn = true;
                }
                else {
                    pageToggle.isOn = false;
                }
            }
        }

        /// <summary>
        /// Shows each toggle of the state and hides each of its sub-panels, so no sub-panel is
        /// shown here. With preselectFirst, only index 0 is switched on.
        /// </summary>
        private void ShowViewState(AllianceViewState viewState, bool preselectFirst = true) {

            for (int i = 0; i < viewState.ViewableContent.Length; i++) {

                var viewableContent = viewState.ViewableContent[i];

                viewableContent.PanelToggle.SetActive(true);
                if (viewableContent.SubPanel != null) {
                    viewableContent.SubPanel.gameObject.SetActive(false); // hide all sub panels
                }

                if (i == 0) {
                    if (preselectFirst) {
                        viewableContent.PanelToggle.GetComponent<AlliancePageToggle>().isOn = true;
                    }
                }
            }
            _currentViewState = viewState;
        }

        /// <summary>
        /// The previous sub-panel is hidden before the lookup. An unknown type, None included,
        /// therefore leaves nothing visible and returns null, while _currentSubPanel and
        /// _currentSubPanelType keep their old values.
        /// </summary>
        public AAllianceSubPanel DisplayAndReturnSubPanel(AllianceSubPanelType type) {

            if (_currentSubPanel != null) {
                _currentSubPanel.gameObject.SetActive(false);
            }

            if (!_subPanelDictionary.ContainsKey(type)) {
                return null;
            }

            _currentSubPanelType = type;
            _currentSubPanel = _subPanelDictionary[_currentSubPanelType];
            _currentSubPanel.gameObject.SetActive(true);

            return _currentSubPanel;
        }

    }
}
