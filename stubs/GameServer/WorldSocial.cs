// Part of the game-server stand-in: the alliance, mail and report, and ranking and achievement requests its World answers.
// Beside the account's commander the world keeps other commanders (AddCommander), who play no
// client: what they do is done through the World's members (AcceptInvitation, InviteToAlliance),
// and the clients the world has heard from (each joined client) hear of it by events. Answers
// carry copies of the world's objects.
// Alliances: created with a leader role holding every permission and a default member role;
// members invite commanders (and take invitations back), the invited accept; the account's
// invitations are listed and answered; members leave or are expelled, and the leader disbands.
// Commanders apply to open alliances (ApplyToAlliance), and members who may accept players answer
// the applications. Members with the permission the library names for each create, change and
// remove roles, give members roles, set the description and message of the day, set relations
// toward other alliances (the setter's alone), colour other alliances and open or close the
// alliance; the leader hands the leader role on. Any commander reads an alliance's profile and
// member list.
// Mail: sent to commanders by name, one message per recipient; the inbox is listed by type, a page
// at a time, newest first (the System filter lists every type); a message is read whole.
// Rankings: the stand-in counts no scores; they are set on the world (EmpireScores,
// AllianceScores), and a ranking lists empires or alliances by the asked category, highest first,
// a page at a time (page -1 is the page holding the asker's own row).
// Achievements: the stand-in follows no triggers; an achievement is completed through the World
// (CompleteAchievement), from the definitions the rules hold. Claiming a completed achievement's
// reward pays what it holds: its resources to the capital's store and its ships to the capital's
// garrison, its prestige and cards to the player.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.ClientObjects.Alliances;
using Prosper.ClientObjects.Rankings;
using Prosper.Commons.Entities.Messages;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using Prosper.Messages;
using Starborne.Achievements;
using Starborne.Commons.ClientObjects.Alliances;
using Starborne.Commons.ClientObjects.Rankings;
using Starborne.Commons.Networking;
using Starborne.Commons.Rankings;
using Starborne.Commons.Responses.Stations;
using Starborne.Shared.Commons.Entities.Alliances;

namespace GameServerStandIn
{
	public partial class World
	{
		public const int LeaderRoleId = 1;
		public const int MemberRoleId = 2;

		private readonly List<Player> _commanders = new List<Player>();
		private readonly Dictionary<int, Alliance> _alliances = new Dictionary<int, Alliance>();
		private readonly List<AllianceInvitation> _invitations = new List<AllianceInvitation>();
		private readonly List<Session> _heardFrom = new List<Session>();
		private int _nextAllianceId = 1;
		private int _nextInvitationId = 1;
		private readonly Dictionary<AbstractMessage, short> _recipientByMessage = new Dictionary<AbstractMessage, short>();
		private int _nextMessageId = 1;
		private readonly List<PlayerAchievement> _achievements = new List<PlayerAchievement>();

		/// <summary>
		/// The commanders beside the account's, as fresh objects.
		/// </summary>
		public IEnumerable<Player> Commanders
		{
			get { return _commanders.Select(commander => new Player(Guid.Empty, commander.Name, false, commander.AvatarImageId) { Id = commander.Id }).ToList(); }
		}

		public IEnumerable<Alliance> Alliances
		{
			get { return _alliances.Values; }
		}

		public IEnumerable<AllianceInvitation> Invitations
		{
			get { return _invitations; }
		}

		/// <summary>
		/// Adds a commander beside the account's, with the next player id.
		/// </summary>
		public Player AddCommander(string name)
		{
			var commander = new Player(Guid.Empty, name, false, AvatarGroupIdByAssetId.Keys.First()) { Id = (short)(PlayerId + 1 + _commanders.Count) };
			_commanders.Add(commander);
			return commander;
		}

		/// <summary>
		/// A commander's empire, numbered as its player.
		/// </summary>
		public Empire NewEmpireOf(Player commander)
		{
			return new Empire(commander.Id) { Id = commander.Id };
		}

		/// <summary>
		/// The scores each empire and each alliance has in the ranking categories, by its id; a
		/// score not set is 0.
		/// </summary>
		public readonly Dictionary<int, Dictionary<RankingCategory, int>> EmpireScores = new Dictionary<int, Dictionary<RankingCategory, int>>();
		public readonly Dictionary<int, Dictionary<RankingCategory, int>> AllianceScores = new Dictionary<int, Dictionary<RankingCategory, int>>();

		/// <summary>
		/// The messages each player has received, by message.
		/// </summary>
		public IDictionary<AbstractMessage, short> RecipientByMessage
		{
			get { return _recipientByMessage; }
		}

		private Player PlayerWithId(short id)
		{
			return id == PlayerId && HasPlayer ? NewPlayer() : _commanders.FirstOrDefault(commander => commander.Id == id);
		}

		public Alliance AllianceOf(short playerId)
		{
			return _alliances.Values.FirstOrDefault(alliance => alliance.HasPlayer(playerId));
		}

