/*
 * Records what is seen of another outpost at a given visibility. Full visibility copies type,
 * state, position and level; anything less keeps only position and identity. It has no effects and
 * reports attributes only under full visibility, so base properties built on GetAttribute, such as
 * HitPoints, Radius and Upkeep, read 0 otherwise.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Board;
using DravaRix;
using Starborne.Commons.Detection;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public sealed class ObservedOutpost : Outpost
    {
        public ObservedOutpost(int stationId, int id, HexIndex pos, OutpostType opType, Visibility visionState, int level = 1, OutpostState state = OutpostState.Unknown)
            : base(stationId, pos, level, state)
        {
            Id = id;
            observedType = opType;
            VisionState = visionState;
        }

        /// <summary>
        /// Uses the parameterless base constructor, so every field is set here instead of by the
        /// station-based one.
        /// </summary>
        public ObservedOutpost(Outpost observed, Visibility visibility)
        {
            StationId = observed.StationId;
            Id = observed.Id;
            VisionState = visibility;
            if (visibility == Visibility.Full)
            {
                observedType = observed.OPType;
                State = observed.State;
                Position = observed.Position;
                Level = observed.Level;
            }
            else
            {
                // Partial vision hides type and level, but State is set to Operational, so
                // IsOperational is true for such an outpost.
                observedType = OutpostType.Unknown;
                Position = observed.Position;
                Level = 0;
                State = OutpostState.Operational;
            }
        }

        public Visibility VisionState { get; private set; }
        public OutpostType observedType { get; set; }


        [BsonIgnore]
        public override OutpostType OPType { get { return observedType; } }


        public override string PropertiesToString()
        {
            return string.Empty;
        }

        [BsonIgnore]
        public override IEnumerable<Effect> Effects
        {
            get { return EmptySequence.Of<Effect>(); }
        }

        public override double GetAttribute(Attrib attrib)
        {
            // Reads the definition's value at Level directly, not through OutpostStats as the base
            // class does.
            if (VisionState == Visibility.Full) return Definition.GetAttribute(attrib, Level);
            return 0;
        }
    }
}
