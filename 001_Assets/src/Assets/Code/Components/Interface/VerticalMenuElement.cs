/*
 * Implements one row of a cell context menu. Setup binds the row either to an action, which
 * becomes clickable, or to a nested context object, which opens a submenu when hovered. Hovering a
 * submenu row makes the parent CellMenu replace its child menu, position it beside this row and
 * show it. Hovering an action row shows a hover tooltip, and Update refreshes that tooltip's text
 * every frame while the pointer stays on the row. Two side icons show which way a submenu opens:
 * half alpha when idle and full alpha while hovered.
 */
using Assets.Code.Components.Interface.InputControl;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Assets.UI_Resources.UI_Scripts.Widgets;
using DG.Tweening;
using Prosper.Board;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Code.Components.Interface {
    public class VerticalMenuElement : ViewElementFade, IPointerEnterHandler, IPointerExitHandler {
        [Header("List Element Widget")]
        public float ChildCountDelay;
        public TextMeshProUGUI ItemText;
        public Button Button;
        public Image ExpandingLeft;
        public Image ExpandingRight;
        public float ExpandIconsFadeDuration;

        private bool _hasSubMenu; // True if the cell should show a submenu on hover
        [HideInInspector] public bool SubMenuShown; // True if the cell's submenu is enabled and occupied in the scene 
        private IContextObject _context; // If has sub menu can be a ContextObject if not can be an ContextAction
        private bool _isHovering;

        public override void Init(AViewElement parent = null) {
            base.Init(parent);
            // Starts the row fully transparent so that Show fades it in from invisible.
            Color(this, true, 0);
            InstantFade(true);
        }

        public override void Show(int index = 0) {
            Fade(false, null, true, delay: ChildCountDelay * index);
            if (_hasSubMenu) {
                // Assumes the parent is a CellMenu, which CellMenu.CreateMenuItem sets. The icon
                // on the side the menu expands toward is shown at half alpha.
                var menu = (CellMenu)Parent;
                bool expanding = menu.ExpandToRight;
                ExpandingIcons(!expanding, expanding, 0f, 0.5f);
            }
            else {
                ExpandingIcons(false, false, 0, 1);
            }
        }

        public override void Hide(int count = 0, TweenCallback callBack = null) {
            Fade(true, callBack, delay: ChildCountDelay * count);
        }

        public void Setup(IContextAction context) {
            _context = context;
            _hasSubMenu = false;
            ItemText.text = context.Name;


            // Disabled actions get no click listeners, so clicking them does nothing.
            if (context.IsDisabled()) {
                Button.interactable = false;
            }
            else {
                Button.interactable = true;
                // Listeners run in order: the action executes first, then the menu anchor is
                // dismissed.
                Button.onClick.AddListener(context.Execute);
                Button.onClick.AddListener(SingletonMonoBehaviour<CellMenuHandler>.Instance.DismissMenuAnchor);
            }
        }

        public void Setup(ContextObject context) {
            _hasSubMenu = true;
            _context = context;
            ItemText.text = context.Name;
        }

        public void OnPointerEnter(PointerEventData eventData) {
            _isHovering = true;
            var menu = (CellMenu)Parent;
            if (_hasSubMenu) {
                bool expanding = menu.ExpandToRight;
                ExpandingIcons(!expanding, expanding, 0f);
                // Clears any open child menu and the previous submenu row's flag, so only one
                // submenu is open at a time.
                menu.ClearChildMenu();
                if (menu.CurrentSubMenuElement) {
                    menu.CurrentSubMenuElement.SubMenuShown = false;
                }


                // The locator is positioned before CreateSubMenu because the new menu is parented
                // under SubMenuLocator.
                menu.SetChildMenuPosition(RectTransform); //Set the submenu position according to its size
                menu.CreateSubMenu();
                // The child is filled before Init and Show, so its rows exist when Show staggers
                // them. Init also works out the child's own expansion side.
                menu.ChildMenu.Presenter.Setup(_context as ContextObject);
                menu.ChildMenu.Init(menu);
                menu.ChildMenu.Show();
                menu.CurrentSubMenuElement = this;
                SubMenuShown = true;
            } else if (_context != null) {
                // Action rows show a tooltip only when the context provides one and it builds
                // non-empty text.
                ITooltipObject tooltip = _context.GetTooltip(ItemText.text);
                if (tooltip != null) {
                    var tooltipText = new System.Text.StringBuilder();
                    tooltip.BuildTooltip(tooltipText);
                    if (tooltipText.Length > 0) {
                        UI_Manager.Instance.ShowHoverTooltip(tooltipText.ToString(), Anchoring: HoverTooltipWidget.Anchoring.Auto, PrefferedTextWidth: 250f);
                    }
                }
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public void OnPointerExit(PointerEventData eventData) {
            _isHovering = false;
            if (_hasSubMenu) {
                var menu = (CellMenu)Parent;
                bool expanding = menu.ExpandToRight;
                // On exit, a submenu row drops its icon back to half alpha and leaves the submenu
                // open.
                ExpandingIcons(!expanding, expanding, 0f, 0.5f);
            } else if (_context != null) {
                // Action rows hide both icons and hide the hover tooltip only when the context
                // provides one.
                ExpandingIcons(false, false, 0f);
                ITooltipObject tooltip = _context.GetTooltip(ItemText.text);
                if (tooltip != null) {
                    UI_Manager.Instance.HideHoverTooltip();
                }
            }
        }

        /// <summary>
        /// Enables each icon as requested and applies the same alpha to both.
        /// </summary>
        public void ExpandingIcons(bool left, bool right, float duration, float alpha = 1) {
            ExpandingLeft.enabled = left;
            Extras.Alpha(ExpandingLeft, alpha);
            ExpandingRight.enabled = right;
            Extras.Alpha(ExpandingRight, alpha);
        }

        /// <summary>
        /// Refreshes only the tooltip text while hovered; showing and hiding the tooltip are left
        /// to the pointer enter and exit handlers.
        /// </summary>
        public override void Update() {
            if (_isHovering) {
                if (_context != null) {
                    ITooltipObject tooltip = _context.GetTooltip(ItemText.text);
                    if (tooltip != null) {
                        var tooltipText = new System.Text.StringBuilder();
                        tooltip.BuildTooltip(tooltipText);
                        if (tooltipText.Length > 0) {
                            UI_Manager.Instance.SetHoverTooltipText(tooltipText.ToString());
                        }
                    }
                }
            }
        }
    }
}
