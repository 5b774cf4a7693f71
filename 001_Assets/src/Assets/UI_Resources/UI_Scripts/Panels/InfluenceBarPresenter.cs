/*
 * Sets the influence bar for a station, measuring progress from the previous level's threshold up
 * to the current level's threshold. For example, at level 1 with influence 150 and thresholds of
 * 100 and 300, the bar is 50/200 and the label reads "150/300".
 */
using Prosper.Entities.Stations;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class InfluenceBarPresenter :MonoBehaviour
    {
        [SerializeField]
        private InfluenceBarPanel _view;

        private void OnEnable()
        {
            _view.Label.text = "Influence";
        }

        public void Set(Station station)
        {
            float influenceValue = (float)System.Math.Floor(station.InfluenceYieldContribution);
            float minValue = station.Level == 0 ? 0f : (float)station.GetNextLevelThreshold(station.Level - 1);
            float maxValue = (float)System.Math.Floor(station.GetNextLevelThreshold(station.Level));

            float progressValue = influenceValue;
            float progressMax = maxValue;

            if (station.Level > 0)
            {
                progressValue = progressValue - minValue;
                progressMax = progressMax - minValue;
            }

            // At level 3 the bar is drawn full and the label shows only the influence value, with
            // no maximum.
            var max = station.Level == 3;

            if (max)
            {
                _view.ProgessBar.Set(1f, 1f);
            }
            else
            {
                _view.ProgessBar.Set(progressValue, progressMax);
            }

            _view.ProgessBar.SetValueString(max ? $"{influenceValue}" : $"{influenceValue}/{maxValue}");
        }
    }
}
