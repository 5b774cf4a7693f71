// Part of the game-server stand-in: the game master's admin and debug requests its World answers.
// Only a session that entered the game as a game master is served; a player's session is refused
// (OperationDenied). The admin panel's grants act on the world: resources are added to or set at a
// station of the player's, ships join a station's garrison, prestige and cards go to the player,
// expansion points to the empire (operatives are deposited in WorldStations.cs); the admin menu
// builds the player a station and marks another commander as rude; an announcement goes to every
// joined client; the DEBUG menu's "fillcoffers" and the shipyard's "gimmeunits" text commands
// fill a station's store and garrison. Each answer raises the events the client's handlers keep
// their copies from.
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Board;
using Prosper.Attributes.Cards;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses.Stations;

namespace GameServerStandIn
{
	public partial class World
	{
		/// <summary>
		/// The empire's expansion points, as the game master's deposits left them; a new empire
		/// starts with enough for its first stations, since the stand-in's clock earns it no
		/// experience.
		/// </summary>
		public int ExpansionPoints { get; set; } = 20;

		/// <summary>
		/// The admin panel's and admin menus' requests; null for an operation the stand-in does not keep.
		/// </summary>
		private IEnumerable<Answer> AnswerAdmin(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			switch (code)
			{
				case OperationCode.CreateResources:
				case OperationCode.SetResourcesDebug:
				case OperationCode.DepositPrestige:
				case OperationCode.DepositExpansionPoints:
				case OperationCode.AcquireUnit:
				case OperationCode.AdminGiveCardToPlayer:
				case OperationCode.AdminRemoveCardFromPlayer:
				case OperationCode.AdminCreateStation:
				case OperationCode.AdminToggleRude:
				case OperationCode.Command:
				case OperationCode.SendAdminAnnouncement:
					return new[] { session.GameMaster ? Admin(code, parameters) : new Answer(code, ResponseCode.OperationDenied, "Only a game master may do this.") };
				default:
					return null;
			}
		}

		private Answer Admin(OperationCode code, Dictionary<byte, object> parameters)
		{
			switch (code)
			{
				case OperationCode.CreateResources:
					return AddResources(code, GetNumber(parameters, ParameterCode.StationId), ResourcesIn(parameters, ParameterCode.Resources), false);
				case OperationCode.SetResourcesDebug:
					return AddResources(code, GetNumber(parameters, ParameterCode.StationId), ResourcesIn(parameters, ParameterCode.Resource), true);
				case OperationCode.DepositPrestige:
				case OperationCode.DepositExpansionPoints:
					if (!IsNumber(parameters, code == OperationCode.DepositPrestige ? ParameterCode.Prestige : ParameterCode.ExpansionPoints))
					{
						return new Answer(code, ResponseCode.Failure, "Name how much to deposit.");
					}
					if (code == OperationCode.DepositExpansionPoints)
					{
						ExpansionPoints += GetNumber(parameters, ParameterCode.ExpansionPoints);
						return new Answer(code);
					}
					var prestige = GetNumber(parameters, ParameterCode.Prestige);
					Prestige += prestige;
					return new Answer(code).Raise(EventCode.ADD_EMPIRE_TO_PRESTIGE, new Dictionary<ParameterCode, object>
					{
						{ ParameterCode.OBJECT_ID, PlayerId },
						{ ParameterCode.PRESTIGE, prestige },
					});
				case OperationCode.AcquireUnit:
					return AddUnits(code, GetNumber(parameters, ParameterCode.StationId), (UnitType)GetNumber(parameters, ParameterCode.UnitType), GetNumber(parameters, ParameterCode.DeploymentCount));
				case OperationCode.AdminGiveCardToPlayer:
				case OperationCode.AdminRemoveCardFromPlayer:
					return GiveCard(code, parameters);
				case OperationCode.AdminCreateStation:
					return CreateStation(parameters);
				case OperationCode.AdminToggleRude:
					return MarkRude(parameters);
				case OperationCode.SendAdminAnnouncement:
					// Every joined client shows the announcement.
					Push(EventCode.ADMIN_MESSAGE_SENT, new Dictionary<ParameterCode, object> { { ParameterCode.AdminMessage, Get<string>(parameters, ParameterCode.AdminMessage) ?? string.Empty } });
					return new Answer(code);
				default:
					return RunCommand(Get<string>(parameters, ParameterCode.CommandText) ?? Get<string>(parameters, ParameterCode.StringParam));
			}
		}

		/// <summary>
		/// Adds the resources to the station's store, or sets the store to them; a store never goes
		/// below nothing.
		/// </summary>
		private Answer AddResources(OperationCode code, int stationId, DynamicResource? resources, bool set)
		{
			if (!StationIds.Contains(stationId) || !resources.HasValue)
			{
				return new Answer(code, ResponseCode.Failure, "Name a station of the player's and the resources.");
			}
			var store = set ? resources.Value : ResourcesOf(stationId) + resources.Value;
			if (!(store >= DynamicResource.None))
			{
				return new Answer(code, ResponseCode.Failure, "The station has not that much to take.");
			}

			SetResources(stationId, store);
			return new Answer(code).Raise(new StationResourcesUpdatedResponse { StationId = stationId, Resources = ResourcesOf(stationId) });
		}

