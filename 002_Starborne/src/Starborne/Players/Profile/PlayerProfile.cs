/*
 * Tracks a player's achievement progress by achievement id and passes changes around as partial
 * profiles. GetUpdate runs an action through the incomplete achievements and returns a profile
 * holding only those that report progress. UpdateProfile applies such a profile unless it is older
 * than the last one applied, and UpdateAchievements adds or merges whole achievements.
 */
using System.Collections.Generic;
using System.Linq;
using Starborne.Achievements;
using Starborne.Achievements.Actions;
using Starborne.Commons.Entities;
using MongoDB.Bson.Serialization.Attributes;

namespace Starborne.Players.Profile {
    public class PlayerProfile : AEntity<int> {

        /// <summary>
        /// Stored as an array of key-value arrays rather than as a BSON document, and omitted while
        /// null.
        /// </summary>
        [BsonDictionaryOptions(MongoDB.Bson.Serialization.Options.DictionaryRepresentation.ArrayOfArrays)]
        [BsonElement("a"), BsonIgnoreIfNull]
        public Dictionary<short, PlayerAchievement> Achievements { get; set; }

        [BsonElement("pId")]
        public short PlayerId { get; set; }

        [BsonElement("_lastUpdate")]
        public System.DateTime LastUpdated { get; set; }

        [BsonIgnore]
        object _lockObject = new object();

        /// <summary>
        /// Leaves Achievements null. GetUpdate and GetCopyFor build their partial profiles through
        /// it.
        /// </summary>
        public PlayerProfile() { }

        public PlayerProfile(short playerId) {
            PlayerId = playerId;
            Achievements = new Dictionary<short, PlayerAchievement>();
        }

		public bool HasUnlocked(Achievement achievement) {
            // Checks, in order, that the player has an empire, has enough expansion points, and
            // has every prerequisite achievement. An empty requirement list passes once the first
            // two hold.
            Prosper.Player player = Prosper.Player.Number(PlayerId);

            if ( player.Empire == null) {
                return false;
            }

            if (player.Empire.ExpansionPoints < achievement.RequiredExpansionPoints) {
                return false;
            }

		    foreach (short requirement in achievement.Requirements) {
                // A required achievement not yet in Achievements counts as not achieved.
                if( ! HasAchieved(requirement)) {
                    return false;
                }
		    }

		    return true;
		}

		public bool HasAchieved(short achievementId) {
		    return Achievements.ContainsKey(achievementId) && Achievements[achievementId].Complete;
		}

        IEnumerable<PlayerAchievement> GetTriggeredAchievements(object context)
        {
            // Lazy: UpdateProgress runs only as the sequence is enumerated, and only on incomplete
            // achievements.
            foreach (PlayerAchievement achievement in Achievements.Values.Where(a => ! a.Complete))
            {
                if(achievement.UpdateProgress(context, this))
                    yield return achievement;
            }
        }

        public PlayerProfile GetUpdate(APlayerAction action) {
            PlayerProfile profile = new PlayerProfile();
            profile.PlayerId = PlayerId;

            lock (_lockObject) {
                profile.LastUpdated = action.Date;

                // ToList forces enumeration inside the lock, so progress updates from concurrent
                // GetUpdate calls on this profile do not interleave.
                List<PlayerAchievement> updated = GetTriggeredAchievements(action).ToList();
                if (updated.Count > 0) {
                    profile.Achievements = updated.ToDictionary(a => a.AchievementId, a => a);
                }
            }
            return profile;

        }

        public PlayerProfile GetCopyFor(short playerId)
        {
            if (playerId == PlayerId)
            {
                //no need to create a copy if its for the same player.
                return this;
            }
            // Another player gets only the id, with no achievements and a default LastUpdated.
            return new PlayerProfile { PlayerId = PlayerId };
        }

        public void UpdateProfile(PlayerProfile update)
        {
            // Ties are applied, so an update with the same LastUpdated is merged again.
            if (LastUpdated > update.LastUpdated)
            {
                //old update.
                return;
            }
            LastUpdated = update.LastUpdated;

            if( update.Achievements != null)
                foreach (var pair in update.Achievements) {
                    // Every key in the update must already be in Achievements, or the indexer
                    // throws.
                    Achievements[pair.Key].Update(pair.Value);
                }
        }

        public void UpdateAchievements(IEnumerable<PlayerAchievement> achievements){
            foreach (PlayerAchievement achievement in achievements) {
                // New ids are added, and known ids merge into the existing entry through its
                // Update.
                if (!Achievements.ContainsKey(achievement.AchievementId)) {
                    Achievements.Add(achievement.AchievementId, achievement);
                }else {
                    Achievements[achievement.AchievementId].Update(achievement);
                }
            }
        }
    }
}
