// The engine's part of a scene load: the right-click menu's prefabs that a scene's CellMenuHandler
// holds (the game's and the map editor's scenes), blank placeholders of their components.
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Widgets;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		private static HexagonElement _menuAnchorPrefab;

		/// <summary>
		/// The handler's prefabs as the scene file sets them: its anchor, a hexagon whose child is a
		/// menu (CellMenu and its presenter) of VerticalMenuElement items, and that menu again for
		/// the submenus. The open anchor and its presenter, set when a menu opens, stay empty.
		/// </summary>
		public static void CellMenuPrefabs(CellMenuHandler handler)
		{
			if (_menuAnchorPrefab == null)
			{
				var menu = PlaceholderPrefab.Create("CellMenu", typeof(RectTransform), typeof(CellMenu), typeof(CellMenuPresenter)).GetComponent<CellMenu>();
				menu.MenuItemSettings.Prefab = PlaceholderPrefab.Create("VerticalMenuElement", typeof(RectTransform), typeof(VerticalMenuElement)).GetComponent<VerticalMenuElement>();
				_menuAnchorPrefab = PlaceholderPrefab.Create("HexagonElement", typeof(HexagonElement)).GetComponent<HexagonElement>();
				_menuAnchorPrefab.ChildSettings.Prefab = menu;
			}
			handler.AnchorPrefab = _menuAnchorPrefab.gameObject;
			handler.ContextMenuPrefab = _menuAnchorPrefab.ChildSettings.Prefab.gameObject;
			handler.Anchor = null;
			handler.MenuPresenter = null;
		}
	}
}
