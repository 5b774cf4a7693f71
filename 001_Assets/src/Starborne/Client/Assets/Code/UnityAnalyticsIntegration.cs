/*
 * Sends Unity Analytics custom events for card actions. Each of the four public event methods
 * builds a dictionary with CardDescription, adds the current player's id and name, and posts it
 * under its own event name. CardDescription keeps Id and Duration as they are and turns Rarity,
 * Type and AttachmentGroup into strings with ToString.
 */
using System.Collections.Generic;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Localization;
using UnityEngine.Analytics;

namespace Starborne.Client.Assets.Code
{
	public class UnityAnalyticsIntegration
	{
		public UnityAnalyticsIntegration()
		{
		}

		public void CardAttached(Card card)
		{
			Dictionary<string, object> customEvent = CardDescription(card);

			customEvent["Player Id"] = Player.Me.GlobalId;
			customEvent["Player Name"] = Player.Me.Name;

			Analytics.CustomEvent("Card Attached", customEvent);
		}
		
		public void CardRemoved(Card card)
		{
			Dictionary<string, object> customEvent = CardDescription(card);

			customEvent["Player Id"] = Player.Me.GlobalId;
			customEvent["Player Name"] = Player.Me.Name;

			Analytics.CustomEvent("Card Removed", customEvent);
		}

		public void CardCrafted(Card card)
		{
			Dictionary<string, object> customEvent = CardDescription(card);

			customEvent["Player Id"] = Player.Me.GlobalId;
			customEvent["Player Name"] = Player.Me.Name;

			Analytics.CustomEvent("Card Crafted", customEvent);
		}

		public void CardBrokenDown(Card card)
		{
			Dictionary<string, object> customEvent = CardDescription(card);

			customEvent["Player Id"] = Player.Me.GlobalId;
			customEvent["Player Name"] = Player.Me.Name;

			Analytics.CustomEvent("Card Broken Down", customEvent);
		}

		public Dictionary<string, object> CardDescription(Card card)
		{
			// Uses Add, so these keys must stay distinct or it throws; the player keys added
			// afterwards use the indexer, which would overwrite a clashing key instead of
			// throwing.
			Dictionary<string, object> description = new Dictionary<string, object>();

			description.Add("Id", card.ID);
			description.Add("Name", Localize.Card(card).Name);
			description.Add("Rarity", card.Rarity.ToString());
			description.Add("Type", card.Type.ToString());
			description.Add("Duration", card.DurationTime);
			description.Add("Attachment Group", card.AttachmentGroup.ToString());

			return description;
		}
	}
}
