namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;

   #endregion // Using Directives

   /// <summary>
   /// A binding model used to register servers.
   /// </summary>
   public class ServerRegisterBindingModel
   {
      #region Public Properties

      /// <summary>
      /// The server registration token is a token that is generated in the web context.
      /// </summary>
      [Required]
      public Guid ServerRegistrationToken { get; set; }

      /// <summary>
      /// The server name is defined by administrators adding a server, and is not the system name, therefore it's called the display name.
      /// </summary>
      [Required]
      public String ServerName { get; set; }

      /// <summary>
      /// A game server may include a password to protect the game, commonly used together with isPrivate to deduce what people see in the launcher channels, and which people connect to it.
      /// </summary>
      [Required]
      public String ServerPassword { get; set; }

      /// <summary>
      /// The number of accounts the server allows to connect.
      /// </summary>
      [Required]
      public Int32 MaximumAmountOfPlayers { get; set; }

      /// <summary>
      /// In Starborne we have a single port per physical-server, however multiple CPUs, which in the future may be abstracted into port-ranges, this means our server-instance is to be located with an IPv4-Port combination.
      /// The IPv6-Port isn't used in this early stage, since all players connect to the server over the same IPv4 address, but is a return value of the Ipv6 address from the webcore.
      /// </summary>
      [Required]
      public String LocalIpAddress { get; set; }

      /// <summary>
      /// The port the test server is running on, to allow the infrastructural layout to change without breaking the entire system from saving masterserver information in the database.
      /// The combination of Ip address and port, and the global unique id of each entry in Starborne - allows infrastructural changes - not specified in this proof of concept iteration.
      /// The combination of IP and Port may be interpreted as a "physical identifier" of the server - just as the GUID is the unique "virtual identifier" of the server.
      /// </summary>
      [Required]
      public Int32 Port { get; set; }

      #endregion
   }
}
