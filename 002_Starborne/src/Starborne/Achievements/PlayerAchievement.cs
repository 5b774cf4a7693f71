using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Achievements.Triggers;
using Starborne.Commons;
using Starborne.Players.Profile;

namespace Starborne.Achievements
{
    public class PlayerAchievement : AObject
    {
        [BsonElement("_aId")]
        public short AchievementId { get; set; }
        [BsonElement("_pId")]
        public short PlayerId { get; set; }
        /// <summary>
        /// Whether this achievement has been completed. Completion does not mean claimed.
        /// </summary>
        [BsonElement("c")]
        public bool Complete { get; set; }
        /// <summary>
        /// Whether this achievement has been claimed. Claiming an achievement equals rewards provided to the player.
        /// </summary>
        [BsonElement("cl")]
        public bool Claimed { get; set; }
        /// <summary>
        /// The date this achievement was completed.
        /// </summary>
        [BsonElement("dc")]
        public DateTime DateCompleted { get; set; }
        /// <summary>
        /// The last time the progress of this achievement was updated.
        /// </summary>
        [BsonElement("up")]
        public DateTime LastUpdated { get; set; }
        /// <summary>
        /// The achievement trigger(s) and their progress
        /// </summary>
        [BsonElement("cnd")]
        public List<AAchievementTrigger> Triggers { get; set; }
        
        public PlayerAchievement()
        {
        }

        /// <summary>
        /// Triggers are copied so that the player's progress never changes the shared definition.
        /// DateCompleted is only a placeholder until completion.
        /// </summary>
        public PlayerAchievement(short ownerId, Achievement target)
        {
            AchievementId = target.Id;
            PlayerId = ownerId;
            Complete = false;
            Claimed = false;
            DateCompleted = StarTime.Now;
            Triggers = target.Triggers.Select(t => t.GetCopy()).ToList();
        }

        /// <summary>
        /// Get the number of steps needed to complete this achievement
        /// </summary>
        public int GetNeededSteps()
        {
            return Triggers.Sum(t => t.Needed);
        }

        /// <summary>
        /// Gets the number of steps progressed towards the completion of an achievement
        /// </summary>
        public int GetProgressedSteps()
        {
            return Triggers.Sum(t => t.Progress);
        }

        /// <summary>
        /// Get the progress in percent of this achievement's completion
        /// </summary>
        public double GetProgress()
        {
            var current = GetProgressedSteps();
            var total = GetNeededSteps();
            // If the triggers need zero steps in total, this division yields NaN or infinity
            // rather than 0.
            return ((double)current/(double)total);
        }

        /// <summary>
        /// Try to progress the achievements with the given context object
        /// </summary>
        /// <param name="context">The context, can be anything, as long as the PlayerAchievement's triggers are able to process the type of object given.</param>
        /// <param name="profile">The profile of the player who has the achievement, needed due to restrictions</param>
        /// <returns>True if the achievement advanced in progress</returns>
        public bool UpdateProgress(object context, PlayerProfile profile)
        {
            // Once complete, the achievement accepts no further progress, and its completion date
            // is not overwritten.
            if (!Complete)
            {
                //If any progress is made as a result of a trigger, the achievement itself is advanced.
                bool advanced = false;

                foreach (var tr in Triggers)
                {
                    //Only try to update progress for tiggers that haven't been completed yet.
                    if(!tr.Completed)
                        if (tr.Trigger(context, profile))
                        {
                            advanced = true;
                        }
                }

                //update completed status
                if (Triggers.All(c => c.Completed))
                {
                    // This can become true even when nothing advanced on this call, for example
                    // when all triggers were already complete.
                    DateCompleted = StarTime.Now;
                    Complete = true;
                }
                
                if (advanced)
                {
                    LastUpdated = StarTime.Now;
                }

                return advanced;
            }

            return false;
        }

        /// <summary>
        /// Marks this achievement as claimed. Does not update rewards, this needs to be done separately.
        /// </summary>
        /// <returns>True if claiming was possible, otherwise, false.</returns>
        public bool Claim()
        {
            //Dont allow multiple claims, or claims on incomplete achievements
            if (Claimed || !Complete)
            {
                return false;
            }

            // Rewards are not granted here; the caller must grant them separately, and only when
            // this returns true.
            Claimed = true;

            return true;
        }

        /// <summary>
        /// Updates this instance of PlayerAchievement with the contents of another, mostly used to update client-side achievements
        /// </summary>
        /// <param name="achievement">The achievement holding the new state</param>
        public void Update(PlayerAchievement achievement)
        {
            //Verify we're updating the achievement with the right one, and the right receiver
            if (achievement.AchievementId != AchievementId)
            {
                throw new ArgumentException("Trying to update progress of wrong achievement");
            }
            if (achievement.PlayerId != PlayerId)
            {
                throw new ArgumentException("The given PlayerAchievement belongs to a different player");
            }
            Complete = achievement.Complete;
            Claimed = achievement.Claimed;
            DateCompleted = achievement.DateCompleted;
            LastUpdated = achievement.LastUpdated;
            // Every incoming trigger ID must exist locally, or the dictionary lookup throws.
            // Triggers are matched by class and ID, since IDs may repeat across classes.
            if (achievement.Triggers.Count > 0)
            {
                var ownTriggers = Triggers.ToDictionary(t => new { Type = t.GetType(), t.ID }, t => t);

                foreach (var trigger in achievement.Triggers)
                {
                    ownTriggers[new { Type = trigger.GetType(), trigger.ID }].Update(trigger);
                }
            }
        }

        /// <summary>
        /// Get the original achievement,
        /// </summary>
        public Achievement GetAchievement()
        {
            // Returns null if the definition is no longer registered.
            return AchievementProperties.GetAchievementWithId(AchievementId);
        }
    }
}
