/*
 * Client packet carrying a list of alliance invitations under the BSON element "Invites".
 */
using System.Collections.Generic;

using Prosper.Entities.Alliances;

using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.ClientObjects.Alliances
{
	public class AllianceInvitePacket : AObject
	{
		[BsonElement("Invites")]
		public List<AllianceInvitation> Invites { get; set; }
	}
}
