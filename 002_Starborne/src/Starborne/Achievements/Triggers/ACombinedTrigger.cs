using MongoDB.Bson.Serialization.Attributes;
using Starborne.Players.Profile;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Base for triggers whose own progress advances only when a rule over its child triggers
    /// holds.
    /// </summary>
    [BsonDiscriminator(RootClass = false)]
    [BsonKnownTypesAttribute(typeof(OneOfMany), typeof(AllOrNothing))]
    public abstract class ACombinedTrigger : AAchievementTrigger
    {
        [BsonElement("tr")]
        public List<AAchievementTrigger> Triggers { get; set; }

        public ACombinedTrigger()
        {
        }

        /// <summary>
        /// Starts with an empty child list that the caller fills.
        /// </summary>
        public ACombinedTrigger(byte id, int needed) : base(id, needed)
        {
            this.Triggers = new List<AAchievementTrigger>();
        }

        /// <summary>
        /// The given list is kept as is, not copied, so later changes to it affect this trigger.
        /// </summary>
        public ACombinedTrigger(byte id, int needed, List<AAchievementTrigger> triggers) : base(id, needed)
        {
            this.Triggers = triggers;
        }

        public ACombinedTrigger(ACombinedTrigger other) : base(other.ID, other.Needed)
        {
            // Children are deep-copied through GetCopy so the copy's progress is independent of
            // the original.
            this.Triggers = other.Triggers.Select(t => t.GetCopy()).ToList();
            this.Progress = other.Progress;
            this.Completed = other.Completed;
        }

        protected abstract bool CheckIfTriggered();

        public override bool Trigger(object context, PlayerProfile profile)
        {
            // make sure to only trigger the achievement if it is not completed yet - to prevent progress changing later on
            if (!Completed)
            {
                foreach (var trigger in this.Triggers)
                {
                    // make sure to only trigger the contained trigger if it is not completed already
                    if (!trigger.Completed)
                    {
                        // Child return values are ignored; only the state checked by
                        // CheckIfTriggered counts.
                        trigger.Trigger(context, profile);
                    }
                }

                bool triggered = this.CheckIfTriggered();

                // if inner condition was reached, update own progress and check for completion
                if (triggered)
                {
                    // One pass where the rule holds adds exactly one to the combined progress,
                    // however many children changed.
                    this.Progress += 1;

                    if (this.Progress >= this.Needed)
                    {
                        this.Progress = this.Needed;
                        this.Completed = true;
                    }
                }

                if (!Completed)
                {
                    // Unless finished, children are reset after every action, so the rule must be
                    // met within a single action. Combined Progress is left untouched, so repeats
                    // still add up.
                    Reset();
                }

                return triggered;
            }

            return false;
        }

        public override void Reset()
        {
            Completed = false;

            foreach (var trigger in Triggers)
            {
                trigger.Reset();
            }
        }

        public override void Update(AAchievementTrigger other)
        {
            ACombinedTrigger otherCombined = other as ACombinedTrigger;

            if (otherCombined == null)
            {
                throw new ArgumentException("The given Trigger is not a CombinedTrigger");
            }

            base.Update(other);

            // An empty child list in the saved data leaves the children as they are.
            if (otherCombined.Triggers.Count > 0)
            {
                // Keyed by this trigger's own children, by class and id, since ids may repeat across
                // classes; a saved child not present here throws KeyNotFoundException, and
                // duplicates throw on building the dictionary.
                var otherTriggerIds = Triggers.ToDictionary(t => new { Type = t.GetType(), t.ID }, t => t);
                foreach (var childTrigger in otherCombined.Triggers)
                {
                    otherTriggerIds[new { Type = childTrigger.GetType(), childTrigger.ID }].Update(childTrigger);
                }
            }
        }
    }
}
