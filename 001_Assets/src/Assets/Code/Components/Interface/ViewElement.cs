/*
 * Concrete base view element that ties Unity's lifecycle to AViewElement. Awake prepares the color
 * setter and the fader, OnEnable runs Init and then Show when AutoInit and AutoShow are set, and
 * OnDisable calls Discard. Show recolors the element and shows every child with the same index,
 * and Hide hides every child before invoking its callback.
 */
using DG.Tweening;

namespace Assets.Code.Components.Interface
{
  public class ViewElement : AViewElement
  {
    public virtual void Awake()
    {
      InitColorSetter();
      InitFader();
    }

    public virtual void Start()
    {
    }

    public virtual void OnEnable()
    {
      if (AutoInit)
        Init();

      if (AutoShow)
        Show();
    }

    public virtual void OnDisable()
    {
      Discard();
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void Update()
    {
    }

    public override void Show(int index = 0)
    {
      Color( this );

      for ( var i = 0; i < ChildViewElements.Count; i++) ChildViewElements[i].Show( index );                   
    }

    public override void Hide(int count=0, TweenCallback callBack = null  )
    {
      foreach ( var viewElement in ChildViewElements )
        viewElement.Hide( count );

      // The callback runs at once, and the children get no callback, so it doesn't wait for them
      // to finish hiding.
      callBack?.Invoke();
    }

    public override void OnStateChanged(DisplayLayerType layer, DisplayModeType mode)
    {
      Color(this);
    }

    public override void OnHover()
    {
    }

    public override void OnHoverLeave()
    {
    }

    public override void OnRefreshIn(int count = 0, TweenCallback callBack = null)
    {
      callBack?.Invoke();
    }

    public override void OnRefreshOut(int currentChildCounter = 0)
    {
    }

    public override void OnInteract()
    {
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
