/*
 * Fills a CellMenu from a ContextObject's Actions. It first clears the existing rows, then creates
 * one VerticalMenuElement for each non-null entry, set up either as an action or as a nested
 * submenu.
 */
using System;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Panels;
using Prosper.Entities.Stations;

namespace Assets.UI_Resources.UI_Scripts.Widgets {
    public class CellMenuPresenter : Presenter<CellMenu> {
        public event Action CellMenuActionClicked;

        public void Setup(ContextObject cellContext) {
            View.ClearMenuItems();

            var contextList = cellContext.Actions;
            foreach (var context in contextList) {
                if (context == null) {
                    continue;
                }

                VerticalMenuElement item;
                // The action check comes first, so an entry that matches both types is treated as
                // an action.
                if (context is IContextAction) {
                    IContextAction handle = context as IContextAction;
                    item = (VerticalMenuElement)View.CreateMenuItem();
                    item.Setup(handle);
                }
                else if (context is ContextObject) {
                    ContextObject sub = context as ContextObject;
                    item = (VerticalMenuElement)View.CreateMenuItem();
                    item.Setup(sub);
                }
                else {
                    // Any other entry type throws, which stops the fill; rows that were already
                    // added stay in the menu.
                    throw new Exception("Could create context menu element from IContextObject");
                }

                if (item) {
                    // Rows are added to ChildViewElements, so Show, Hide and ClearMenuItems reach
                    // them.
                    View.ChildViewElements.Add(item);
                }
            }
        }

        private void ItemPresenter_ItemClicked(VerticalMenuElementPresenter item) {
            CellMenuActionClicked?.Invoke();
        }
    }
}
