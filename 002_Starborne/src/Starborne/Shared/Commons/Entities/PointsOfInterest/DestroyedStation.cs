/*
 * Point of interest marking a destroyed station at a hex position, recording the attacker and
 * owner names and reporting its type as DestroyedStructure. Instances sort by creation date,
 * oldest first.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.Entities.PointsOfInterest;

namespace Starborne.Shared.Commons.Entities.PointsOfInterest
{
    public class DestroyedStation : APointOfInterest
    {
        public DestroyedStation ( HexIndex position, string attackerName, string ownerName )
        {
            Position = position;
            AttackerName = attackerName;
            OwnerName = ownerName;
        }

        [BsonElement( "atkName" )]
        public string AttackerName { get; private set; }

        [BsonElement( "owner" )]
        public string OwnerName { get; private set; }

        public override PointOfInterestType Type
        {
            get { return PointOfInterestType.DestroyedStructure; }
        }

        public override int CompareTo ( object obj )
        {
            // Any other object, including null, throws an exception, so comparison works only
            // between DestroyedStation instances.
            if ( ! ( obj is DestroyedStation ) )
            {
                throw new ArgumentNullException();
            }

            return DateCreated.CompareTo( ( (DestroyedStation) obj ).DateCreated );
        }
    }
}
