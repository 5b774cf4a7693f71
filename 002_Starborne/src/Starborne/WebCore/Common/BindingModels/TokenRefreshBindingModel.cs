namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;
   using System.ComponentModel.DataAnnotations;
   using Newtonsoft.Json;

   #endregion

   /// <summary>
   /// This binding model is used with the refresh token endpoint
   /// </summary>
   public class TokenRefreshBindingModel
   {
      #region Public Properties

      /// <summary>
      /// The refresh token received from the web server.
      /// </summary>
      [JsonProperty("refresh_token")]
      public String RefreshToken { get; set; }

      /// <summary>
      /// Client id and secrets are used when servers request a new token.
      /// </summary>
      [JsonProperty("client_id")]
      public String ClientId { get; set; }

      /// <summary>
      /// Client id and secrets are used when servers request a new token.
      /// </summary>
      [JsonProperty("client_secret")]
      public String ClientSecret { get; set; }


      /// <summary>
      /// The grant type within the JSON document is not used in backwards-server-content.
      /// </summary>
      [JsonProperty("grant_type")]
      public String GrantType { get; set; }

      /// <summary>
      /// Constructs a  token refresh binding model.
      /// </summary>
      public TokenRefreshBindingModel()
      {
         // Every new instance asks for the refresh_token grant; callers set only the tokens and
         // client credentials. Property names are mapped to snake_case JSON keys by JsonProperty.
         GrantType = "refresh_token";
      }

      #endregion
   }
}
