// Part of the game-server stand-in: the small world it answers from, built with the library's
// own types. One human account that has no commander until it creates one (AddPlayer), and, once
// it has, its empire, a capital station and a fleet on the map; beside it one sector with two
// zones and the avatars on offer, and its rules files, whose header it sends the account when it
// first enters. It answers the login (EnterGame, AddPlayer, JoinGame), the seven
// requests the join sends and WorldLoadComplete, and a few of the panels' requests; the panels'
// fleet, station, shipyard, freight and notification requests are answered in WorldPanels.cs.
// Every other operation comes back NotProcessed, since the stand-in keeps no game rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ExitGames.Client.Photon;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Photon.SocketServer.Rpc;
using Prosper;
using Prosper.Attributes;
using Prosper.Board;
using Prosper.Commons;
using Prosper.Commons.Entities;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne.Commons.ClientObjects.Players;
using Starborne.Commons.Entities;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Managers;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses;
using Starborne.GameRules;
using Starborne.Players;
using Starborne.Shared.Commons.Entities.Events;
using Starborne.Shared.Commons.Responses.Attributes;

namespace GameServerStandIn
{
	/// <summary>
	/// One response the world gives: the operation it answers, its result and its parameters.
	/// </summary>
	public class Answer
	{
		public Answer(OperationCode code, ResponseCode responseCode = ResponseCode.OK, string debugMessage = null)
		{
			Code = code;
			ResponseCode = responseCode;
			DebugMessage = debugMessage;
			Parameters = new Dictionary<byte, object>();
		}

		public OperationCode Code { get; private set; }

		public ResponseCode ResponseCode { get; private set; }

		public string DebugMessage { get; private set; }

		public Dictionary<byte, object> Parameters { get; private set; }

		public Answer With(ParameterCode code, object value)
		{
			Parameters[(byte)code] = value;
			return this;
		}

		public Answer With(byte code, object value)
		{
			Parameters[code] = value;
			return this;
		}

		/// <summary>
		/// The events the answer raises, sent after its response.
		/// </summary>
		public List<EventData> Events { get; } = new List<EventData>();

		public Answer Raise(EventCode code, Dictionary<ParameterCode, object> parameters)
		{
			Events.Add(new EventData
			{
				Code = (byte)code,
				Parameters = parameters.ToDictionary(pair => (byte)pair.Key, pair => pair.Value)
			});
			return this;
		}

		/// <summary>
		/// Raises a typed event: its code from the class's EventCode attribute, a parameter per
		/// property marked with DataMember.
		/// </summary>
		public Answer Raise(AEventResponse response)
		{
			var type = response.GetType();
			var code = (EventCodeAttribute)Attribute.GetCustomAttribute(type, typeof(EventCodeAttribute));
			var parameters = new Dictionary<byte, object>();
			foreach (var property in type.GetProperties())
			{
				var member = (DataMemberAttribute)Attribute.GetCustomAttribute(property, typeof(DataMemberAttribute));
				if (member != null)
				{
					parameters[member.Code] = property.GetValue(response);
				}
			}
			Events.Add(new EventData { Code = code.Code, Parameters = parameters });
			return this;
		}
	}

	/// <summary>
	/// The world the stand-in serves. Each answer builds fresh objects, so the client never holds
	/// the world's own.
	/// </summary>
	public partial class World
	{
		public const short PlayerId = 1;
		public const int EmpireId = 1;
		public const int StationId = 1;
		public const int FleetId = 1;

		/// <summary>
		/// EnterGameResponse's parameter codes for the sector and the avatars on offer.
		/// </summary>
		private const byte SectorInfoCode = 0;
		private const byte AvatarGroupsCode = 21;

		/// <summary>
		/// The names already taken on this server: those its commanders bear.
		/// </summary>
		public IEnumerable<string> TakenNames
		{
			get { return _commanders.Select(commander => commander.Name).Concat(HasPlayer ? new[] { PlayerName } : new string[0]); }
		}

		public readonly Dictionary<string, string> AvatarGroupIdByAssetId = new Dictionary<string, string>
		{
			{ "avatar_01", "default" },
			{ "avatar_02", "default" },
		};

		public World()
		{
			StationPosition = new HexIndex(0, 0);
			StationResources = new DynamicResource(5000, 5000, 5000, 5000);
		}

		/// <summary>
		/// The account's commander name; null until it has created one.
		/// </summary>
		public string PlayerName { get; set; }

		public string AvatarImageId { get; set; }

		public int ZoneId { get; set; }

		public HexIndex StationPosition { get; set; }

