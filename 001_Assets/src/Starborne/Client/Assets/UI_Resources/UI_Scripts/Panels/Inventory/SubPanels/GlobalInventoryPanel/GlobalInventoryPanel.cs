/*
 * View that instantiates commander pack and avatar items under their own containers and destroys
 * them on request. The prefabs are typed as ViewElement, and each create method fetches the
 * concrete item component from the new instance.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.GlobalInventoryPanel
{
	public class GlobalInventoryPanel: ViewElementFade
	{
		#region Body Properties

		[Header("Body - Inventory")]
		public ViewElement CommanderPackPrefab;
		public ViewElement AvatarPrefab;
		public RectTransform CommanderPackContainer;
		public RectTransform AvatarContainer;

		#endregion

		#region Items

		public CommanderPacksItem CreateCommanderPacksItem()
		{
			var item = Instantiate(CommanderPackPrefab);

			// Passing false keeps the prefab's local layout under the container.
			item.transform.SetParent(CommanderPackContainer, false);

			// GetComponent returns null if the prefab does not carry this component.
			return item.GetComponent<CommanderPacksItem>();
		}

		public GlobalAvatarItem CreateAvatarItem()
		{
			var item = Instantiate(AvatarPrefab);

			item.transform.SetParent(AvatarContainer, false);

			return item.GetComponent<GlobalAvatarItem>();
		}

		public void ClearCommanderPacks()
		{
			foreach (Transform child in CommanderPackContainer)
			{
				Destroy(child.gameObject);
			}
		}

		public void ClearAvatarItems()
		{
			foreach (Transform child in AvatarContainer)
			{
				Destroy(child.gameObject);
			}
		}

		public void Clear()
		{
			// Clear empties both containers, commander packs first, then avatars.
			ClearCommanderPacks();
			ClearAvatarItems();
		}

		#endregion
	}
}
