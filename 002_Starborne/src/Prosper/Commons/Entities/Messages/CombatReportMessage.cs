using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.Combat.CombatInstances;

namespace Prosper.Commons.Entities.Messages
{
    /// <summary>
    /// The report of one battle for one of its players: the battle as that player may see it,
    /// and the player's role in it.
    /// </summary>
    public class CombatReportMessage : AbstractMessage
    {
        [BsonElement("_rId")]
        public short RecipientId { get; set; }

        [BsonElement("_res")]
        public ACombatInstance Results { get; set; }

        public CombatReportMessage()
        {
        }

        /// <summary>
        /// The report holds the recipient's copy of the battle, so an attacker wiped out early
        /// learns nothing of the defenders.
        /// </summary>
        public CombatReportMessage(ACombatInstance combat, short recipientId)
        {
            RecipientId = recipientId;
            Results = combat.GetCopyFor(recipientId);
            TimeCreated = combat.TimeCreated;
        }

        public override MessageType Type => MessageType.Reports;

        public string AttackerName => Results.AttackerName;

        public string DefenderName => Results.DefenderName;

        public IEnumerable<Player> Reinforcers => Results.ReinforcingPlayers;

        /// <summary>
        /// A map link to the hex of the battle, named after the defended structure.
        /// </summary>
        public string StructureNamedLink => Results.Position.ToMapLink(Results.State.CombatStructure.Name, "primary");

        public PlayerCombatRole GetRoleOf(short playerId)
        {
            return Results.GetPlayerRole(playerId);
        }

        /// <summary>
        /// The battle's header as its recipient sees it, e.g. "Raid : Victory".
        /// </summary>
        public override string GetStringHeader()
        {
            return Results.GetStringHeaderFor(RecipientId);
        }
    }
}
