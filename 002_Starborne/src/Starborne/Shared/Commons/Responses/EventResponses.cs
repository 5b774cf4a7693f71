/*
 * Event payloads for clients. Each class is tagged with its EventCode and exposes its data through
 * DataMember codes for Photon RPC serialization. Besides a parameterless constructor, each class
 * has one that copies ids or fields from game objects at construction time, so later changes to
 * those objects are not reflected.
 */
using System.Linq;
using Photon.SocketServer.Rpc;
using Prosper;
using Starborne.Commons.Events;
using Starborne.Commons.Responses;
using Starborne.Shared.Commons.Responses.Attributes;

namespace Starborne.Shared.Commons.Responses
{
    [EventCode( EventCode.MovementCanceled )]
    public class MovementsCanceledResponse : AEventResponse
    {
        [DataMember( Code = 92 )]
        public int[] MovementIds { get; set; }

        public MovementsCanceledResponse ()
        {
        }

        public MovementsCanceledResponse ( params MovementEvent[] movements )
        {
            // Only the ids are kept. Calling with no arguments gives an empty array.
            MovementIds = movements.Select( x => x.Id ).ToArray();
        }
    }

    /// <summary>
    /// Shared base for events about a single player, carrying that player's Id under code 7.
    /// </summary>
    abstract public class APlayerEventResponse : AEventResponse
    {
        [DataMember( Code = 7 )]
        public short PlayerId { get; set; }

        protected APlayerEventResponse ()
        {
        }

        protected APlayerEventResponse ( Player player )
        {
            PlayerId = player.Id;
        }
    }

    [EventCode( EventCode.PlayerAvatarUpdated )]
    public class PlayerAvatarUpdatedResponse : APlayerEventResponse
    {
        [DataMember( Code = 13 )]
        public string AvatarImageId { get; set; }

        public PlayerAvatarUpdatedResponse ()
        {
        }

        public PlayerAvatarUpdatedResponse ( Player player ) : base( player )
        {
            AvatarImageId = player.AvatarImageId;
        }
    }

    [EventCode( EventCode.PlayersRemoved )]
    public class PlayersRemovedResponse : AEventResponse
    {
        [DataMember( Code = 8 )]
        public short[] PlayerIds { get; set; }

        public PlayersRemovedResponse ()
        {
        }

        public PlayersRemovedResponse ( params Player[] players )
        {
            // Calling with no players yields an empty id array.
            PlayerIds = players.Select( x => x.Id ).ToArray();
        }
    }

    [EventCode( EventCode.IdlePlayersListReceived )]
    public class ListIdlePlayersResponse : AEventResponse
    {
        [DataMember( Code = 7 )]
        public short[] PlayerIds { get; set; }

        public ListIdlePlayersResponse ()
        {
        }

        public ListIdlePlayersResponse ( params short[] playerIds )
        {
            // The caller's array is stored by reference, not copied.
            PlayerIds = playerIds;
        }
    }
}