		/// <summary>
		/// The id the rules header names this server by; the client keeps its copies of the rules
		/// files under it.
		/// </summary>
		public Guid ServerId { get; set; } = new Guid(1, 0, 0, new byte[8]);

		/// <summary>
		/// The server's rules files, one per file type named by the file; the client fetches them
		/// from their file URLs. By default the rules shipped with the client stand for them.
		/// </summary>
		public string RulesFolder { get; set; } = Path.Combine(UnityEngine.Application.streamingAssetsPath, "Rules");

		/// <summary>
		/// Whether the account was sent the rules header. It is sent when the account first enters
		/// (FileHeaderUpdated); the client keeps its copies of the files across later entries,
		/// since a header makes it delete and fetch them anew.
		/// </summary>
		private bool _rulesHeaderSent;

		/// <summary>
		/// The preferences each player saved last (SavePlayerPreferences), by player id.
		/// </summary>
		private readonly Dictionary<short, PlayerPreferences> _preferencesByPlayer = new Dictionary<short, PlayerPreferences>();

		/// <summary>
		/// The server lets no one in (down for maintenance): EnterGame is refused.
		/// </summary>
		public bool Closed { get; set; }

		public bool HasPlayer
		{
			get { return PlayerName != null; }
		}

		/// <summary>
		/// Gives the account a commander, its capital on the zone's first starting location, as AddPlayer does.
		/// </summary>
		public void CreatePlayer(string name, int zoneId = 1, string avatarImageId = "avatar_01")
		{
			PlayerName = name;
			ZoneId = zoneId;
			AvatarImageId = avatarImageId;
			StationPosition = StartingLocations(zoneId).First();
		}

		public SectorInfo Sector()
		{
			return new SectorInfo { Zones = MapZones() };
		}

		public IEnumerable<Answer> Answer(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			switch (code)
			{
				case OperationCode.EnterGame:
					// The client says whether it enters as a game master.
					object admin;
					session.GameMaster = parameters.TryGetValue((byte)ParameterCode.PlayerIsAdmin, out admin) && admin is bool && (bool)admin;
					return new[] { EnterGame(session) };
				case OperationCode.AddPlayer:
					return new[] { AddPlayer(session, parameters) };
				case OperationCode.LeaveStation:
					// After a commander is created the client leaves the creation screen; the
					// server then lets it in as it does at EnterGame.
					return session.Entered || !HasPlayer
						? new[] { new Answer(code) }
						: new[] { new Answer(code), EnterGame(session) };
				case OperationCode.JoinGame:
					return new[] { JoinGame(session) };
				case OperationCode.ClaimDrop:
					return new[] { DropClaim(parameters) };
				case OperationCode.GetAvatarImagesPermitted:
					return new[] { new Answer(code).With(AvatarGroupsCode, new Dictionary<string, string>(AvatarGroupIdByAssetId)) };
				case OperationCode.RequestStartOperationData:
				case OperationCode.RequestFormationData:
				case OperationCode.RequestOwnUnitData:
				case OperationCode.RequestSpawnpackage:
				case OperationCode.RequestBattleInfo:
				case OperationCode.RequestTradeInformation:
				case OperationCode.RequestLeaderbordData:
				case OperationCode.WorldLoadComplete:
					return new[] { session.Joined ? WorldData(session, code) : new Answer(code, ResponseCode.PlayerHasNotJoined, "Join the game first.") };
				case OperationCode.SavePlayerPreferences:
					// Kept for the player, and sent back at its next join.
					object preferences;
					if (!session.Joined || !parameters.TryGetValue((byte)ParameterCode.PlayerPreferences, out preferences) || !(preferences is PlayerPreferences))
					{
						return new[] { new Answer(code, ResponseCode.Failure, "Join the game and send the preferences.") };
					}
					_preferencesByPlayer[session.PlayerId] = (PlayerPreferences)preferences;
					return new[] { new Answer(code) };
				case OperationCode.RequestCurrentTime:
				case OperationCode.CHAT_MESSAGE:
				case OperationCode.ChatMessage:
					return new[] { new Answer(code) };
				case OperationCode.GetCommanderPackUsed:
					var pack = CommanderPackUsed();
					return new[] { pack == null ? new Answer(code, ResponseCode.Failure, "The account has no commander pack.") : new Answer(code).With(ParameterCode.CommanderPackUsed, pack) };
				default:
					return AnswerPanel(session, code, parameters)
						?? AnswerSocial(session, code, parameters)
						?? AnswerInventory(session, code, parameters)
						?? AnswerAdmin(session, code, parameters)
						?? new[] { new Answer(code, ResponseCode.NotProcessed, "The stand-in server does not keep " + code + ".") };
			}
		}

