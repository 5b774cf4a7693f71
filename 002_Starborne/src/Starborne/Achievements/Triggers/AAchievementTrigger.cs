using System;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Achievements.Triggers
{
    /// <summary>
    /// Root of the stored hierarchy; the discriminator written with each document picks the
    /// concrete trigger class when it is read back, so every subclass must be reachable through
    /// these known-type lists.
    /// </summary>
    [BsonDiscriminator(RootClass = true)]
    [BsonKnownTypes(typeof(ASingleTrigger), typeof(ACombinedTrigger))]
    public abstract class AAchievementTrigger
    {
        /// <summary>
        /// An id that is unique only to instances of the same class.
        /// </summary>
        [BsonElement("_id")]
        public short ID { get; set; }

        [BsonElement("_c")]
        public bool Completed { get; set; }

        /// <summary>
        /// The progress needed to trigger this instance.
        /// </summary>
        [BsonElement("_n")]
        public int Needed { get; set; }

        /// <summary>
        /// The current progress of this instance.
        /// </summary>
        [BsonElement("_p")]
        public int Progress { get; set; }

        /// <summary>
        /// Parameterless constructor used when the trigger is read back from the database.
        /// </summary>
        public AAchievementTrigger()
        {
        }

        public AAchievementTrigger(short id, int needed)
        {
            ID = id;
            Needed = needed;
        }

        /// <summary>
        /// Returns a copy of the object \o/
        /// </summary>
        public abstract AAchievementTrigger GetCopy();

        /// <summary>
        /// Updates the data of this instance to match the given one.
        /// When updating the data the ID of the given trigger instance needs to match this instances' ID otherwhise it will throw an ArgumentException.
        /// </summary>
        /// <param name="other">The trigger to update data from</param>
        public virtual void Update(AAchievementTrigger other)
        {
            // Update is meant for syncing saved state into a matching definition, so a mismatched
            // id is rejected rather than silently copied.
            if (other.ID != ID)
            {
                throw new ArgumentException("Trying to update trigger with wrong id");
            }

            // Needed is not copied; the target keeps its own goal and only takes over status and
            // progress.
            Completed = other.Completed;
            Progress = other.Progress;
        }

        /// <summary>
        /// Called after an Action was done.
        /// Returns whether the action updated the progress.
        /// </summary>
        /// <param name="context">The action that happened.</param>
        public abstract bool Trigger(object context, Players.Profile.PlayerProfile profile);

        /// <summary>
        /// Resets progress and completed status.
        /// </summary>
        public abstract void Reset();

        protected void AddProgress(int value = 1)
        {
            // No clamp here; CheckIfCompleted caps Progress at Needed once reached. With Needed 3
            // and Progress 2, adding 5 stores 3 and marks complete.
            Progress += value;
            CheckIfCompleted();
        }

        protected void CheckIfCompleted()
        {
            // Once Completed is set this never runs again, so later changes to Progress are not
            // capped.
            if (!Completed && Progress >= Needed)
            {
                Progress = Needed;
                Completed = true;
            }
        }
    }
}
