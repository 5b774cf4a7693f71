/*
 * A drop-down menu panel. On Show it fades in and, when its list has content, stretches toward the
 * bottom edge of the screen. When the pointer leaves, it fades out and then discards itself. Init
 * picks the side the menu expands to from the room left on screen, and Hide passes each child a
 * staggered index.
 */
using Assets.UI_Resources.UI_Scripts;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Code.Components.Interface
{
  public class MenuViewElement : ViewElement, IPointerExitHandler
  {
    public float SubMenuWidth = 200;
    public bool ExpandToRight = true;

    [Header("Menu List Widget")]
    public ScrollRect ScrollingList;

    /// <summary>
    /// Sets whether or not the child elements are ordered from bottom to top
    /// </summary>
    public bool BottomUp;
    private bool _showing;
    /// <summary>
    /// Sets whether or not the element is destroyed on exit
    /// </summary>
    public bool DestroyOnExit;

    public GameObject Panel;

    public MenuViewElement ChildMenu;

    /// <summary>
    /// Whether or not the element is showing
    /// </summary>
    public bool Showing
    {
      get { return _showing; }
      set
      {
        _showing = value;
        // The Panel object's active state always follows Showing.
        Panel.SetActive(_showing);
      }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      Hide();
    }

    /// <summary>
    /// Initializes the element and sets the side it expands to
    /// </summary>
    /// <param name="parent">parent view element</param>
    public override void Init(AViewElement parent = null)
    {
      base.Init(parent);

      UpdateAnchoring();

      Showing = false;

      // If ExpandToRight was false, it becomes true only when there is no room on the left; if it
      // was true, it stays true only when there is room on the right.
      ExpandToRight = !ExpandToRight ? !canExpand(false) : canExpand(true);      

      InstantFade(true);
    }

    public override void Discard()
    {
      base.Discard();

      if (DestroyOnExit)
        Destroy(gameObject);
    }

    public override void Show(int index = 0)
    {
      // A menu that is already showing is not recolored or faded again.
      if (Showing) return;

      Color(this);

      Showing = true;

      SetToMaxHeight();

      Fade(false);
    }

    public override void Hide(int count=0, TweenCallback callBack = null)
    {
      Fade(true, () =>
      {
        Showing = false;
        Discard();
      });

      for (var i = 0; i < ChildViewElements.Count; i++)
      {
        // With three children, BottomUp gives indexes 0, 1, 2; otherwise they get 3, 2, 1.
        ChildViewElements[i].Hide(BottomUp ? i : ChildViewElements.Count - i);
      }
    }

    private void SetToMaxHeight()
    {
      var height = ScrollingList.content.sizeDelta.y;

      if (Mathf.Approximately(height, 0))
        return;    
      
      var myScreenPosition = UI_Camera.ToScreen(RectTransform.position);

      // Example: a Screen.height of 1080, a menu at y 300 and padding of 20 give a height of 760.
      var newHeight = Screen.height - (myScreenPosition.y + SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ScreenBorderPadding);

      RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, newHeight);
    }

    private bool canExpand(bool right)
    {
      var position = UI_Camera.ToScreen(RectTransform.position);
      // The room needed is half the menu width, plus one submenu width, plus the border padding.
      var offset = RectTransform.sizeDelta.x * 0.5f + SubMenuWidth + SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ScreenBorderPadding;

      return right ? position.x + offset < Screen.width : position.x - offset > 0;
    }
  }
}
