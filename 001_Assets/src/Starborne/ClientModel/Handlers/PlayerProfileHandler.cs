using ExitGames.Client.Photon;
using Prosper;
using System;
using System.Collections.Generic;
using System.Linq;
using Starborne.Achievements;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Assets.Code.GameStateManagement;
using Starborne.Commons.Managers.Handlers;
using Starborne.Commons.Networking;
using Starborne.Players.Profile;


namespace Starborne.ClientModel.Handlers
{
    /// <summary>
    /// Caches profiles by player id and raises static events when a cached profile changes.
    /// </summary>
    public class PlayerProfileHandler : ARuntimeHandler, IPlayerProfileHandler
    {
        public static PlayerProfileHandler Instance
        {
            get { return ClientServices.Get<PlayerProfileHandler>(); }
        }

        public Dictionary<short, PlayerProfile> _profileCache = new Dictionary<short, PlayerProfile>();

        public static event Action<PlayerProfile> ProfileUpdated;
        public static event Action<IEnumerable<PlayerAchievement>> AchievementsUpdated; 

        public override void Clear()
        {
            // Emptying the cache means the next GetProfile for any player sends a new server
            // request.
            _profileCache.Clear();
        }

        public override void Log(params string[] messages)
        {
            foreach (var message in messages)
            {
                DebugLogger.Log(message);
            }
        }

        protected override void SetListeners()
        {
            NetworkRelay.AddListener(StarborneOperationCode.GetPlayerProfile, GetProfileResponse);

            NetworkRelay.AddListener(StarborneEventCode.UpdateProfileAchievements, OnAchievementsUpdated);

            GameStateManager.InitComplete += OnInitComplete;
        }
        protected override void RemoveListeners()
        {
            NetworkRelay.RemoveListener(StarborneOperationCode.GetPlayerProfile, GetProfileResponse);

            NetworkRelay.RemoveListener(StarborneEventCode.UpdateProfileAchievements, OnAchievementsUpdated);
            GameStateManager.InitComplete -= OnInitComplete;
        }

        private void OnInitComplete()
        {
            // Requests the local profile once initialization finishes, so it is cached before
            // achievement events arrive.
            GetProfile(Player.Me.Id);
        }

        /// <summary>
        /// Handles the event call to update the achievements of the local player's profile
        /// </summary>
        /// <param name="eventData"></param>
        private void OnAchievementsUpdated(EventData eventData)
        {
            var achievements = eventData.Parameters.Get(ParameterCode.PlayerAchievements) as PlayerAchievement[];
            // Events without an achievement array are ignored, and no listener is notified.
            if (achievements != null)
            {
                // Get the applicable profile
                var profile = GetProfile(Player.Me.Id);
                profile.UpdateAchievements(achievements);

                if (AchievementsUpdated != null)
                {
                    AchievementsUpdated(achievements);
                }
            }
        }

        /// <summary>
        /// Gets the profile of the player with the id passed in
        /// </summary>
        /// <param name="playerId">The id of the player who's profile should be retrieved</param>
        /// <returns>The cached profile; a new empty one is cached first if none was found</returns>
        /// <remarks>If the profile is not cached yet, this makes a REQUEST to the server for it.  It will return the currently cached version ONLY.</remarks>
        public PlayerProfile GetProfile(short playerId)
        {

            // A missing entry is cached before the request is sent, so repeated calls while the
            // reply is pending send no second request. The caller gets the placeholder until
            // GetProfileResponse fills it in.
            if (!_profileCache.ContainsKey(playerId))
            {
                _profileCache.Add(playerId, new PlayerProfile(playerId) { LastUpdated = DateTime.MinValue,
                Achievements = AchievementProperties.GetPlayerAchievements(playerId).ToDictionary(a => a.AchievementId, a => a)});
                // LastUpdated is DateTime.MinValue here, so the ticks sent are 0.
                NetworkRelay.SendOperation(StarborneOperationCode.GetPlayerProfile, 
                    new ParameterPair(ParameterCode.Id, playerId),
                    new ParameterPair(ParameterCode.PlayerProfileUpdated, _profileCache[playerId].LastUpdated.Ticks)
                    );
            }
            return _profileCache[playerId];
        }

        /// <summary>
        /// Handles updating the cached player profile with new information
        /// </summary>
        /// <param name="update"></param>
        public void UpdateProfile(PlayerProfile update)
        {
            // Only the local player's profile is merged. Updates for other players are ignored.
            if (Player.Me.Id == update.PlayerId)
            {
                var cached = GetProfile(update.PlayerId);
                cached.UpdateProfile(update);
                if (ProfileUpdated != null)
                {
                    // Listeners receive the cached instance after the merge, not the update object
                    // that was passed in.
                    ProfileUpdated(_profileCache[update.PlayerId]);
                }
            }
        }

        /// <summary>
        /// Handles a get profile response
        /// </summary>
        /// <param name="response"></param>
        private void GetProfileResponse(OperationResponse response)
        {
            if (response.ReturnCode == StarborneReturnCode.Ok)
            {
                // The id comes from the response, so GetProfile finds the entry cached when the
                // request went out. If Clear ran in between, it caches a new placeholder and sends
                // another request.
                var playerId = (short)response.Parameters.Get(ParameterCode.Id);
                var cached = GetProfile(playerId);
                var achievements = response.Parameters.Get(ParameterCode.PlayerAchievements) as PlayerAchievement[];
                // The achievement array is passed on even when it is null.
                cached.UpdateAchievements(achievements);
                if (ProfileUpdated != null)
                {
                    ProfileUpdated(cached);
                }
            }
            return;
        }
    }
}
