/*
 * Records what a recon pass saw of one fleet: owner, unit type, name, scan strength, and unit
 * counts before and after. Each is stored under a fixed BSON element name. The setters are
 * private, but SetUnitsBefore and SetUnitsAfter let the counts change after construction.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Newtonsoft.Json;
using MongoDB.Bson.Serialization;

namespace Prosper.Commons.Entities.Messages.Recon
{
    public class ReconFleetInfo
    {
        [BsonElement("OwnerId")]
        public short OwnerId { get; private set; }

        [BsonElement("Type")]
        public UnitType Type { get; private set; }

        [BsonElement("Name")]
        public string Name { get; private set; }

        [BsonElement("ScanStrength")]
        public double ScanStrength { get; private set; }

        [BsonElement("UnitsBefore")]
        public int UnitsBefore { get; private set; }

        [BsonElement("UnitsAfter")]
        public int UnitsAfter { get; private set; }

        /// <summary>
        /// Computed on each read and not stored. For example, 10 units before and 7 after give 3,
        /// so a positive value means units were lost and a negative one means units were gained.
        /// </summary>
        [BsonIgnore]
        public int UnitsChanged { get { return UnitsBefore - UnitsAfter; } }

        public ReconFleetInfo(short ownerId, UnitType type, string name, double scanStrength, int unitsBefore, int unitsAfter)
        {
            OwnerId = ownerId;
            Type = type;
            Name = name;
            ScanStrength = scanStrength;
            UnitsBefore = unitsBefore;
            UnitsAfter = unitsAfter;
        }

        public void SetUnitsBefore(int n)
        {
            UnitsBefore = n;
        }

        public void SetUnitsAfter(int n)
        {
            UnitsAfter = n;
        }
    }
}