		private Answer EnterGame(Session session)
		{
			if (Closed)
			{
				return new Answer(OperationCode.EnterGame, ResponseCode.TempUnavailable, "The server is down for maintenance.");
			}
			if (!HasPlayer)
			{
				return new Answer(OperationCode.EnterGame, ResponseCode.CreatePlayer)
					.With(SectorInfoCode, Sector())
					.With(AvatarGroupsCode, new Dictionary<string, string>(AvatarGroupIdByAssetId));
			}
			session.Entered = true;
			session.PlayerId = PlayerId;
			var answer = new Answer(OperationCode.EnterGame);
			if (!_rulesHeaderSent)
			{
				_rulesHeaderSent = true;
				answer.Raise(EventCode.FileHeaderUpdated, new Dictionary<ParameterCode, object> { { ParameterCode.RulesetHeader, RulesHeader() } });
			}
			return answer;
		}

		/// <summary>
		/// The header of the rules files: each file's type, URL and MD5 hash.
		/// </summary>
		public RulesetHeader RulesHeader()
		{
			var header = new RulesetHeader(ServerId);
			foreach (var path in Directory.GetFiles(RulesFolder, "*.json"))
			{
				var type = (JsonFileType)Enum.Parse(typeof(JsonFileType), Path.GetFileNameWithoutExtension(path));
				using (var md5 = MD5.Create())
				using (var stream = File.OpenRead(path))
				{
					var hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
					header.Files[type] = new JsonFileInfo(type, new Uri(Path.GetFullPath(path)).AbsoluteUri, hash);
				}
			}
			return header;
		}

		private Answer AddPlayer(Session session, Dictionary<byte, object> parameters)
		{
			object value;
			parameters.TryGetValue((byte)ParameterCode.DisplayName, out value);
			var name = value as string;
			parameters.TryGetValue((byte)ParameterCode.ZoneId, out value);
			var zoneId = value is int ? (int)value : 0;
			parameters.TryGetValue((byte)ParameterCode.ProfileImageId, out value);
			var avatar = value as string;

			if (HasPlayer)
			{
				return new Answer(OperationCode.AddPlayer, ResponseCode.Failure, "This account already has a commander.");
			}
			if (name == null || name.Length < 3 || name.Length > 15)
			{
				return new Answer(OperationCode.AddPlayer, ResponseCode.Display_name_invalid_length, "A name has 3 to 15 characters.");
			}
			if (TakenNames.Any(taken => string.Equals(taken, name, StringComparison.OrdinalIgnoreCase)))
			{
				return new Answer(OperationCode.AddPlayer, ResponseCode.PlayerNameTaken, "Display name is taken.");
			}
			// The panel's "Random sector" row sends -1: the zone with the most room.
			if (zoneId == -1)
			{
				zoneId = Sector().Zones.OrderByDescending(zone => zone.PlayerCapacity - zone.PlayerCount).First().ZoneId;
			}
			if (Sector().Zones.All(zone => zone.ZoneId != zoneId))
			{
				return new Answer(OperationCode.AddPlayer, ResponseCode.Failure, "No such zone.");
			}
			if (avatar != null && !AvatarGroupIdByAssetId.ContainsKey(avatar))
			{
				return new Answer(OperationCode.AddPlayer, ResponseCode.Display_picture_invalid, "No such avatar.");
			}

			CreatePlayer(name, zoneId, avatar ?? AvatarGroupIdByAssetId.Keys.First());
			return new Answer(OperationCode.AddPlayer);
		}

		private Answer JoinGame(Session session)
		{
			if (!session.Entered)
			{
				return new Answer(OperationCode.JoinGame, ResponseCode.PlayerHasNotJoined, "Enter the game first.");
			}
			session.Joined = true;
			// A joined client hears what the world does for its player from then on.
			if (!_heardFrom.Contains(session))
			{
				_heardFrom.Add(session);
			}
			return new Answer(OperationCode.JoinGame)
				.With(ParameterCode.MY_PLAYER_ID, PlayerId)
				.With(ParameterCode.PLAYER_PREFERENCES_PARAM, _preferencesByPlayer.GetValueOrDefault(PlayerId) ?? new PlayerPreferences(PlayerId));
		}

