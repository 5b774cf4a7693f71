namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;

   #endregion

   /// <summary>
   /// This response model is used to provide information about game servers to servers and clients.
   /// </summary>
   public class ServerModel
   {
      #region Public Properties

      /// <summary>
      /// The unique identification value for the server - across the entire infrastructure.
      /// </summary>
      public Guid Id { get; set; }

      /// <summary>
      /// The IPv4-address for the machine the server is running on.
      /// </summary>
      public String IpAddress { get; set; }

      /// <summary>
      /// The port the server is using for clients and servers to connect to.
      /// </summary>
      public Int32 Port { get; set; }

      /// <summary>
      /// The name of the server we're connecting to.
      /// </summary>
      public String ServerName { get; set; }

      /// <summary>
      /// Type tells the client which game type this server runs.
      /// </summary>
      public GameType Type { get; set; }

      /// <summary>
      /// OnlinePlayerCount, JoinedPlayerCount and MaxPlayers are separate counts; nothing here
      /// forces one to stay below another.
      /// </summary>
      public Int32 OnlinePlayerCount { get; set; }
      public Int32 JoinedPlayerCount { get; set; }
      public Int32 MaxPlayers { get; set; }

      public String DisplayName { get; set; }

      /// <summary>
      /// ServerStatus holds the server state reported in the listing.
      /// </summary>
      public ServerStatus ServerStatus { get; set; }

      #endregion

   }
}
