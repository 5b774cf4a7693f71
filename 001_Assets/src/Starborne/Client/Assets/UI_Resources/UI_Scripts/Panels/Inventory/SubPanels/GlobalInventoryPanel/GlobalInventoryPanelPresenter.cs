/*
 * Inventory sub-panel that shows the commander pack currently in use. OnEnable clears old items,
 * and Setup then creates one item and fills it from the handler's CommanderPackUsed model. Filter
 * changes have no effect.
 */
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Filters;
using Assets.UI_Resources.UI_Scripts.Panels;
using Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.StoreInventoryPanel;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.GlobalInventoryPanel
{
	public class GlobalInventoryPanelPresenter : Presenter<GlobalInventoryPanel>, IInventorySubPanelPresenter
	{
		/// <summary>
		/// The item created by the last Setup call.
		/// </summary>
		private CommanderPacksItem _commanderPack;

		private void OnEnable()
		{
			View.ClearCommanderPacks();
		}

		public void OnFilterChanged()
		{
		}

		public void Setup(FilterControl filterControl)
		{
			_commanderPack = View.CreateCommanderPacksItem();

			var globalCommanderPack = GlobalInventoryHandler.Instance.CommanderPackUsed;
			_commanderPack.Setup(globalCommanderPack);
		}

		public GameObject GetGameObject()
		{
			return gameObject;
		}
	}
}
