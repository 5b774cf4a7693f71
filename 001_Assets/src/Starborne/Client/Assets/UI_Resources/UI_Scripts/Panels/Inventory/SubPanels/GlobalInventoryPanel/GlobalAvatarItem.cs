/*
 * Shows an avatar image. A generic sprite is set first and is replaced when the sprite for the
 * given name is delivered through the callback.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Commons.Entities.GlobalInventory;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.Inventory.SubPanels.GlobalInventoryPanel
{
	public class GlobalAvatarItem : ViewElement
	{
		public Image AvatarImage;

		public bool IsUnlocked;
	
		public void Setup(string avatarName)
		{
			AvatarImage.sprite = UIImageHandler.Instance.GenericAvatarSprite;
			UIImageHandler.Instance.GetAvatarSprite(avatarName, sprite => 
			{
				AvatarImage.sprite = sprite;
			});
		}
	}
}
