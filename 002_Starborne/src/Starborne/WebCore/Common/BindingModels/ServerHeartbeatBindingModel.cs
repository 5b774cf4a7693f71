namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;

   #endregion // Using Directives

   /// <summary>
   /// Sent periodically by a registered server to report that it is still alive.
   /// </summary>
   public class ServerHeartbeatBindingModel
   {
      #region Public Properties

      /// <summary>
      /// The GUID assigned to the server when it was registered
      /// </summary>
      [Required]
      public Guid ServerId { get; set; }

      /// <summary>
      /// The time with constant DateTime.Kind - which means it's TimeKind may be Local, Utc or Unspecified - it is the local time of the instance.
      /// The timestamp indicates that the server is alive when we expect it to be alive.
      /// </summary>
      [Required]
      public DateTime LocalTime { get; set; }

      /// <summary>
      /// The local ip address of the computer instance - to stop abuse of our systems.
      /// </summary>
      [Required]
      public String LocalIpAddress { get; set; }


      /// <summary>
      /// How long until the server should be declared dead.
      /// </summary>
      public TimeSpan Expiration { get; set; }

      /// <summary>
      /// The number of players at the time connected, if joined may be smaller, Joined informs of how many people are in the PrivateRoom.
      /// </summary>
      public Int32 JoinedPlayers { get; set; }

      /// <summary>
      /// The number of players at the time connected, if joined may be smaller, Joined informs of how many people are in the PrivateRoom.
      /// </summary>
      public Int32 ConnectedPeers { get; set; }

      #endregion // Public Properties
   }
}
