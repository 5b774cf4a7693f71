/*
 * Stores what a player's scan found at one hex: owner, position, scan strength and date. The
 * structure and owner are looked up from their ids on each read and are not persisted.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.GamePieces.Structures;

namespace Starborne.Commons.Entities.Detection
{
    public class ReconResult : AEntity<int>
    {
        public ReconResult()
        {
        }

        [BsonElement("oId")]
        public short OwnerId
        {
            get;
            set;
        }
        
        [BsonElement("pos")]
        public HexIndex Position
        {
            get;
            set;
        }
        
        [BsonIgnore]
        public IStructure Structure
        {
            // Resolved through StructureManager on every read rather than stored with the result.
            get { return StructureManager.At(Position); }
        }
        
        [BsonElement("str")]
        public double ScanStrength
        {
            get;
            set;
        }

        [BsonElement("date")]
        public DateTime Date
        {
            get;
            set;
        }

        [BsonIgnore]
        public Player Owner { get { return Player.Number(OwnerId); } }
    }
}