		private static DynamicResource? ResourcesIn(Dictionary<byte, object> parameters, ParameterCode code)
		{
			object value;
			return parameters.TryGetValue((byte)code, out value) && value is DynamicResource ? (DynamicResource)value : (DynamicResource?)null;
		}

		/// <summary>
		/// Adds ships of the type to the station's garrison.
		/// </summary>
		private Answer AddUnits(OperationCode code, int stationId, UnitType type, int count)
		{
			if (!StationIds.Contains(stationId) || type == UnitType.None || !Enum.IsDefined(typeof(UnitType), type))
			{
				return new Answer(code, ResponseCode.Failure, "Name a station of the player's and a ship type.");
			}
			var docked = DockedAt(stationId, type);
			if (docked + count < 0)
			{
				return new Answer(code, ResponseCode.Failure, "There are not that many ships docked.");
			}

			GarrisonOf(stationId)[type] = docked + count;
			return new Answer(code).Raise(EventCode.GarrisonChanged, GarrisonCount(stationId, type));
		}

		/// <summary>
		/// Gives the player a card, or takes one of its cards away; the world keeps cards for its
		/// own player only.
		/// </summary>
		private Answer GiveCard(OperationCode code, Dictionary<byte, object> parameters)
		{
			var card = CardHandler.GetCardWithId(GetNumber(parameters, ParameterCode.CardId));
			if (GetNumber(parameters, ParameterCode.PlayerId) != PlayerId || card == null)
			{
				return new Answer(code, ResponseCode.Failure, "Name the player and a card.");
			}
			if (code == OperationCode.AdminGiveCardToPlayer)
			{
				Cards.AddCard(card);
				return new Answer(code).Raise(EventCode.ADD_CARDS, new Dictionary<ParameterCode, object> { { ParameterCode.CARD_ID, new[] { card.ID } } });
			}
			if (Cards.GetCardCount(card.ID) == 0)
			{
				return new Answer(code, ResponseCode.Failure, "The player has no such card.");
			}
			Cards.RemoveCard(card.ID);
			return new Answer(code).Raise(EventCode.REMOVE_CARDS, new Dictionary<ParameterCode, object> { { ParameterCode.CARD_ID, new[] { card.ID } } });
		}

		/// <summary>
		/// Builds the player a station on a hex where it has none, with an empty store.
		/// </summary>
		private Answer CreateStation(Dictionary<byte, object> parameters)
		{
			if (GetNumber(parameters, ParameterCode.PlayerId) != PlayerId || !IsPosition(parameters, ParameterCode.MapPosition)
				|| StationAt((HexIndex)parameters[(byte)ParameterCode.MapPosition]) >= 0)
			{
				return new Answer(OperationCode.AdminCreateStation, ResponseCode.Failure, "Name the player and a hex without a station of its.");
			}

			return new Answer(OperationCode.AdminCreateStation).Raise(NewStationOn((HexIndex)parameters[(byte)ParameterCode.MapPosition]));
		}

		/// <summary>
		/// Marks another commander as rude, or no longer rude.
		/// </summary>
		private Answer MarkRude(Dictionary<byte, object> parameters)
		{
			var id = (short)GetNumber(parameters, ParameterCode.PlayerId);
			var commander = id == PlayerId ? null : PlayerWithId(id);
			object rude;
			if (commander == null || !parameters.TryGetValue((byte)ParameterCode.PlayerRudeness, out rude) || !(rude is bool))
			{
				return new Answer(OperationCode.AdminToggleRude, ResponseCode.Failure, "Name another commander and whether it is rude.");
			}

			commander.SetRude((bool)rude);
			return new Answer(OperationCode.AdminToggleRude).Raise(EventCode.MARK_PLAYER_AS_RUDE, new Dictionary<ParameterCode, object>
			{
				{ ParameterCode.OBJECT_ID, id },
				{ ParameterCode.TRUTH, (bool)rude },
			});
		}

		/// <summary>
		/// The text commands the stand-in keeps: "fillcoffers STATION" fills the station's store of
		/// metals, gases and crystals to its capacity, "gimmeunits STATION TYPE COUNT" docks ships
		/// there.
		/// </summary>
		private Answer RunCommand(string text)
		{
			var words = (text ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int stationId;
			UnitType type;
			int count;
			if (words.Length == 2 && words[0] == "fillcoffers" && int.TryParse(words[1], out stationId) && StationIds.Contains(stationId))
			{
				var capacity = NewStation(stationId).ResourceHandler.Capacity;
				return AddResources(OperationCode.Command, stationId, new DynamicResource(ResourcesOf(stationId).Deuterium, capacity, capacity, capacity), true);
			}
			if (words.Length == 4 && words[0] == "gimmeunits" && int.TryParse(words[1], out stationId)
				&& Enum.TryParse(words[2], out type) && int.TryParse(words[3], out count))
			{
				return AddUnits(OperationCode.Command, stationId, type, count);
			}
			return new Answer(OperationCode.Command, ResponseCode.NotProcessed, "The stand-in server does not keep the command \"" + text + "\".");
		}
	}
}
