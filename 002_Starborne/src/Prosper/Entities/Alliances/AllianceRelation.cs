/*
 * Relation from one alliance toward a target alliance, with a creation time and a relation type.
 * The target is stored only by id and looked up through AllianceManager on every read. Paired
 * Is/Set methods test and assign five relation types, and every setter goes through the private
 * Set.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;
using Prosper.Entities.Alliances;
using Prosper.Managers;
using Starborne.Shared.Commons.Entities.Alliances;

namespace Prosper.Entities.Alliances
{
    public class AllianceRelation : AObject
    {
        [BsonElement("TimeCreated")]
        public DateTime TimeCreated { get; set; }

        /// <summary>
        /// Stored with Int32 representation, matching the int value.
        /// </summary>
        [BsonElement("AllianceTargetId")]
        [BsonRepresentation(BsonType.Int32)]
        public int AllianceTargetId { get; set; }

        /// <summary>
        /// Not stored. Each get looks the alliance up anew, which can give null for an unknown id.
        /// Setting keeps only value.Id, so assigning null throws NullReferenceException.
        /// </summary>
        [BsonIgnore]
        public Alliance AllianceTarget
        {
            get { return AllianceManager.GetAlliance(AllianceTargetId); }
            set { AllianceTargetId = value.Id; }
        }

        [BsonElement("RelationType")]
        public AllianceRelationType RelationType { get; set; }

        /// <summary>
        /// Leaves TimeCreated at DateTime.MinValue, AllianceTargetId at 0 and RelationType at the
        /// enum's default value.
        /// </summary>
        public AllianceRelation()
        {
        }

        public AllianceRelation(Alliance allianceRelatedTo)
        {
            // DateTime.Now is the local machine time, not StarTime.
            TimeCreated = DateTime.Now;
            AllianceTarget = allianceRelatedTo;
            RelationType = AllianceRelationType.Neutral; // Redundant, already the case at first constructed
        }

        /// <summary>
        /// Apart from the public property setter, this is the only place RelationType changes.
        /// </summary>
        private void Set(AllianceRelationType newRelationType)
        {
            RelationType = newRelationType;
        }

        public bool IsAtWar()
        {
            return RelationType == AllianceRelationType.AtWar;
        }

        public void SetAtWar()
        {
            Set(AllianceRelationType.AtWar);
        }

        public bool IsNeutral()
        {
            return RelationType == AllianceRelationType.Neutral;
        }

        public void SetNeutral()
        {
            Set(AllianceRelationType.Neutral);
        }

        public bool IsNonAggressionPact()
        {
            return RelationType == AllianceRelationType.NonAggressionPact;
        }

        public void SetNonAggressionPact()
        {
            Set(AllianceRelationType.NonAggressionPact);
        }

        public bool IsAlliance()
        {
            return RelationType == AllianceRelationType.Alliance;
        }

        public void SetAlliance()
        {
            Set(AllianceRelationType.Alliance);
        }

        public bool IsConfederacy()
        {
            return RelationType == AllianceRelationType.Confederacy;
        }

        public void SetConfederacy()
        {
            Set(AllianceRelationType.Confederacy);
        }
    }
}
