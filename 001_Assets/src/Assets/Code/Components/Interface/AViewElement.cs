using System.Collections.Generic;
using Assets.Code.Components.Object_Pools;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Components.Interface
{
  /// <summary>
  /// Base of every view element: it is initialised with its parent element, follows the display
  /// state while initialised, is shown, hidden, hovered and toggled, colours itself through its
  /// UI_ColorSetter, fades through its UI_FaderBase and creates child elements from their
  /// configs.
  /// </summary>
  public abstract class AViewElement : MonoBehaviour
  {
    [Header("View Element")]
    public bool AutoInit = true;
    public bool AutoShow;

    /// <summary>
    /// The elements shown and hidden along with this one.
    /// </summary>
    public List<AViewElement> ChildViewElements = new List<AViewElement>();

    [HideInInspector]
    public AViewElement Parent;

    [HideInInspector]
    public bool ToggledOn;

    private UI_ColorSetter _colorSetter;
    private UI_FaderBase _fader;
    private RectTransform _rectTransform;
    private bool _followsDisplayState;

    public RectTransform RectTransform
    {
      get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>()); }
      set { _rectTransform = value; }
    }

    public abstract void Show(int index = 0);

    public abstract void Hide(int count = 0, TweenCallback callBack = null);

    public abstract void OnStateChanged(DisplayLayerType layer, DisplayModeType mode);

    public abstract void OnHover();

    public abstract void OnHoverLeave();

    public abstract void OnRefreshIn(int count = 0, TweenCallback callBack = null);

    public abstract void OnRefreshOut(int count = 0);

    public abstract void OnInteract();

    public abstract void OnToggle(bool state);

    /// <summary>
    /// Sets the parent when one is given (a later Init without one keeps it) and starts following
    /// display state changes; calling it again does not subscribe twice.
    /// </summary>
    public virtual void Init(AViewElement parent = null)
    {
      if (parent != null)
        Parent = parent;

      var displayStateManager = SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance;
      if (!_followsDisplayState && displayStateManager != null)
      {
        displayStateManager.DisplayStateChanged += OnStateChanged;
        _followsDisplayState = true;
      }
    }

    /// <summary>
    /// Stops following display state changes until the next Init.
    /// </summary>
    public virtual void Discard()
    {
      if (!_followsDisplayState)
        return;

      var displayStateManager = SingletonSerializedMonoBehaviour<DisplayStateManager>.Instance;
      if (displayStateManager != null)
        displayStateManager.DisplayStateChanged -= OnStateChanged;

      _followsDisplayState = false;
    }

    protected void InitColorSetter()
    {
      _colorSetter = GetComponent<UI_ColorSetter>();
    }

    protected void InitFader()
    {
      _fader = GetComponent<UI_FaderBase>();
    }

    /// <summary>
    /// Colours this element's colour setter for viewElement; an element without a colour setter
    /// stays as it is.
    /// </summary>
    public void Color(AViewElement viewElement, bool forceAlpha = false, float alpha = 1f)
    {
      if (_colorSetter != null)
        _colorSetter.SetColors(viewElement, forceAlpha, alpha);
    }

    /// <summary>
    /// Fades through the element's fader; without one the callback runs at once.
    /// </summary>
    public void Fade(bool fadeOut, TweenCallback callBack = null, bool forceStartValue = false, float duration = -1,
      float delay = 0, Ease ease = Ease.Unset)
    {
      if (_fader != null)
        _fader.Fade(fadeOut, callBack, forceStartValue, duration, delay, ease);
      else
        callBack?.Invoke();
    }

    public void InstantFade(bool fadeOut, TweenCallback callBack = null)
    {
      if (_fader != null)
        _fader.InstantFade(fadeOut, callBack);
      else
        callBack?.Invoke();
    }

    /// <summary>
    /// Places the element where its parent element is, so it opens next to it.
    /// </summary>
    public void UpdateAnchoring()
    {
      if (Parent != null)
        transform.position = Parent.transform.position;
    }

    /// <summary>
    /// Creates the child that config describes under this element, from the shared pool or as a
    /// new copy, with this element as its parent; null when config is not in use. The child is
    /// not initialised and not added to ChildViewElements.
    /// </summary>
    public AViewElement PopulateChildViewElement(ChildViewElement config, bool fromPool = true)
    {
      if (config == null || !config.Use || config.Prefab == null)
        return null;

      var child = fromPool
        ? SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(config.Prefab, false)
        : Instantiate(config.Prefab);

      child.transform.SetParent(transform, false);
      child.Parent = this;

      return child;
    }
  }
}
