/*
 * Adds the carried Cargo to a formation mover and passes -1 as owner id, so AFormationMover takes
 * the owner from the formation; the parameterless constructor leaves Cargo unset.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.Managers.Events;
using System.Linq.Expressions;

namespace Starborne.Commons.Events.Movers
{
    public abstract class ACargoMover : AFormationMover
    {

        [BsonElement("crgo")]
        public Cargo Cargo { get; set; }

        protected ACargoMover() { }

        protected ACargoMover(Formation formation, HexIndex from, HexIndex to, Cargo cargo)
            : base(formation, from, to, -1)
        {
            this.Cargo = cargo;
        }

    } // eo ACargoMover class
}
