namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;
   using Newtonsoft.Json;

   #endregion // Using Directives

   /// <summary>
   /// This response model is used to obtain a token from the Web Server. - which is a special endpoint.
   /// </summary>
   public class TokenBindingModel
   {
      #region Public Constructors

      /// <summary>
      /// The parameterless constructor lets binders create an empty instance; Grant_Type then stays
      /// null.
      /// </summary>
      public TokenBindingModel() { }

      /// <summary>
      /// Constructs an instance of TokenBindingModel.
      /// </summary>
      /// <param name="username">The username of the player account to authenticate</param>
      /// <param name="password">The password of the player account to authenticate</param>
      public TokenBindingModel(String username, String password)
      {
         Username = username;
         Password = password;
         // The password grant is set here, so callers using this constructor never leave
         // Grant_Type empty.
         Grant_Type = "password";
      }

      /// <summary>
      /// Constructs an instance of TokenBindingModel.
      /// </summary>
      /// <param name="username">The username of the player account to authenticate</param>
      /// <param name="password">The password of the player account to authenticate</param>
      /// <param name="clientId">Servers has a clientId, which is tied to the account or registration token the server is built with - <see cref="ServerRegistrationToken"/></param>
      /// <param name="clientSecret">Servers also have a clientSecret ..</param>
      public TokenBindingModel(String username, String password, String clientId, String clientSecret)
         : this(username, password)
      {
         // The chained constructor has already set the username, password and password grant type
         // before the client credentials are added.
         Client_Id = clientId;
         Client_Secret = clientSecret;
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// The username of the account wishing to authenticate.
      /// </summary>
      [Required]
      public String Username { get; set; }

      /// <summary>
      /// The password of the account wishing to authenticate.
      /// </summary>
      [Required]
      public String Password { get; set; }

      /// <summary>
      /// The grant type of the token - Mostly password flow.
      /// </summary>
      [Required]
      public String Grant_Type { get; set; }

      /// <summary>
      /// Optional values intended for server authorization, used from the ServerRegistrationToken.
      /// </summary>
      public String Client_Id { get; set; }

      /// <summary>
      /// Used at the time being with Servers.
      /// </summary>
      public String Client_Secret { get; set; }

      #endregion //Public Properties
   }
}
