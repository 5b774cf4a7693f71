using System;
using Assets.UI_Resources.UI_Scripts;
using ExitGames.Client.Photon;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Starborne.Client.Handlers;
using Starborne.Commons.Networking;

namespace Prosper
{
    /// <summary>
    /// The game master's tools: requests that act on players, NPCs, stations, outposts and cards,
    /// and taking control of another player. While the game master controls a player, that player
    /// is Me and the game master still counts as an admin.
    /// </summary>
    public static class AdminHandler
    {
        /// <summary>
        /// The game master's own player while it controls another one; null otherwise.
        /// </summary>
        private static Player _admin;

        /// <summary>
        /// The player asked for by the last TakeOver, until the server answers.
        /// </summary>
        private static short _takeOverId;

        /// <summary>
        /// Raised when the server has given the game master control of a player, with that player
        /// and its empire.
        /// </summary>
        public static event Action<Player, Empire> AdminTakesOverPlayer;

        /// <summary>
        /// True for a game master, also while it controls another player.
        /// </summary>
        public static bool IsAdmin
        {
            get { return _admin != null || PlayerManager.Me.IsAdmin; }
        }

        /// <summary>
        /// Asks to control the player; once the server agrees, that player becomes Me.
        /// </summary>
        public static void TakeOver(short playerId)
        {
            _takeOverId = playerId;
            NetworkRelay.RemoveListener(OperationCode.AdminTakeOver, OnTakeOver);
            NetworkRelay.AddListener(OperationCode.AdminTakeOver, OnTakeOver);
            NetworkRelay.SendOperation(OperationCode.AdminTakeOver, new ParameterPair(ParameterCode.PlayerId, playerId));
        }

        /// <summary>
        /// Gives the controlled player back; once the server agrees, the game master is Me again.
        /// </summary>
        public static void ReleasePlayer()
        {
            NetworkRelay.RemoveListener(OperationCode.AdminReleasePlayer, OnRelease);
            NetworkRelay.AddListener(OperationCode.AdminReleasePlayer, OnRelease);
            NetworkRelay.SendOperation(OperationCode.AdminReleasePlayer);
        }

        private static void OnTakeOver(OperationResponse response)
        {
            NetworkRelay.RemoveListener(OperationCode.AdminTakeOver, OnTakeOver);
            if (response.ReturnCode != 0) return;

            // Taking over from a controlled player keeps the game master's own player to return to.
            if (_admin == null) _admin = PlayerManager.Me;
            PlayerHandler.Instance.SetMyId(_takeOverId);

            var player = PlayerManager.Me;
            AdminTakesOverPlayer?.Invoke(player, player.Empire);
        }

        private static void OnRelease(OperationResponse response)
        {
            NetworkRelay.RemoveListener(OperationCode.AdminReleasePlayer, OnRelease);
            if (response.ReturnCode != 0 || _admin == null) return;

            PlayerHandler.Instance.SetMyId(_admin.Id);
            _admin = null;
        }

        public static void PromptForRemovePlayer(Player player)
        {
            Confirm("Remove the player " + player.Name + " from the game?", () =>
                NetworkRelay.SendOperation(OperationCode.AdminRemovePlayer, new ParameterPair(ParameterCode.PlayerId, player.Id)));
        }

        public static void PromptForRemoveNpc(Player npc)
        {
            Confirm("Remove the NPC " + npc.Name + " and all its stations?", () =>
                NetworkRelay.SendOperation(OperationCode.AdminRemoveNPC, new ParameterPair(ParameterCode.PlayerId, npc.Id)));
        }

        public static void PromptForRemoveNpcStation(Station station)
        {
            Confirm("Remove the NPC station " + station.Name + "?", () =>
                NetworkRelay.SendOperation(OperationCode.AdminRemoveNpcStation, new ParameterPair(ParameterCode.StationId, station.Id)));
        }

        public static void PromptForConvertPlayerToNpc(Player player)
        {
            Confirm("Convert the player " + player.Name + " to an NPC?", () =>
                NetworkRelay.SendOperation(OperationCode.AdminConvertToNPC, new ParameterPair(ParameterCode.PlayerId, player.Id)));
        }

        /// <summary>
        /// Asks for the player's rude mark to be flipped.
        /// </summary>
        public static void ToggleRude(Player player)
        {
            NetworkRelay.SendOperation(OperationCode.AdminToggleRude,
                new ParameterPair(ParameterCode.PlayerId, player.Id),
                new ParameterPair(ParameterCode.PlayerRudeness, !player.IsRude));
        }

        public static void CreateNpc(string name, HexIndex position)
        {
            NetworkRelay.SendOperation(OperationCode.AdminCreateNPC,
                new ParameterPair(ParameterCode.Name, name),
                new ParameterPair(ParameterCode.MapPosition, position));
        }

        /// <summary>
        /// Builds a station for the current player (Me) on the hex.
        /// </summary>
        public static void CreateStationForPlayer(HexIndex position)
        {
            NetworkRelay.SendOperation(OperationCode.AdminCreateStation,
                new ParameterPair(ParameterCode.PlayerId, PlayerManager.Me.Id),
                new ParameterPair(ParameterCode.MapPosition, position));
        }

        /// <summary>
        /// Upgrades, downgrades or repairs the outpost at once.
        /// </summary>
        public static void UpgradeOutpost(Outpost outpost, OutpostUpgradeType upgradeType)
        {
            NetworkRelay.SendOperation(OperationCode.AdminUpgradeOutpost,
                new ParameterPair(ParameterCode.OutpostId, outpost.Id),
                new ParameterPair(ParameterCode.OutpostUpgradeType, upgradeType));
        }

        public static void GiveCardToPlayer(short playerId, int cardId)
        {
            NetworkRelay.SendOperation(OperationCode.AdminGiveCardToPlayer,
                new ParameterPair(ParameterCode.PlayerId, playerId),
                new ParameterPair(ParameterCode.CardId, cardId));
        }

        public static void RemoveCardFromPlayer(short playerId, int cardId)
        {
            NetworkRelay.SendOperation(OperationCode.AdminRemoveCardFromPlayer,
                new ParameterPair(ParameterCode.PlayerId, playerId),
                new ParameterPair(ParameterCode.CardId, cardId));
        }

        /// <summary>
        /// The request is sent only when the game master answers yes.
        /// </summary>
        private static void Confirm(string question, Action onYes)
        {
            SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog().Setup(question, "Yes", "No", onYes, null, true, true);
        }
    }
}
