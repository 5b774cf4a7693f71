/*
 * Records a battle at a hex with its combat id, result, attacker and defender names, and totals of
 * ships, cost and XP, all set by the constructor. Battles are ordered by total cost, with total
 * ships breaking ties.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Commons.Entities.Messages;

namespace Starborne.Commons.Entities.PointsOfInterest
{
    public abstract class NotableBattle : APointOfInterest
    {
        [BsonElement("cId")]
        public int CombatId;

        [BsonElement("result")]
        public CombatResultType Result { get; set; }

        [BsonElement("aName")]
        public string AttackerName { get; set; }

        [BsonElement("dName")]
        public string DefenderName { get; set; }

        [BsonElement("ships")]
        public int TotalShips { get; set; }

        [BsonElement("cost")]
        public int TotalCost { get; set; }

        [BsonElement("xp")]
        public int TotalXp { get; set; }

        protected NotableBattle(int combatId, HexIndex position, CombatResultType result, string attackerName, string defenderName, int totalShips, int totalCost, int totalXp)
        {
            CombatId = combatId;
            Position = position;
            Result = result;
            AttackerName = attackerName;
            DefenderName = defenderName;
            TotalShips = totalShips;
            TotalCost = totalCost;
            TotalXp = totalXp;
        }

        public override int CompareTo(object obj)
        {
            var castedObject = obj as NotableBattle;
            // A null argument, or any object that is not a NotableBattle, throws
            // ArgumentNullException.
            if(castedObject == null) throw new ArgumentNullException();

            // Cost 100 with 5 ships against cost 100 with 8 gives -1. Cost 200 against cost 100
            // gives 1 whatever the ship counts. Equal cost and ships give 0, and TotalXp is never
            // compared.
            if (TotalCost == castedObject.TotalCost)
            {
                if (TotalShips < castedObject.TotalShips)
                    return -1;
                if (TotalShips > castedObject.TotalShips)
                    return 1;
            }
            else
            {
                if (TotalCost < castedObject.TotalCost)
                    return -1;
                if (TotalCost > castedObject.TotalCost)
                    return 1;
            }
            return 0;
        }
    }
}