		/// <summary>
		/// The social panels' requests; null for an operation the stand-in does not keep.
		/// </summary>
		private IEnumerable<Answer> AnswerSocial(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			if (!_heardFrom.Contains(session))
			{
				_heardFrom.Add(session);
			}
			switch (code)
			{
				case OperationCode.CreateAlliance:
					// The alliance panel shows the alliance founded when it hears the alliance changed.
					var founded = AnswerAlliance(session, code, parameters);
					return founded.ResponseCode == ResponseCode.OK ? new[] { founded, new Answer(OperationCode.UpdateAlliance) } : new[] { founded };
				case OperationCode.InvitePlayerToAlliance:
				case OperationCode.GetInvites:
				case OperationCode.GetRecruitmentInvites:
				case OperationCode.RespondToInvitation:
				case OperationCode.CancelInvitation:
				case OperationCode.LeaveAlliance:
				case OperationCode.KickMemberFromAlliance:
				case OperationCode.DisbandAlliance:
					return new[] { AnswerAlliance(session, code, parameters) };
				case OperationCode.ApplyToAlliance:
				case OperationCode.RespondToAllianceApplication:
				case OperationCode.CreateAllianceRole:
				case OperationCode.UpdateAllianceRole:
				case OperationCode.DeleteAllianceRole:
				case OperationCode.SetAllianceMemberRole:
				case OperationCode.PromoteAllianceMember:
				case OperationCode.SetAllianceDescription:
				case OperationCode.SetAllianceMotd:
				case OperationCode.AllianceProfile:
				case OperationCode.FindAllianceMembers:
				case OperationCode.SetAllianceRelationWith:
				case OperationCode.RemoveRelationWithAlliance:
				case OperationCode.SetTargetAllianceColor:
				case OperationCode.ToggleAllianceAvailability:
					return new[] { ManageAlliance(session, code, parameters, AllianceOf(session.PlayerId)) };
				case OperationCode.CreateMail:
					return new[] { CreateMail(session, Parameter<string[]>(parameters, ParameterCode.MessageRecipientNames), Parameter<string>(parameters, ParameterCode.Subject), Parameter<string>(parameters, ParameterCode.Message)) };
				case OperationCode.MessageCollectionRequest:
					return new[] { MessagePage(session, Convert.ToByte(Parameter<object>(parameters, ParameterCode.MessageFilter)), Parameter<int>(parameters, ParameterCode.MessageAmount), Parameter<int>(parameters, ParameterCode.MessagePage)) };
				case OperationCode.MessageRead:
					return new[] { ReadMessage(session, Parameter<int>(parameters, ParameterCode.MessageId)) };
				case OperationCode.ClaimAchievementReward:
					return new[] { ClaimAchievementReward(session, Parameter<int>(parameters, ParameterCode.StationId), Parameter<short>(parameters, ParameterCode.AchievementId)) };
				case OperationCode.GetRankings:
					return new[] { Rankings(session, (RankingType)Convert.ToByte(Parameter<object>(parameters, ParameterCode.TYPE)), (RankingCategory)Convert.ToByte(Parameter<object>(parameters, ParameterCode.CATEGORY)),
						Parameter<int>(parameters, ParameterCode.PAGE), Parameter<int>(parameters, ParameterCode.ITEMS_PER_PAGE)) };
				default:
					return null;
			}
		}

		private Answer AnswerAlliance(Session session, OperationCode code, Dictionary<byte, object> parameters)
		{
			var alliance = AllianceOf(session.PlayerId);
			switch (code)
			{
				case OperationCode.CreateAlliance:
					return CreateAlliance(session, Parameter<string>(parameters, ParameterCode.AllianceName), alliance);
				case OperationCode.InvitePlayerToAlliance:
					return Invite(session.PlayerId, Parameter<short>(parameters, ParameterCode.PlayerId), alliance);
				case OperationCode.GetInvites:
					return new Answer(code).With(ParameterCode.AllianceInvitations,
						Fresh(new AllianceInvitePacket { Invites = _invitations.Where(invitation => invitation.InviteeId == session.PlayerId).ToList() }));
				case OperationCode.GetRecruitmentInvites:
					return new Answer(code).With(ParameterCode.AllianceInvitations,
						Fresh(new AllianceInvitePacket { Invites = _invitations.Where(invitation => alliance != null && invitation.AllianceId == alliance.Id).ToList() }));
				case OperationCode.CancelInvitation:
					return CancelInvitation(session, Parameter<short>(parameters, ParameterCode.PlayerId), alliance);
				case OperationCode.LeaveAlliance:
					return Leave(session, alliance);
				case OperationCode.KickMemberFromAlliance:
					return Expel(session, Parameter<short>(parameters, ParameterCode.PlayerID), alliance);
				case OperationCode.DisbandAlliance:
					return Disband(session, alliance);
				default:
					return RespondToInvitation(session, Parameter<int>(parameters, ParameterCode.InvitationId), Parameter<bool>(parameters, ParameterCode.Boolean), alliance);
			}
		}

		private Answer CancelInvitation(Session session, short inviteeId, Alliance alliance)
		{
			var invitation = _invitations.FirstOrDefault(i => alliance != null && i.AllianceId == alliance.Id && i.InviteeId == inviteeId);
			if (invitation == null || !alliance.HasPlayerPermission(PlayerWithId(session.PlayerId), AllianceMemberPermission.RevokeInvitation))
			{
				return new Answer(OperationCode.CancelInvitation, ResponseCode.Failure, "No such invitation of yours.");
			}
			_invitations.Remove(invitation);
			return new Answer(OperationCode.CancelInvitation)
				.With(ParameterCode.AllianceId, alliance.Id)
				.With(ParameterCode.PlayerId, inviteeId);
		}

		/// <summary>
		/// A member other than the leader leaves; the answer carries the alliance as it is left.
		/// </summary>
		private Answer Leave(Session session, Alliance alliance)
		{
			if (alliance == null || alliance.GetLeader().PlayerId == session.PlayerId)
			{
				return new Answer(OperationCode.LeaveAlliance, ResponseCode.Failure, "The leader disbands the alliance instead.")
					.With(ParameterCode.AllianceData, alliance == null ? new Alliance() : Copy(alliance));
			}
			return RemoveMember(OperationCode.LeaveAlliance, session.PlayerId, alliance).With(ParameterCode.AllianceData, Copy(alliance));
		}

		private Answer Expel(Session session, short playerId, Alliance alliance)
		{
			if (alliance == null || !alliance.HasPlayer(playerId) || alliance.GetLeader().PlayerId == playerId
				|| !alliance.HasPlayerPermission(PlayerWithId(session.PlayerId), AllianceMemberPermission.CanKickPlayers))
			{
				return new Answer(OperationCode.KickMemberFromAlliance, ResponseCode.Failure, "You may not expel that member.");
			}
			return RemoveMember(OperationCode.KickMemberFromAlliance, playerId, alliance);
		}