		/// <summary>
		/// The join's data, a part per request; each key comes once in the whole join.
		/// </summary>
		private Answer WorldData(Session session, OperationCode code)
		{
			var answer = new Answer(code);
			switch (code)
			{
				case OperationCode.RequestStartOperationData:
					// A game master's session plays its commander as an admin.
					var player = NewPlayer(session.GameMaster);
					return answer
						.With(ParameterCode.PlayerData, player)
						.With(ParameterCode.PlayersDatabase, new[] { player }.Concat(Commanders).ToArray())
						.With(ParameterCode.EmpiresDatabase, new[] { NewEmpire() }.Concat(Commanders.Select(NewEmpireOf)).ToArray());
				case OperationCode.RequestFormationData:
					return answer.With(ParameterCode.FleetDeployData, new int[0]);
				case OperationCode.RequestOwnUnitData:
					var fleets = FleetIds.Select(id => NewFleet(id)).ToArray();
					return answer
						.With(ParameterCode.Fleet, fleets)
						.With(ParameterCode.FleetsDatabase, FleetIds.Concat(_visitingFleets).Select(id => NewFleet(id)).ToArray());
				case OperationCode.RequestSpawnpackage:
					return answer
						.With(ParameterCode.IntermediateDataPackage, true)
						.With(ParameterCode.OutpostsDatabase, StationIds.Concat(_foreignStations.Keys).Select(id => NewStation(id)).ToArray())
						.With(ParameterCode.BuildingEvents, _buildingEvents.Values.ToArray())
						.With(ParameterCode.UnaffliatedOutposts, _tradePosts.Keys.Concat(_outposts.Keys).Select(NewOutpost).ToArray())
						.With(ParameterCode.ClaimsDatabase, Claims())
						.With(ParameterCode.AlliancesDatabase, Alliances.Select(Copy).ToArray());
				case OperationCode.RequestBattleInfo:
					return answer.With(ParameterCode.Conflicts, new int[0]);
				case OperationCode.RequestTradeInformation:
					return answer.With(ParameterCode.Trades, new int[0]);
				case OperationCode.RequestLeaderbordData:
					return answer.With(ParameterCode.LeaderboardData, new int[0]);
				case OperationCode.WorldLoadComplete:
					return GameEventsKnown(answer);
				default:
					return answer;
			}
		}

		public Player NewPlayer(bool isAdmin = false)
		{
			// The player's cards and prestige, the cards on a copy of the world's inventory.
			var player = new Player(Guid.Empty, PlayerName, isAdmin, AvatarImageId) { Id = PlayerId, Prestige = Prestige, Inventory = BsonSerializer.Deserialize<Prosper.Inventory.CardInventory>(Cards.ToBsonDocument()) };
			_hexesDropped.ForEach(player.DropClaim);
			return player;
		}

		public Empire NewEmpire()
		{
			var empire = new Empire(PlayerId) { Id = EmpireId };
			empire.SetCapital(NewStation(CapitalId));
			empire.SetOperatives(Operatives);
			// The world's expansion points are the level its experience stands at.
			empire.LevelGenerator.SetXP(Starborne.Commons.Entities.LevelGenerator.LevelToXP(ExpansionPoints));
			// Its yield is the influence of its stations, as Empire.RecalculateInfluenceYield sums it.
			empire.LevelGenerator.SetYield(StationIds.Sum(id => NewStation(id).XpYield));
			return empire;
		}

		public Station NewStation()
		{
			var station = new Station(StationId, EmpireId, StationPosition, StationName ?? PlayerName + "'s Capital", RestrictionType.AlliesOnly,
				new StatModifiers(), null, LevelOf(StationId),
				new ResourceHandler(StationResources, new DynamicResource(100, 100, 100, 100), 10000));
			// The garrison names its station, as a new game's garrison does.
			station.SetGarrison(new UnitProducer(station));
			AttachKeptCards(station);
			ListBuildings(station, BuildingLevels);
			station.ConstructionRequests.AddRange(QueueOf(StationId));
			return station;
		}

		/// <summary>
		/// A fleet of ten light assault ships docked at the capital. Read from a document, as the
		/// server's store gives it, since the fleet constructor looks its owner up in the managers
		/// the client fills.
		/// </summary>
		public Fleet NewFleet()
		{
			return NewFleet(FleetId, UnitType.LightAssault, 10, "First Fleet");
		}

		public Fleet NewFleet(int id, UnitType type, int count, string name, short ownerId = PlayerId)
		{
			var document = new BsonDocument
			{
				{ "_id", id },
				{ "type", (int)type },
				{ "_sId", StationId },
				{ "count", count },
				{ "_n", name },
				{ "pId", (int)ownerId },
				{ "pos", HexIndex.Pack(StationPosition) },
			};
			return BsonSerializer.Deserialize<Fleet>(document);
		}
	}
}
