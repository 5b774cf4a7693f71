/*
 * A clickable arrow sprite that passes pointer clicks and hover enter and exit to its TradeNode,
 * along with its Index. Awake caches the SpriteRenderer and Collider on the same object, so
 * TradeNode.Setup can show or hide the arrow and stop clicks on it. Awake must run before that
 * Setup. The up and down handlers do nothing.
 */
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Prosper.Entities.Outposts;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.UI_Resources.UI_Scripts.Widgets
{
    public class TradeArrow : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, 
        IPointerUpHandler, IPointerDownHandler
    {
        [HideInNormalInspector]
        public SpriteRenderer Sprite;
        [HideInNormalInspector]
        public Collider Collider;

        public TradeNode Node;
        /// <summary>
        /// Slot of this arrow in the node's link list. The node uses it to pick the link whose far
        /// end is shown or visited.
        /// </summary>
        public int Index;

        private void Awake()
        {
            Sprite = GetComponent<SpriteRenderer>();
            Collider = GetComponent<Collider>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Node.GoTo(Index);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Node.ArrowHoverEnter(Index);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Node.ArrowHoverExit(Index);
        }

        public void OnPointerUp(PointerEventData eventData)
        {

        }

        public void OnPointerDown(PointerEventData eventData)
        {

        }
    }
}
