/*
 * View element that can fade when it is shown, when it is hidden and when the display state
 * changes, each case controlled by its own flag.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Components.Interface
{
  public class ViewElementFade : ViewElement
  {
    public bool FadeOnEnter;
    public bool FadeOnExit;
    public bool FadeOnStateChanged;

    private PanelHeader _panelHeader;
    public PanelHeader PanelHeader
    {
      // Read lazily from this object's components on first access; setting it also points the
      // header's close action at this panel.
      get { return _panelHeader ?? (PanelHeader = GetComponent<PanelHeader>()); }
      set
      {
        _panelHeader = value;
        _panelHeader.SetTargetPanel(gameObject);
      }
    }

    public override void OnStateChanged(DisplayLayerType layer, DisplayModeType mode)
    {
      // State changes are ignored while the element is toggled off.
      if (!ToggledOn)
        return;

      if (FadeOnStateChanged)
        OnRefreshIn(callBack: () =>
        {
          Color(this);
          OnRefreshOut();
        });
      else
        Color(this);
    }
    public override void Show(int index = 0)
    {
      base.Show(index);
      if (FadeOnEnter)
        Fade(false, null, true);
    }

    public override void Hide(int count = 0, TweenCallback callBack = null)
    {
      // The callback isn't passed to base, so it runs only once, either here or after the fade.
      base.Hide(count);
      if (FadeOnExit)
        Fade(true, callBack);
      else
        callBack?.Invoke();
    }

    public override void OnRefreshIn(int count = 0, TweenCallback callBack = null)
    {
      Fade(true, callBack);
    }

    public override void OnRefreshOut(int count = 0)
    {
      Fade(false);
    }

    public override void OnToggle(bool state)
    {
      ToggledOn = state;
      if (ToggledOn)
        Show();
      else
        Hide();
    }
  }
}
