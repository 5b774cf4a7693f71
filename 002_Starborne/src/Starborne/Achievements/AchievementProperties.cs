/*
 * Keeps a static Id-keyed table of achievement definitions, filled by Initialize before any
 * lookup, and builds per-player progress entries from it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Starborne.Achievements
{
    public static class AchievementProperties
    {
        public static Dictionary<short, Achievement> Achievements { get; private set; }

        public static void Initialize(IEnumerable<Achievement> achievements)
        {
            // ToDictionary throws if two definitions share an Id, and each call replaces the whole
            // table.
            Achievements = achievements.ToDictionary(a => a.Id, a => a);
        }

        public static Achievement GetAchievementWithId(short id)
        {
            if (Achievements.ContainsKey(id))
            {
                return Achievements[id];
            }

            return null;
        }

        public static List<PlayerAchievement> GetPlayerAchievements(short playerId)
        {
            return Achievements.Values.Select(a => new PlayerAchievement(playerId, a)).ToList();
        }
    }
}
