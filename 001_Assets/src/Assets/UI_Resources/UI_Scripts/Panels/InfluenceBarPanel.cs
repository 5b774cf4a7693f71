/*
 * Holds the label and progress bar that InfluenceBarPresenter fills in, plus a serialized
 * reference to that presenter.
 */
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class InfluenceBarPanel : ViewElement
    {
        [Header("Presenter")]
        [SerializeField]
        private InfluenceBarPresenter _presenter;

        [Header("UI Elements")]
        public TextMeshProUGUI Label;
        public ProgressBar ProgessBar;
    }
}
