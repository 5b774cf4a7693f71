/*
 * Adds trade actions to a cell's context menu. Awake registers the handler with ContextManager,
 * which then calls UpdateContext for a target cell. If the target is the local player's trade
 * post, or a station holding one, a "Trading" submenu gets one entry for each trade link.
 * Separately, if the selected cell's station has the player's trade outpost and the target holds a
 * different trade post, a direct "Trade" entry is added. Both kinds of entry call StartTrade with
 * origin and destination positions.
 */
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Prosper.Board;
using Prosper.ClientModel;
using Prosper.Entities.Outposts;
using Prosper.GamePieces.Structures;
using Prosper.UI;
using DravaRix;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using UnityEngine;

namespace Starborne.Client.ContextHandling
{
	public class TradeContextHandler : MonoBehaviour, IContextHandler<Cell>
	{
		/// <summary>
		/// Submenu title; a "traders available" line may be appended to it.
		/// </summary>
		private const string _tradingText = "Trading";

		private void Awake()
		{
			ContextManager.RegisterHandler(this);
		}

		/// <inheritdoc />
		public void UpdateContext(Cell target, ContextObject context)
		{
			var selectedCell    = CellSelector.SelectedCell;
			var structure       = target.Structure;
			var selectedStation = selectedCell.Station;
			// This is null when the selected cell has no station or the station has no Trade-type
			// outpost.
			var selectedOutpost = selectedStation?.Outposts.FirstOrDefault(o => o.Type == StructureType.Trade);

			var targetOutpost = structure as Outpost;
			// When the target is a station, the station's trade outpost replaces the structure.
			if (structure is Prosper.Entities.Stations.Station station)
			{
				targetOutpost = station.Outposts.FirstOrDefault(o => o.Type == StructureType.Trade);
			}

			var targetTradePost = targetOutpost as TradePost;
			if (targetTradePost != null && targetOutpost.Owner == Player.Me)
			{
				var tpContext = new ContextObject
				{
					Name = _tradingText
				};
				// The links are copied to an array so that Any and foreach read the same set once.
				var tradeLinks = TradeHandler.Instance.GetLinks(targetTradePost).ToArray();
				if (tradeLinks.Any())
				{
					foreach (var link in tradeLinks)
					{
						// The link end that is not the target is the trading partner.
						var otherTradePost = targetTradePost != link.A ? link.A : link.B;
						var tooltipName = $"Trade with {Extras.Primary(otherTradePost.Station.Name)}";
						var trade = Trade.Create(targetTradePost.Position, otherTradePost.Position);
						// The delegate gets the four values passed after it plus a StringBuilder,
						// and writes the tooltip text from them.
						var tooltipObject = TooltipObjectHelper.GetTooltipObject<TradePost, Outpost, TradeLink, Trade>(
							delegate(TradePost tp, Outpost otp, TradeLink lnk, Trade mvr, System.Text.StringBuilder sb)
							{
								sb.AppendLine("Send a trader");
								sb.AppendLine($"from {Extras.Primary(tp.Station.Name)}");
								sb.AppendLine($"to {Extras.Primary(otp.Station.Name)}");
								sb.AppendLine($"Owned by {Extras.Primary(otp.Owner.Name)}");
								sb.AppendLine($"Link level: {Extras.Primary(lnk.Level.ToString())}");
								// When the link's LastId matches the partner's id, the tooltip
								// says the link will be upgraded.
								if (lnk.LastId == otp.Id)
								{
									sb.AppendLine(Extras.Positive("Link will be upgraded upon arrival."));
								}

								// Movement validity is checked only when a trader is available.
								if (!tp.HasMission)
								{
									sb.AppendLine(Extras.Negative("\nno traders available"));
								}
								else
								{
									var valid = mvr.IsValid();
									if (valid != MovementValidity.Valid)
									{
										sb.AppendLine(Extras.Negative(XString.SplitCamelCase(valid.ToString()).ToLower()));
									}
								}
							}, targetTradePost, otherTradePost, link, trade);
						// Both positions are passed so StartTrade can rebuild the Trade. The final
						// lambda reports whether the post has no mission.
						tpContext.Add(tooltipName, tooltipObject, StartTrade, targetTradePost.Position, otherTradePost.Position, () => !targetTradePost.HasMission);
					}

					var preText = string.Empty;
					if (targetTradePost.HasMission)
					{
						preText = "\n" + Extras.Positive(Extras.Size("traders available", "10"));
					}

					tpContext.Name += preText;
					// The submenu is added only when there is at least one link.
					context.Add(tpContext);
				}
			}

			// The direct trade entry needs a selected cell, so an Unknown position stops here.
			if (selectedCell.Position == HexIndex.Unknown)
			{
				return;
			}

			if (selectedOutpost == null || targetOutpost == null)
			{
				return;
			}

			if (selectedOutpost.Owner != Player.Me)
			{
				return;
			}

			// No entry is added when the selected and target outposts are at the same position.
			if (selectedOutpost.Position != targetOutpost.Position)
			{
				if (selectedOutpost.OPType == Prosper.Entities.Outposts.OutpostType.TradePost &&
				    targetOutpost.OPType == Prosper.Entities.Outposts.OutpostType.TradePost)
				{
					var selectedTradePost = selectedOutpost as TradePost;
					var trade             = Trade.Create(selectedOutpost.Position, targetOutpost.Position);
					var tradeLink         = TradeHandler.Instance.GetLink(selectedTradePost, targetOutpost);
					// The generic order here is Trade, then TradeLink, matching this delegate's
					// parameters.
					var tooltipObject = TooltipObjectHelper.GetTooltipObject<TradePost, Outpost, Trade, TradeLink>(
						delegate(TradePost tp, Outpost otp, Trade mvr, TradeLink lnk, System.Text.StringBuilder sb)
						{
							sb.AppendLine("Send a trader");
							sb.AppendLine($"from {Extras.Primary(tp.Station.Name)}");
							sb.AppendLine($"to {Extras.Primary(otp.Station.Name)}");
							sb.AppendLine($"Owned by {Extras.Primary(otp.Owner.Name)}");
							sb.AppendLine($"Link level: {Extras.Primary(lnk.Level.ToString())}");
							if (lnk.LastId == otp.Id)
							{
								sb.AppendLine(Extras.Positive("Link will be upgraded upon arrival."));
							}

							if (!tp.HasMission)
							{
								sb.AppendLine(Extras.Negative("\nno traders available"));
							}
							else
							{
								var valid = mvr.IsValid();
								if (valid != MovementValidity.Valid)
								{
									sb.AppendLine(Extras.Negative(XString.SplitCamelCase(valid.ToString()).ToLower()));
								}
							}
						}, selectedTradePost, targetOutpost, trade, tradeLink);
					context.Add("Trade", tooltipObject, StartTrade, trade.Position, trade.Destination, () => !selectedTradePost.HasMission);
				}
			}
		}

		private static void StartTrade(HexIndex from, HexIndex to)
		{
			// Validity is checked again when the action runs, rather than relying on the tooltip's
			// earlier check.
			var validity = Trade.Create(from, to).IsValid();
			if (validity == MovementValidity.Valid)
			{
				NetworkRelay.SendOperation(
					Prosper.OperationCode.NewTrade,
					new Starborne.Commons.Networking.ParameterPair(Starborne.Commons.Networking.ParameterCode.Origin, from),
					new Starborne.Commons.Networking.ParameterPair(Starborne.Commons.Networking.ParameterCode.Destination, to),
					new Starborne.Commons.Networking.ParameterPair(Starborne.Commons.Networking.ParameterCode.Formation, new Prosper.Formation()));
			}
			else
			{
				// An invalid trade is only logged, and no operation is sent.
				Debug.Log($"Trading failed: {validity.ToString()}");
			}
		}

	}
}
