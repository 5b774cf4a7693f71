/*
 * A ReturnMove that also carries resources and card materials, built by OutpostUpgrade when it is
 * returned or cancelled. Speed, Type, Return and docking checks come from ReturnMove, and Complete
 * goes to its own FleetOperationManager type.
 */
using Prosper;
using Prosper.Commons.Managers;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Commons.Events.Movers
{
    public class ReturnWithMaterials : ReturnMove
    {
        [BsonElement("_rsrcs")]
        public DynamicResource Resources { get; private set; }
        [BsonElement("_mats")]
        public CardLoad Materials { get; private set; }

        /// <summary>
        /// The route is passed on as given, so the caller must already supply it reversed, as
        /// OutpostUpgrade does.
        /// </summary>
        public ReturnWithMaterials(Formation formation, HexIndex from, HexIndex to, DynamicResource resources, CardLoad materials, MovementType originalType) :
            base(formation, from, to, originalType)
        {
            Resources = resources;
            Materials = materials;
        }
        public override void Complete()
        {
            FleetOperationManager<ReturnWithMaterials>.Complete(this);
        }

        /// <summary>
        /// Like ReturnMove, this returns null, so the load can't be sent out again.
        /// </summary>
        public override IMover Cancel()
        {
            return null;
        }
    }
}