		private Answer RemoveMember(OperationCode code, short playerId, Alliance alliance)
		{
			alliance.RemoveMember(alliance.Members.Single(member => member.PlayerId == playerId));
			return new Answer(code)
				.Raise(EventCode.RemovedAllianceMember, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.PlayerID, playerId } });
		}

		private Answer Disband(Session session, Alliance alliance)
		{
			if (alliance == null || alliance.GetLeader().PlayerId != session.PlayerId)
			{
				return new Answer(OperationCode.DisbandAlliance, ResponseCode.Failure, "Only the leader disbands the alliance.");
			}
			_alliances.Remove(alliance.Id);
			_invitations.RemoveAll(invitation => invitation.AllianceId == alliance.Id);
			return new Answer(OperationCode.DisbandAlliance)
				.Raise(EventCode.AllianceRemoved, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id } });
		}

		/// <summary>
		/// The alliance's own management: applications, roles, profile texts, the member list,
		/// relations, colours and availability. Each change needs the permission the library names
		/// for it; the asker's client hears of it by the event its handlers read.
		/// </summary>
		private Answer ManageAlliance(Session session, OperationCode code, Dictionary<byte, object> parameters, Alliance alliance)
		{
			switch (code)
			{
				case OperationCode.ApplyToAlliance:
					return ApplyTo(session.PlayerId, Parameter<int>(parameters, ParameterCode.AllianceID));
				case OperationCode.AllianceProfile:
					return Profile(session, Parameter<int>(parameters, ParameterCode.TargetAllianceId));
				case OperationCode.FindAllianceMembers:
					return MemberList(Parameter<int>(parameters, ParameterCode.AllianceId));
			}
			if (alliance == null)
			{
				return new Answer(code, ResponseCode.Failure, "You are in no alliance.");
			}
			var asker = PlayerWithId(session.PlayerId);
			switch (code)
			{
				case OperationCode.RespondToAllianceApplication:
					return RespondToApplication(alliance, asker, Parameter<short>(parameters, ParameterCode.PlayerID), Parameter<bool>(parameters, ParameterCode.IsAccepted));
				case OperationCode.CreateAllianceRole:
					return CreateRole(alliance, asker, Parameter<string>(parameters, ParameterCode.Name));
				case OperationCode.UpdateAllianceRole:
					return UpdateRole(alliance, asker, Parameter<AllianceRole>(parameters, ParameterCode.AllianceRoles), Parameter<bool>(parameters, ParameterCode.Result));
				case OperationCode.DeleteAllianceRole:
					return DeleteRole(alliance, asker, Parameter<int>(parameters, ParameterCode.AllianceRoleId), Parameter<int>(parameters, ParameterCode.AllianceRoleId1));
				case OperationCode.SetAllianceMemberRole:
					return SetMemberRole(alliance, asker, Parameter<short>(parameters, ParameterCode.PlayerID), Parameter<int>(parameters, ParameterCode.AllianceRoleID));
				case OperationCode.PromoteAllianceMember:
					return Promote(alliance, asker, Parameter<short>(parameters, ParameterCode.PlayerID));
				case OperationCode.SetAllianceDescription:
					if (!alliance.HasPlayerPermission(asker, AllianceMemberPermission.ManageProfile))
					{
						return new Answer(code, ResponseCode.Failure, "You may not edit the alliance's profile.");
					}
					alliance.SetLongDescription(Parameter<string>(parameters, ParameterCode.AllianceDescription) ?? string.Empty);
					return new Answer(code);
				case OperationCode.SetAllianceMotd:
					if (!alliance.HasPlayerPermission(asker, AllianceMemberPermission.EditMotd))
					{
						return new Answer(code, ResponseCode.Failure, "You may not edit the message of the day.");
					}
					alliance.SetMessageOfTheDay(Parameter<string>(parameters, ParameterCode.AllianceMotd) ?? string.Empty);
					// The chat shows the new message of the day in the alliance's channel.
					return new Answer(code).Raise(EventCode.ALLIANCE_DESCRIPTION_CHANGED, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceDescription, alliance.MessageOfTheDay } });
				case OperationCode.SetAllianceRelationWith:
				case OperationCode.RemoveRelationWithAlliance:
					return SetRelation(code, alliance, asker, Parameter<int>(parameters, ParameterCode.AllianceID),
						code == OperationCode.RemoveRelationWithAlliance ? AllianceRelationType.Neutral : (AllianceRelationType)Convert.ToInt32(Parameter<object>(parameters, ParameterCode.RelationshipChange)));
				case OperationCode.SetTargetAllianceColor:
					var otherId = Parameter<int>(parameters, ParameterCode.AllianceID);
					var colorId = Parameter<int>(parameters, ParameterCode.PrimaryColor);
					if (!alliance.HasPlayerPermission(asker, AllianceMemberPermission.SetTargetAllianceColor) || !_alliances.ContainsKey(otherId) || otherId == alliance.Id)
					{
						return new Answer(code, ResponseCode.Failure, "You may not colour that alliance.");
					}
					alliance.SetColorOf(otherId, colorId);
					// The event names the alliance coloured; the client records it on its own.
					return new Answer(code).Raise(EventCode.AllianceColorChanged, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, otherId }, { ParameterCode.PrimaryColor, colorId } });
				default:
					if (!alliance.HasPlayerPermission(asker, AllianceMemberPermission.EditRelationships))
					{
						return new Answer(code, ResponseCode.Failure, "You may not open or close the alliance.");
					}
					alliance.SetOpen(Parameter<bool>(parameters, ParameterCode.IsVisibleToEveryone));
					return new Answer(code).Raise(EventCode.AllianceAvailabilityChanged, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.IsVisibleToEveryone, alliance.IsOpen } });
			}
		}

		/// <summary>
		/// A commander in no alliance applies to an open alliance; the alliance's clients hear of
		/// the application.
		/// </summary>
		private Answer ApplyTo(short applicantId, int allianceId)
		{
			Alliance alliance;
			var applicant = PlayerWithId(applicantId);
			if (applicant == null || AllianceOf(applicantId) != null || !_alliances.TryGetValue(allianceId, out alliance) || !alliance.IsOpen
				|| alliance.GetApplications().Any(application => application.PlayerId == applicantId))
			{
				return new Answer(OperationCode.ApplyToAlliance, ResponseCode.Failure, "You cannot apply to that alliance.");
			}
			alliance.AddApplication(applicant);
			return new Answer(OperationCode.ApplyToAlliance)
				.Raise(EventCode.AddedAllianceApplication, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.PlayerID, applicantId } });
		}

		/// <summary>
		/// Another commander applies to an alliance, as ApplyToAlliance does; the clients the world
		/// has heard from hear of it.
		/// </summary>
		public void ApplyToAlliance(short commanderId, int allianceId)
		{
			var answer = ApplyTo(commanderId, allianceId);
			if (answer.ResponseCode != ResponseCode.OK)
			{
				throw new InvalidOperationException(answer.DebugMessage);
			}
			Push(answer);
		}

		/// <summary>
		/// A member who may accept players accepts or declines an application; the accepted
		/// applicant joins in the default role.
		/// </summary>
		private Answer RespondToApplication(Alliance alliance, Player asker, short applicantId, bool accepted)
		{
			var code = OperationCode.RespondToAllianceApplication;
			if (!alliance.HasPlayerPermission(asker, accepted ? AllianceMemberPermission.AcceptAlliancePlayer : AllianceMemberPermission.DeclineAlliancePlayer))
			{
				return new Answer(code, ResponseCode.Failure, "You may not answer applications.");
			}
			if (alliance.GetApplications().All(application => application.PlayerId != applicantId))
			{
				return new Answer(code, ResponseCode.Failure, "No such application.");
			}
			if (accepted && AllianceOf(applicantId) != null)
			{
				return new Answer(code, ResponseCode.Failure, "That commander is in an alliance already.");
			}

			alliance.RemoveApplicationFrom(PlayerWithId(applicantId));
			var answer = new Answer(code)
				.With(ParameterCode.PlayerID, applicantId)
				.With(ParameterCode.IsAccepted, accepted)
				.Raise(EventCode.RemovedAllianceApplication, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.PlayerID, applicantId } });
			if (accepted)
			{
				var member = Join(applicantId, alliance);
				answer.Raise(EventCode.AddedAllianceMember, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.MemberData, Copy(member) } });
			}
			return answer;
		}

		private Answer CreateRole(Alliance alliance, Player asker, string name)
		{
			if (!alliance.HasPlayerPermission(asker, AllianceMemberPermission.ManageRoles))
			{
				return new Answer(OperationCode.CreateAllianceRole, ResponseCode.Failure, "You may not manage roles.");
			}
			var role = new AllianceRole { Name = name ?? string.Empty };
			alliance.CreateRole(role);
			return new Answer(OperationCode.CreateAllianceRole)
				.Raise(EventCode.AllianceRoleCreated, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.AllianceRole, Fresh(role) } });
		}

		/// <summary>
		/// Renames a role and sets its permissions (a read-only role keeps its own), and makes it
		/// the default role if asked.
		/// </summary>
		private Answer UpdateRole(Alliance alliance, Player asker, AllianceRole edited, bool setAsDefault)
		{
			AllianceRole role;
			if (!alliance.HasPlayerPermission(asker, AllianceMemberPermission.ManageRoles) || edited == null || !alliance.Roles.TryGetValue(edited.Id, out role))
			{
				return new Answer(OperationCode.UpdateAllianceRole, ResponseCode.Failure, "You may not change that role.");
			}
			if (setAsDefault && (role.Id == alliance.LeaderRoleId || role.ReadOnly))
			{
				return new Answer(OperationCode.UpdateAllianceRole, ResponseCode.Failure, "That role cannot be the default.");
			}
			role.Name = edited.Name ?? string.Empty;
			role.Description = edited.Description;
			if (!role.ReadOnly)
			{
				role.Permissions = new Dictionary<AllianceMemberPermission, bool>(edited.Permissions);
			}
			if (setAsDefault)
			{
				alliance.DefaultRoleId = role.Id;
			}
			return new Answer(OperationCode.UpdateAllianceRole)
				.Raise(EventCode.AllianceRoleUpdated, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.AllianceRole, Fresh(role) }, { ParameterCode.IsDefaultRole, setAsDefault } });
		}

		/// <summary>
		/// Removes a role that is neither the leader's, the default nor read-only; its holders
		/// take the replacement role.
		/// </summary>
		private Answer DeleteRole(Alliance alliance, Player asker, int roleId, int replacementId)
		{
			AllianceRole role;
			if (!alliance.HasPlayerPermission(asker, AllianceMemberPermission.ManageRoles) || !alliance.Roles.TryGetValue(roleId, out role)
				|| role.ReadOnly || roleId == alliance.LeaderRoleId || roleId == alliance.DefaultRoleId
				|| replacementId == roleId || replacementId == alliance.LeaderRoleId || !alliance.Roles.ContainsKey(replacementId))
			{
				return new Answer(OperationCode.DeleteAllianceRole, ResponseCode.Failure, "You may not remove that role.");
			}
			foreach (var member in alliance.GetMembersWithRole(role).ToList())
			{
				alliance.SetRole(member, alliance.GetRole(replacementId));
			}
			alliance.RemoveRole(role);
			// The client reads the replacement role's id under PrimaryColor.
			return new Answer(OperationCode.DeleteAllianceRole)
				.Raise(EventCode.AllianceRoleDeleted, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.AllianceRoleID, roleId }, { ParameterCode.PrimaryColor, replacementId } });
		}

		/// <summary>
		/// Gives a member other than the leader a role other than the leader's.
		/// </summary>
		private Answer SetMemberRole(Alliance alliance, Player asker, short playerId, int roleId)
		{
			var member = alliance.Members.FirstOrDefault(m => m.PlayerId == playerId);
			if (!alliance.HasPlayerPermission(asker, AllianceMemberPermission.IsAllowedToSetRoles) || member == null || member.RoleId == alliance.LeaderRoleId
				|| roleId == alliance.LeaderRoleId || !alliance.Roles.ContainsKey(roleId))
			{
				return new Answer(OperationCode.SetAllianceMemberRole, ResponseCode.Failure, "You may not give that member that role.");
			}
			alliance.SetRole(member, alliance.GetRole(roleId));
			return new Answer(OperationCode.SetAllianceMemberRole).Raise(EventCode.AllianceMemberRoleChanged, RoleChange(alliance, member));
		}

		/// <summary>
		/// The leader hands the leader role to another member and takes the default role.
		/// </summary>
		private Answer Promote(Alliance alliance, Player asker, short playerId)
		{
			var leader = alliance.GetLeader();
			var member = alliance.Members.FirstOrDefault(m => m.PlayerId == playerId);
			if (leader == null || leader.PlayerId != asker.Id || member == null || member == leader)
			{
				return new Answer(OperationCode.PromoteAllianceMember, ResponseCode.Failure, "Only the leader promotes another member to leader.");
			}
			alliance.SetRole(leader, alliance.GetDefaultRole());
			alliance.SetRole(member, alliance.GetLeaderRole());
			return new Answer(OperationCode.PromoteAllianceMember)
				.Raise(EventCode.AllianceMemberRoleChanged, RoleChange(alliance, leader))
				.Raise(EventCode.AllianceMemberRoleChanged, RoleChange(alliance, member));
		}

		private static Dictionary<ParameterCode, object> RoleChange(Alliance alliance, AllianceMember member)
		{
			return new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.AllianceRoleID, member.RoleId }, { ParameterCode.PlayerID, member.PlayerId } };
		}

		/// <summary>
		/// An alliance's profile: its leader, texts, member count and its place among the alliances
		/// by points; the message of the day only for its own members.
		/// </summary>
		private Answer Profile(Session session, int allianceId)
		{
			Alliance alliance;
			if (!_alliances.TryGetValue(allianceId, out alliance))
			{
				return new Answer(OperationCode.AllianceProfile, ResponseCode.Failure, "No such alliance.");
			}
			Func<int, int> points = id =>
			{
				Dictionary<RankingCategory, int> byCategory;
				int value;
				return AllianceScores.TryGetValue(id, out byCategory) && byCategory.TryGetValue(RankingCategory.Points, out value) ? value : 0;
			};
			var rank = _alliances.Keys.OrderByDescending(points).ThenBy(id => id).ToList().IndexOf(allianceId) + 1;
			return new Answer(OperationCode.AllianceProfile)
				.With(ParameterCode.Body, new AllianceInfo(alliance, rank, _alliances.Count, alliance.HasPlayer(session.PlayerId)));
		}

		/// <summary>
		/// An alliance's members, with the roles they hold; a member is online while a client
		/// plays it.
		/// </summary>
		private Answer MemberList(int allianceId)
		{
			Alliance alliance;
			if (!_alliances.TryGetValue(allianceId, out alliance))
			{
				return new Answer(OperationCode.FindAllianceMembers, ResponseCode.Failure, "No such alliance.");
			}
			var members = alliance.Members.Select((member, place) => new AllianceMemberInfo
			{
				PlayerId = member.PlayerId,
				LastLogin = _heardFrom.Any(s => s.Peer.Connected && s.PlayerId == member.PlayerId) ? DateTime.UtcNow : default(DateTime),
				PlayerRank = place + 1,
				PlayerRoleId = member.RoleId
			}).ToArray();
			return new Answer(OperationCode.FindAllianceMembers)
				.With(ParameterCode.AllianceId, alliance.Id)
				.With(ParameterCode.AllianceMemberInfo, members)
				.With(ParameterCode.AllianceRoles, alliance.Roles.Values.Select(Fresh).ToArray());
		}

		/// <summary>
		/// Sets or ends the alliance's relation toward another; it is the setter's alone.
		/// </summary>
		private Answer SetRelation(OperationCode code, Alliance alliance, Player asker, int otherId, AllianceRelationType relation)
		{
			Alliance other;
			if (!alliance.HasPlayerPermission(asker, AllianceMemberPermission.SetDiplomaticRelationships) || !_alliances.TryGetValue(otherId, out other) || other == alliance)
			{
				return new Answer(code, ResponseCode.Failure, "You may not set a relation with that alliance.");
			}
			alliance.SetRelation(other, relation);
			return new Answer(code)
				.Raise(EventCode.AllianceRelationChanged, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.AllianceID2, other.Id }, { ParameterCode.RelationshipChange, relation } });
		}

		/// <summary>
		/// Sends the events of an answer to every client the world has heard from.
		/// </summary>
		private void Push(Answer answer)
		{
			foreach (var raised in answer.Events)
			{
				Push((EventCode)raised.Code, raised.Parameters.ToDictionary(pair => (ParameterCode)pair.Key, pair => pair.Value));
			}
		}

		/// <summary>
		/// A copy of one of the world's objects to answer with, made as the wire makes it, so the
		/// client never holds the world's own (alliances and members are copied member by member).
		/// </summary>
		private static T Fresh<T>(T value) where T : class
		{
			return (T)AObject.FromBytes(AObject.ToBytes(value));
		}

		/// <summary>
		/// A copy of one of the world's alliances to answer with.
		/// </summary>
		private Alliance Copy(Alliance alliance)
		{
			var copy = new Alliance(alliance.Name, alliance.LongDescription, alliance.IsOpen)
			{
				Id = alliance.Id,
				LeaderRoleId = alliance.LeaderRoleId,
				DefaultRoleId = alliance.DefaultRoleId
			};
			copy.SetMessageOfTheDay(alliance.MessageOfTheDay);
			foreach (var role in alliance.Roles.Values)
			{
				copy.Roles.Add(role.Id, new AllianceRole
				{
					Id = role.Id,
					Name = role.Name,
					Description = role.Description,
					ReadOnly = role.ReadOnly,
					Permissions = new Dictionary<AllianceMemberPermission, bool>(role.Permissions)
				});
			}
			foreach (var member in alliance.Members)
			{
				copy.AddMember(Copy(member));
			}
			foreach (var relation in alliance.Relations)
			{
				copy.Relations.Add(relation.Key, relation.Value);
			}
			foreach (var other in alliance.GetAllianceIdsWithColorSetting())
			{
				copy.SetColorOf(other, alliance.GetColorOf(other));
			}
			foreach (var hex in alliance.FlaggedHexes)
			{
				copy.AddFlag(hex);
			}
			return copy;
		}

		private AllianceMember Copy(AllianceMember member)
		{
			return new AllianceMember(PlayerWithId(member.PlayerId), member.RoleId, member.TimeJoined);
		}

		private static T Parameter<T>(Dictionary<byte, object> parameters, ParameterCode code)
		{
			object value;
			return parameters.TryGetValue((byte)code, out value) && value is T ? (T)value : default(T);
		}

		private Answer CreateAlliance(Session session, string name, Alliance current)
		{
			if (current != null)
			{
				return new Answer(OperationCode.CreateAlliance, ResponseCode.Failure, "You are already in an alliance.");
			}
			if (!StringValidationRules.AllianceNameIsValid(name))
			{
				return new Answer(OperationCode.CreateAlliance, ResponseCode.Failure, "The name must be 3 to 24 characters long.");
			}
			if (_alliances.Values.Any(other => string.Equals(other.Name, name, StringComparison.OrdinalIgnoreCase)))
			{
				return new Answer(OperationCode.CreateAlliance, ResponseCode.Failure, "An alliance of that name exists.");
			}

			var alliance = Found(session.PlayerId, name);
			return new Answer(OperationCode.CreateAlliance)
				.With(ParameterCode.AllianceData, Copy(alliance))
				.With(ParameterCode.MemberData, Copy(alliance.GetLeader()))
				.Raise(EventCode.AddedAlliances, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceData, new[] { Copy(alliance) } } })
				.Raise(EventCode.AddedAllianceMember, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.MemberData, Copy(alliance.GetLeader()) } });
		}

		/// <summary>
		/// Another commander founds an alliance; the clients the world has heard from hear of it.
		/// </summary>
		public Alliance FoundAlliance(short leaderId, string name)
		{
			var alliance = Found(leaderId, name);
			Push(EventCode.AddedAlliances, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceData, new[] { Copy(alliance) } } });
			return alliance;
		}

		/// <summary>
		/// Founds an alliance led by the player: a leader role with every permission, a member
		/// role that may chat.
		/// </summary>
		private Alliance Found(short leaderId, string name)
		{
			var alliance = new Alliance(name) { Id = _nextAllianceId++, LeaderRoleId = LeaderRoleId, DefaultRoleId = MemberRoleId };
			var leader = new AllianceRole { Id = LeaderRoleId, Name = "Leader", ReadOnly = true };
			foreach (AllianceMemberPermission permission in Enum.GetValues(typeof(AllianceMemberPermission)))
			{
				if (permission != AllianceMemberPermission.None)
				{
					leader.SetPermission(permission, true);
				}
			}
			var member = new AllianceRole { Id = MemberRoleId, Name = "Member" };
			member.SetPermission(AllianceMemberPermission.Chat, true);
			alliance.Roles.Add(leader.Id, leader);
			alliance.Roles.Add(member.Id, member);
			var founder = new AllianceMember(PlayerWithId(leaderId), LeaderRoleId);
			alliance.AddMember(founder);
			_alliances.Add(alliance.Id, alliance);
			return alliance;
		}

		/// <summary>
		/// A member who may invite invites a commander in no alliance; the clients of the invitee
		/// and of the alliance's members hear of the invitation.
		/// </summary>
		private Answer Invite(short inviterId, short inviteeId, Alliance alliance)
		{
			var invitee = PlayerWithId(inviteeId);
			if (alliance == null || !alliance.HasPlayerPermission(PlayerWithId(inviterId), AllianceMemberPermission.InvitePlayers))
			{
				return new Answer(OperationCode.InvitePlayerToAlliance, ResponseCode.Failure, "You may not invite to an alliance.");
			}
			if (invitee == null || AllianceOf(inviteeId) != null)
			{
				return new Answer(OperationCode.InvitePlayerToAlliance, ResponseCode.Failure, "That commander cannot be invited.");
			}
			if (_invitations.Any(invitation => invitation.InviteeId == inviteeId && invitation.AllianceId == alliance.Id))
			{
				return new Answer(OperationCode.InvitePlayerToAlliance, ResponseCode.Failure, "That commander is invited already.");
			}

			var invitation = new AllianceInvitation(alliance, PlayerWithId(inviterId), invitee) { Id = _nextInvitationId++ };
			_invitations.Add(invitation);
			foreach (var playerId in alliance.Members.Select(member => member.PlayerId).Concat(new[] { inviteeId }))
			{
				Push(EventCode.InvitationToAllianceReceived, new Dictionary<ParameterCode, object> { { ParameterCode.InvitationId, Fresh(invitation) } }, playerId);
			}
			return new Answer(OperationCode.InvitePlayerToAlliance);
		}

		/// <summary>
		/// Another commander, a member of an alliance, invites the player, as InvitePlayerToAlliance
		/// does.
		/// </summary>
		public void InviteToAlliance(short commanderId, short inviteeId)
		{
			var answer = Invite(commanderId, inviteeId, AllianceOf(commanderId));
			if (answer.ResponseCode != ResponseCode.OK)
			{
				throw new InvalidOperationException(answer.DebugMessage);
			}
		}

		/// <summary>
		/// The account accepts or declines one of its invitations.
		/// </summary>
		private Answer RespondToInvitation(Session session, int invitationId, bool accepted, Alliance current)
		{
			var invitation = _invitations.FirstOrDefault(i => i.Id == invitationId && i.InviteeId == session.PlayerId);
			if (invitation == null || (accepted && current != null))
			{
				return new Answer(OperationCode.RespondToInvitation, ResponseCode.Failure, "No such invitation.");
			}

			var answer = new Answer(OperationCode.RespondToInvitation)
				.With(ParameterCode.InvitationId, invitationId)
				.With(ParameterCode.Boolean, accepted)
				.With(ParameterCode.IsAccepted, accepted);
			if (!accepted)
			{
				_invitations.Remove(invitation);
				return answer;
			}
			var alliance = _alliances[invitation.AllianceId];
			var member = Join(session.PlayerId, alliance);
			return answer
				.With(ParameterCode.AllianceData, Copy(alliance))
				.Raise(EventCode.AddedAllianceMember, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.MemberData, Copy(member) } });
		}

		/// <summary>
		/// A commander accepts the invitation of an alliance: the clients the world has heard from
		/// hear that the alliance has a new member.
		/// </summary>
		public void AcceptInvitation(short commanderId, int allianceId)
		{
			var alliance = _alliances[allianceId];
			if (!_invitations.Any(invitation => invitation.InviteeId == commanderId && invitation.AllianceId == allianceId))
			{
				throw new InvalidOperationException("The commander has no invitation from that alliance.");
			}
			var member = Join(commanderId, alliance);
			Push(EventCode.AddedAllianceMember, new Dictionary<ParameterCode, object> { { ParameterCode.AllianceID, alliance.Id }, { ParameterCode.MemberData, Copy(member) } });
		}

		/// <summary>
		/// Adds the player to the alliance in its default role; the player's invitations are gone.
		/// </summary>
		private AllianceMember Join(short playerId, Alliance alliance)
		{
			var member = new AllianceMember(PlayerWithId(playerId), alliance.DefaultRoleId);
			alliance.AddMember(member);
			_invitations.RemoveAll(invitation => invitation.InviteeId == playerId);
			return member;
		}

		private Player PlayerNamed(string name)
		{
			return (HasPlayer ? new[] { NewPlayer() } : new Player[0]).Concat(_commanders)
				.FirstOrDefault(player => string.Equals(player.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Sends a mail to each recipient; the recipients' clients hear of its header.
		/// </summary>
		private Answer CreateMail(Session session, string[] recipientNames, string title, string content)
		{
			var recipients = (recipientNames ?? new string[0]).Select(PlayerNamed).ToArray();
			if (recipients.Length == 0 || recipients.Any(recipient => recipient == null))
			{
				return new Answer(OperationCode.CreateMail, ResponseCode.Failure, "The recipient of your message cannot be found.");
			}
			if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(content))
			{
				return new Answer(OperationCode.CreateMail, ResponseCode.Failure, "A mail has a title and a message.");
			}

			foreach (var recipient in recipients)
			{
				var mail = new MailMessage
				{
					Id = _nextMessageId++,
					Title = title,
					Content = content,
					SenderName = PlayerWithId(session.PlayerId).Name,
					TimeCreated = DateTime.UtcNow
				};
				_recipientByMessage.Add(mail, recipient.Id);
				var header = new Dictionary<ParameterCode, object> { { ParameterCode.MessageHeader, MessageHeader.GetHeaderForRecipient(mail) } };
				Push(EventCode.MessageHeaderUpdated, header, recipient.Id);
				Push(EventCode.MessageRecieved, header, recipient.Id);
			}
			return new Answer(OperationCode.CreateMail);
		}

		/// <summary>
		/// A page of the player's inbox, newest first, with the filter and page it answers and the
		/// number of pages.
		/// </summary>
		private Answer MessagePage(Session session, byte filter, int amount, int page)
		{
			var headers = _recipientByMessage
				.Where(pair => pair.Value == session.PlayerId)
				.Select(pair => MessageHeader.GetHeaderForRecipient(pair.Key))
				.Where(header => filter == (byte)MessageType.System || filter == (byte)MessageType.All || (byte)header.Type == filter)
				.OrderByDescending(header => header.Date)
				.ToArray();
			amount = Math.Max(1, amount);
			return new Answer(OperationCode.MessageCollectionRequest)
				.With(ParameterCode.MessageHeaders, headers.Skip(page * amount).Take(amount).ToArray())
				.With(ParameterCode.MessageFilter, filter)
				.With(ParameterCode.MessagePage, page)
				.With(ParameterCode.TotalPages, (headers.Length + amount - 1) / amount);
		}

		private Answer ReadMessage(Session session, int messageId)
		{
			var message = _recipientByMessage.Keys.FirstOrDefault(m => m.Id == messageId && _recipientByMessage[m] == session.PlayerId);
			if (message == null)
			{
				return new Answer(OperationCode.MessageRead, ResponseCode.Failure, "No such message.");
			}
			message.Read = true;
			return new Answer(OperationCode.MessageRead).With(ParameterCode.MessageContent, Fresh(message));
		}

		/// <summary>
		/// A page of a ranking: empires or alliances by their score in the category, highest first
		/// (equal scores by id), each with its place.
		/// </summary>
		private Answer Rankings(Session session, RankingType type, RankingCategory category, int page, int itemsPerPage)
		{
			var alliances = type == RankingType.AlliancesTotal || type == RankingType.AlliancesWeekly;
			if (!alliances && type != RankingType.EmpiresTotal && type != RankingType.EmpiresWeekly)
			{
				return new Answer(OperationCode.GetRankings, ResponseCode.Failure, "No such ranking.");
			}
			var ids = alliances
				? _alliances.Keys.ToArray()
				: (HasPlayer ? new[] { (int)EmpireId } : new int[0]).Concat(_commanders.Select(commander => (int)commander.Id)).ToArray();
			var scores = alliances ? AllianceScores : EmpireScores;
			Func<int, RankingCategory, int> score = (id, c) =>
			{
				Dictionary<RankingCategory, int> byCategory;
				int value;
				return scores.TryGetValue(id, out byCategory) && byCategory.TryGetValue(c, out value) ? value : 0;
			};
			var ranked = ids.OrderByDescending(id => score(id, category)).ThenBy(id => id)
				.Select((id, place) =>
				{
					var ranking = new EmpireRanking { Id = id, Rank = place + 1 };
					foreach (var c in Enum.GetValues(typeof(RankingCategory)).Cast<RankingCategory>().Distinct())
					{
						ranking.ValuesByCategory[c] = score(id, c);
					}
					return ranking;
				})
				.ToArray();

			itemsPerPage = Math.Max(1, itemsPerPage);
			var pagesTotal = Math.Max(1, (ranked.Length + itemsPerPage - 1) / itemsPerPage);
			if (page == -1)
			{
				var mine = alliances ? AllianceOf(session.PlayerId)?.Id : (session.PlayerId == PlayerId ? EmpireId : (int)session.PlayerId);
				var place = Array.FindIndex(ranked, ranking => ranking.Id == mine);
				page = place < 0 ? 1 : place / itemsPerPage + 1;
			}
			page = Math.Min(Math.Max(1, page), pagesTotal);
			return new Answer(OperationCode.GetRankings).With(ParameterCode.PAYLOAD, new RankingsPacket
			{
				RankingType = type,
				RankingCategory = category,
				Page = page,
				PagesTotal = pagesTotal,
				Items = ranked.Skip((page - 1) * itemsPerPage).Take(itemsPerPage).ToArray<ARanking>()
			});
		}

		/// <summary>
		/// The player's achievements the world has followed.
		/// </summary>
		public PlayerAchievement[] AchievementsOf(short playerId)
		{
			return _achievements.Where(achievement => achievement.PlayerId == playerId).ToArray();
		}

		/// <summary>
		/// The player completes the achievement of the rules' definitions; the player's clients the
		/// world has heard from hear of it.
		/// </summary>
		public PlayerAchievement CompleteAchievement(short playerId, short achievementId)
		{
			var definition = AchievementProperties.GetAchievementWithId(achievementId);
			if (definition == null)
			{
				throw new ArgumentException("The rules define no achievement " + achievementId + ".");
			}
			var achievement = _achievements.FirstOrDefault(a => a.PlayerId == playerId && a.AchievementId == achievementId);
			if (achievement == null)
			{
				_achievements.Add(achievement = new PlayerAchievement(playerId, definition));
			}
			achievement.Complete = true;
			achievement.DateCompleted = DateTime.UtcNow;
			Push(EventCode.UpdateProfileAchievements, new Dictionary<ParameterCode, object> { { ParameterCode.PlayerAchievements, new[] { Fresh(achievement) } } }, playerId);
			return achievement;
		}

		/// <summary>
		/// Pays the reward of a completed achievement not yet claimed: its resources into the
		/// capital's store, its prestige and cards to the player through the library's receivers,
		/// its ships to the capital's garrison.
		/// </summary>
		private Answer ClaimAchievementReward(Session session, int stationId, short achievementId)
		{
			var achievement = _achievements.FirstOrDefault(a => a.PlayerId == session.PlayerId && a.AchievementId == achievementId);
			if (session.PlayerId != PlayerId || stationId != StationId)
			{
				return new Answer(OperationCode.ClaimAchievementReward, ResponseCode.Failure, "The reward goes to a station of yours.");
			}
			if (achievement == null || !achievement.Complete || achievement.Claimed)
			{
				return new Answer(OperationCode.ClaimAchievementReward, ResponseCode.Failure, "No reward to claim.");
			}

			achievement.Claimed = true;
			var reward = AchievementProperties.GetAchievementWithId(achievementId).Reward;
			StationResources = StationResources + reward.Resources.AsDynamicResource();
			new PrestigeReceiver(_cardHolder).Apply(reward.Prestige);
			var cards = reward.Cards ?? new List<int>();
			foreach (var card in cards.GroupBy(id => id))
			{
				new MercenaryReceiver(_cardHolder).Apply(card.Key, card.Count());
			}

			var answer = new Answer(OperationCode.ClaimAchievementReward)
				.Raise(EventCode.UpdateProfileAchievements, new Dictionary<ParameterCode, object> { { ParameterCode.PlayerAchievements, new[] { Fresh(achievement) } } })
				.Raise(new StationResourcesUpdatedResponse { StationId = StationId, Resources = StationResources });
			if (reward.Prestige != 0)
			{
				answer.Raise(EventCode.ADD_EMPIRE_TO_PRESTIGE, new Dictionary<ParameterCode, object> { { ParameterCode.OBJECT_ID, PlayerId }, { ParameterCode.PRESTIGE, reward.Prestige } });
			}
			if (cards.Count > 0)
			{
				answer.Raise(EventCode.ADD_CARDS, new Dictionary<ParameterCode, object> { { ParameterCode.CARD_ID, cards.ToArray() } });
			}
			foreach (var ships in reward.Ships)
			{
				answer.Events.AddRange(AddUnits(OperationCode.ClaimAchievementReward, StationId, ships.Key, ships.Value).Events);
			}
			return answer;
		}

		/// <summary>
		/// Sends an event to every client the world has heard from that is still connected, or
		/// only to the given player's.
		/// </summary>
		private void Push(EventCode code, Dictionary<ParameterCode, object> parameters, short playerId = 0)
		{
			foreach (var session in _heardFrom.Where(s => s.Peer.Connected && (playerId == 0 || s.PlayerId == playerId)))
			{
				session.Peer.SendEvent(new EventData
				{
					Code = (byte)code,
					Parameters = parameters.ToDictionary(pair => (byte)pair.Key, pair => pair.Value)
				});
			}
		}
	}
}
