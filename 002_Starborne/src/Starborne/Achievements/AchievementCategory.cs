/*
 * Achievement categories marked serializable, running from General at 0 to Deficient at 7.
 */
using System;
using Starborne.Achievements.Actions;
using Newtonsoft.Json;
using Prosper.Managers;
using Starborne.Commons.Managers;
using Starborne.Commons.Managers.Handlers;

namespace Starborne.Achievements
{
    [Serializable]
    public enum AchievementCategory { General, Social, Tutorial, Exploration, Expansion, Fleet, Conflict,
 Deficient }
}
