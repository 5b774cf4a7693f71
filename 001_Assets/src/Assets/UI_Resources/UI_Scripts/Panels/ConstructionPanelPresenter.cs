/*
 * Shows the station planner for the selected cell. Setup fetches the planner from the attached
 * panel only once and prepares its layout, then starts a coroutine to display the station.
 */
using System.Collections;
using Prosper.UI;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
  public class ConstructionPanelPresenter : MonoBehaviour
  {
    #region Fields

    private ConstructionPanel _view;
    private StationPlanner _stationPlanner;

    #endregion

    #region Properties

    public ConstructionPanel View => _view ?? (_view = GetComponent<ConstructionPanel>());

    #endregion

    #region Unity Methods

    public void Setup()
    {
      if (_stationPlanner == null)
      {
        _stationPlanner = View.GetStationPlanner();
        _stationPlanner.Layout.Setup();
      }

      StartCoroutine(DelayedDisplay());
    }

    private IEnumerator DelayedDisplay()
    {
      // The display waits for the end of the current frame, and the selected cell's station is
      // read only at that point.
      yield return new WaitForEndOfFrame();
      _stationPlanner.Display(CellSelector.SelectedCell.Station);
    }

    #endregion
  }
}
