/*
 * Keeps the client's cache of players in step with the server and tells the rest of the client
 * when they change. OnInitialized wires server operation responses, pushed events and typed
 * responses to private handlers. Each handler pulls values out of the message parameters, updates
 * the cached Player objects through the inherited Add, Remove and GetById, and then raises one of
 * the static events. The local player is found through the static MyId. Me only yields the real
 * player once SetupPlayerWithResponse or SetMyId has stored that id and the player has been added
 * to the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using systemIO=System.IO;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.Entities.Stations;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Responses;
using Starborne.Commons.ClientObjects.Players;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Panels;

namespace Starborne.Client.Handlers
{
    /// <summary>
    /// The base class is keyed by short, which is why every player id read from a message is cast
    /// to short.
    /// </summary>
    public sealed class PlayerHandler : AClientHandler<Player, short>, IPlayerHandler {

        #region --STATIC METHODS & VARIABLES--
        /// <summary>
        /// Looked up through ClientServices on every access rather than stored here.
        /// </summary>
        public static PlayerHandler Instance => ClientServices.Get<PlayerHandler>();

        public static event Action<Player[]> PlayersAdded;
        public static event Action<Player> PlayerInstanceChanged;
        public static event Action<Player> PlayerUpdated;
        public static event Action<Player[]> PlayersRemoved;
        public static event Action<Player> PlayerLoginStateChanged;
        public static event Action PlayerInventoryChanged;
        public static event Action<Player> PlayerAvatarUpdated;

        /// <summary>
        /// Static, so all instances share it. It stays 0 until SetMyId runs.
        /// </summary>
        public static short MyId;
        #endregion

        #region --HANDLER METHODS--

        /// <summary>
        /// Operation codes deliver replies to the client's own requests, event codes deliver server
        /// pushes, and the generic overloads bind typed responses. Every listener added here has a
        /// matching removal in OnCleared, so a new listener needs both.
        /// </summary>
        protected override void OnInitialized() {
            AddListener(OperationCode.OBTAIN_PLAYERS, OnAllPlayersReceived);
            AddListener(OperationCode.OBTAIN_SECONDARY_PLAYER_DATA, OnSecondaryDataReceived);
            AddListener(OperationCode.CRAFT_CARD, OnCardCrafted);
            AddListener(OperationCode.BREAKDOWN_CARD, OnCardBrokenDown);

            AddListener(EventCode.NEW_PLAYERS_ADDED, OnPlayersAdded);
            AddListener(EventCode.REMOVE_PLAYERS, OnPlayerConvertedToNPC);
            AddListener<PlayersRemovedResponse>(OnPlayersRemoved);

            AddListener(EventCode.ADD_EMPIRE_TO_PRESTIGE, OnPrestigeAdded);

            AddListener(EventCode.ADD_CARDS, OnCardsReceived);
            AddListener(EventCode.REMOVE_CARDS, OnCardsRemoved);

            AddListener(EventCode.MARK_PLAYER_AS_RUDE, OnPlayerMarkedAsRude);

            AddListener(EventCode.PLAYER_LOGGED_ON, OnPlayerLoggedOn);
            AddListener(EventCode.PLAYER_LOGGED_OFF, OnPlayerLoggedOff);

            AddListener<PlayerAvatarUpdatedResponse>(OnPlayerAvatarUpdated);

            AddListener<ListIdlePlayersResponse>(OnIdlePlayersListReceived);
        }

        /// <summary>
        /// The same method groups must be passed as in OnInitialized so that each registration is
        /// undone.
        /// </summary>
        protected override void OnCleared() {
            RemoveListener(OperationCode.OBTAIN_PLAYERS, OnAllPlayersReceived);
            RemoveListener(OperationCode.OBTAIN_SECONDARY_PLAYER_DATA, OnSecondaryDataReceived);
            RemoveListener(OperationCode.CRAFT_CARD, OnCardCrafted);
            RemoveListener(OperationCode.BREAKDOWN_CARD, OnCardBrokenDown);

            RemoveListener(EventCode.NEW_PLAYERS_ADDED, OnPlayersAdded);
            RemoveListener(EventCode.REMOVE_PLAYERS, OnPlayerConvertedToNPC);
            RemoveListener<PlayersRemovedResponse>(OnPlayersRemoved);
            RemoveListener(EventCode.ADD_EMPIRE_TO_PRESTIGE, OnPrestigeAdded);

            RemoveListener(EventCode.ADD_CARDS, OnCardsReceived);
            RemoveListener(EventCode.REMOVE_CARDS, OnCardsRemoved);

            RemoveListener(EventCode.MARK_PLAYER_AS_RUDE, OnPlayerMarkedAsRude);

            RemoveListener(EventCode.PLAYER_LOGGED_ON, OnPlayerLoggedOn);
            RemoveListener(EventCode.PLAYER_LOGGED_OFF, OnPlayerLoggedOff);

            RemoveListener<PlayerAvatarUpdatedResponse>(OnPlayerAvatarUpdated);

            RemoveListener<ListIdlePlayersResponse>(OnIdlePlayersListReceived);
        }

        /// <summary>
        /// The query is lazy, so admins are filtered again each time the sequence is enumerated.
        /// </summary>
        public IEnumerable<Player> AllPlayers => GetAll().Where(p => !p.IsAdmin);

        /// <summary>
        /// Matching uses string.Equals, which is ordinal and case-sensitive. It returns null when
        /// no player matches.
        /// </summary>
        public Player Named(string playerName) => GetAll().FirstOrDefault(p => p.Name.Equals(playerName));

        public Player Number(short id) => GetById(id);

        /// <summary>
        /// Never returns null. For example, before SetMyId runs, MyId is 0, and unless a player
        /// with id 0 is cached the result is Player.None.
        /// </summary>
        public Player Me => GetById(MyId) ?? Player.None;

        public void SetMyId(short myId) {
            MyId = myId;
        }
        #endregion

        #region --SECONDARY METHODS--

        private void OnSecondaryDataReceived(OperationResponse response) {
            // Reads nothing from the response and only re-announces the local player to
            // subscribers.
            PlayerInstanceChanged?.Invoke(Me);
        }

        private void OnAllPlayersReceived(OperationResponse response) {
            Prosper.DebugLogger.Log("Receiving Players");

            // The `as` cast gives null when the parameter is not a Player[], and that null is
            // still passed to Add.
            var playersArray = response.Parameters.Get(ParameterCode.PLAYERS_ARRAY) as Player[];
            Add(playersArray);
        }

        public void SetupPlayerWithResponse(OperationResponse response) {
            // Only return code 0 applies the data; any other code leaves MyId and the preferences
            // unchanged. Preferences are stored before the id.
            if (response.ReturnCode == 0) {
                var myPlayerId = (short)response.Parameters.Get(ParameterCode.MY_PLAYER_ID);
                var playerPreferences = (PlayerPreferences)response.Parameters.Get(ParameterCode.PLAYER_PREFERENCES_PARAM);
                StarbornePrefs.SetPreferences(playerPreferences);
                SetMyId(myPlayerId);
            }
        }

        private void OnPlayersAdded(EventData eventData) {
            var playersArray = eventData.Parameters.Get(ParameterCode.PLAYERS_ARRAY) as Player[];
            Add(playersArray);
        }

        /// <summary>
        /// Despite the event name, the player stays cached: it is only flagged as an NPC, and
        /// subscribers get PlayerUpdated rather than PlayersRemoved.
        /// </summary>
        private void OnPlayerConvertedToNPC(EventData data) {
            var playerId = (short)data.Parameters.Get(ParameterCode.OBJECT_ID);
            var player = PlayerManager.Number(playerId);
            player.SetNpc(true);
            PlayerUpdated?.Invoke(player);
        }

        private void OnPlayersRemoved(PlayersRemovedResponse response) {
            var playerIds = response.PlayerIds;
            Remove(playerIds);
        }

        /// <summary>
        /// An unknown id throws before the prestige value is read, so nothing is changed.
        /// </summary>
        private void OnPrestigeAdded(EventData data) {
            var playerId = (short)data.Parameters.Get(ParameterCode.OBJECT_ID);

            var player = GetById(playerId);
            if (player == null) throw new ArgumentException("Can't add prestige for player, player is null");

            var prestige = (int)data.Parameters.Get(ParameterCode.PRESTIGE);
            player.AddPrestige(prestige);
            PlayerInventoryChanged?.Invoke();
        }

        /// <summary>
        /// A failed craft is dropped without any event. On success the craft is applied locally and
        /// then announced.
        /// </summary>
        private void OnCardCrafted(OperationResponse response) {
            if (response.ReturnCode == 0) {
                int cardId = (int)response.Parameters.Get(ParameterCode.CARD_ID);
                Player.Me.CraftCard(CardHandler.GetCardWithId(cardId));
                PlayerInventoryChanged?.Invoke();
            }
        }

        /// <summary>
        /// The card's Breakdown type decides where the yield goes. Prestige and mercenary yields go
        /// to the local player. Any other yield goes to the station id sent in DATA_1, but only
        /// when that station is cached and owned by the local player; otherwise no receiver is set
        /// and the method throws. In that case the card is not broken down and
        /// PlayerInventoryChanged is not raised.
        /// </summary>
        private void OnCardBrokenDown(OperationResponse response) {
            if (response.ReturnCode == 0) {
                int cardId = (int)response.Parameters.Get(ParameterCode.CARD_ID);
                var card = CardHandler.GetCardWithId(cardId);

                IProfitReceiver profitReceiver = null;
                if (card.Breakdown is PrestigeGiver) {
                    profitReceiver = new PrestigeReceiver(Player.Me);
                } else if (card.Breakdown is MercenaryGiver) {
                    profitReceiver = new MercenaryReceiver(Player.Me);
                } else {
                    var stationId = (int)response.Parameters.Get(ParameterCode.DATA_1);
                    var station = StationHandler.Instance.GetById(stationId);
                    if (station != null && station.Owner == Player.Me) {
                        profitReceiver = new ResourceReceiver(station);
                    }
                }

                if (profitReceiver != null) {
                    Player.Me.BreakDown(card, profitReceiver);
                } else {
                    throw new ArgumentException("No ProfitReceiver was assigned.");
                }
                PlayerInventoryChanged?.Invoke();
            }
        }

        /// <summary>
        /// Each id adds exactly one copy, so duplicates stack. For example, [5, 5, 9] adds two of
        /// card 5 and one of card 9. An invalid id throws partway through: cards added before it
        /// stay, and no event fires.
        /// </summary>
        private void OnCardsReceived(EventData data) {
            var player = PlayerManager.Me;
            if (player == null) throw new ArgumentException("Can't receive Cards; player is null");

            var cardIds = (int[])data.Parameters.Get(ParameterCode.CARD_ID);
            if (cardIds == null) throw new ArgumentException("Can't receive Cards; card IDs are null");

            foreach (var t in cardIds) {
                var card = CardHandler.GetCardWithId(t);
                if (card == null) throw new ArgumentException($"Can't receive Cards; Card ID {t} is invalid");

                player.Inventory.AddCard(card, 1);
            }
            PlayerInventoryChanged?.Invoke();
        }

        /// <summary>
        /// Ids are passed straight to RemoveCard without being checked against CardHandler, unlike
        /// OnCardsReceived.
        /// </summary>
        private void OnCardsRemoved(EventData data) {
            var player = PlayerManager.Me;
            if (player == null) throw new ArgumentException("Can't remove Cards; player is null");

            var cardIds = (int[])data.Parameters.Get(ParameterCode.CARD_ID);
            if (cardIds == null) throw new ArgumentException("Can't remove Cards; card IDs are null");

            foreach (var id in cardIds) {
                player.Inventory.RemoveCard(id);
            }
            PlayerInventoryChanged?.Invoke();
        }

        /// <summary>
        /// The boolean both sets and clears the flag. No event is raised, so subscribers are not
        /// told.
        /// </summary>
        private void OnPlayerMarkedAsRude(EventData data) {
            var playerId = (short)data.Parameters.Get(ParameterCode.OBJECT_ID);
            var state = (bool)data.Parameters.Get(ParameterCode.TRUTH);
            var player = PlayerManager.Number(playerId);
            if (player == null) throw new ArgumentException("Can't mark Player as (not) rude; Player not found");
            player.SetRude(state);
        }

        /// <summary>
        /// Unlike the login handlers, an unknown player is silently ignored here instead of
        /// throwing.
        /// </summary>
        private void OnPlayerAvatarUpdated(PlayerAvatarUpdatedResponse response) {
            var player = GetById(response.PlayerId);
            if (player == null) return;

            player.SetAvatarImage(response.AvatarImageId);
            PlayerAvatarUpdated?.Invoke(player);
        }

        /// <summary>
        /// Records the login time, then raises the same event that the logoff handler uses.
        /// Subscribers must read the player's state to tell the two apart.
        /// </summary>
        private void OnPlayerLoggedOn(EventData data) {
            var playerId = (short)data.Parameters.Get(ParameterCode.OBJECT_ID);
            var player = Number(playerId);
            if (player == null) throw new ArgumentException("Can't mark Player as logged in; Player not found");
            player.MarkTimeLastLoggedIn();
            PlayerLoginStateChanged?.Invoke(player);
        }

        private void OnPlayerLoggedOff(EventData data) {
            var playerId = (short)data.Parameters.Get(ParameterCode.OBJECT_ID);
            var player = Number(playerId);
            if (player == null) throw new ArgumentException("Can't mark Player as logged off; Player not found");
            player.MarkTimeLastLoggedOff();
            PlayerLoginStateChanged?.Invoke(player);
        }

        /// <summary>
        /// Each id is resolved from the cache and turned into a goto string for that player's
        /// capital position, labelled with the player's name. The strings are joined with commas
        /// under a fixed header and posted to the chat log.
        /// </summary>
        private void OnIdlePlayersListReceived(ListIdlePlayersResponse response) {
            var playerList = response.PlayerIds
                .Select(x => GetById(x))
                .Select(x => x.Empire.Capital.Position.GetGotoHexString(x.Name))
                .ToArray();

            var finalList = $"The following Players are under 70 points and have not logged in for 2+ days \n" +
                $"===============================\n\n{string.Join(", ", playerList)}";
            ChatPanelPresenter.Instance.AddMessageToLog(finalList);
        }

        #endregion

        #region --TRIGGER METHODS--

        /// <summary>
        /// Relays the added players to the static event, so subscribers need no reference to this
        /// instance.
        /// </summary>
        protected override void TriggerItemsAdded(Player[] items) {
            PlayersAdded?.Invoke(items);
        }

        /// <summary>
        /// Counterpart of TriggerItemsAdded, relaying removed players to PlayersRemoved.
        /// </summary>
        protected override void TriggerItemsRemoved(Player[] items) {
            PlayersRemoved?.Invoke(items);
        }

        #endregion
    }
}
