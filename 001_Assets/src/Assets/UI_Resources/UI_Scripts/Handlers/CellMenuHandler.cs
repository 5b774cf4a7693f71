/*
 * Manages a single context menu anchored over a board cell. Opening by position builds a context
 * for that cell, creates a fresh anchor with its menu presenter, places it at the cell and shows
 * it. Creating an anchor first dismisses any open one, so the fields track only the newest menu.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Widgets;
using DG.Tweening;
using Prosper.Board;
using Prosper.UI;
using Sirenix.OdinInspector;
using Starborne.Client;
using Starborne.Client.ContextHandling;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.UI_Resources.UI_Scripts.Handlers
{
    public class CellMenuHandler : SingletonMonoBehaviour<CellMenuHandler>
    {
        [System.Serializable]
        public class CellMenuEvent : UnityEvent<Cell> {}

        public GameObject AnchorPrefab;
        public GameObject ContextMenuPrefab;

        [HideInEditorMode]
        public HexagonElement Anchor;
        [HideInEditorMode]
        public CellMenuPresenter MenuPresenter;

        private Cell _cell;

        public bool IsOpen()
        {
            // Unity's object-to-bool conversion makes this false when Anchor is null or destroyed.
            return Anchor;
        }

        public void OpenMenuAt(Prosper.HexIndex cellPos)
        {
            // _cell is set only by this overload; the other one uses the context it is given.
            _cell = Cell.At(cellPos);
            var context = GetContextObject();
            OpenMenuAt(cellPos, context);
        }

        public void OpenMenuAt(Prosper.HexIndex cellPos, ContextObject context)
        {
            CreateMenuAnchor();
            MenuPresenter.Setup(context);

            Anchor.transform.position = cellPos.ToVector3();

            Anchor.Show();
        }

        public void CreateMenuAnchor()
        {
            DismissMenuAnchor();
            Anchor = Instantiate(AnchorPrefab).GetComponent<HexagonElement>();
            Anchor.transform.SetParent(transform);

            MenuPresenter = Anchor.RootContextMenu.GetComponent<CellMenuPresenter>();
            MenuPresenter.View.Init(Anchor);
        }

        public void DismissMenuAnchor()
        {
            if(!Anchor)
                return;
            
            // Copied to a local because the hide callback may run after the field is cleared
            // below, and it must destroy this anchor.
            var anchor = Anchor;
            Anchor.Hide(0, delegate
            {
                anchor.Discard();
                Destroy(anchor.gameObject);
            });
                
            Anchor.RootContextMenu.Hide(0, Anchor.RootContextMenu.Discard);
            Anchor = null;
            UI_Manager.Instance.HideHoverTooltip();
        }
        
        private ContextObject GetContextObject()
        {
            var context = new ContextObject();
            ContextManager.UpdateContext(_cell, context);
            
            return context;
        }
    }
}
