namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Newtonsoft.Json;

   #endregion // Using Directives

   /// <summary>
   ///    This response model is a way for the users to request a token, using their credentials.
   ///    The response is a rich format of the token and information.
   /// </summary>
   /// <remarks>
   /// The full OAuth standard is not implemented yet, but once we have
   /// interaction with more providers - it should probably be.
   /// </remarks>
   [JsonObject(MemberSerialization.OptIn)]
   public class TokenResponseModel
   {
      #region Public Properties

      /// <summary>
      /// Opt-in serialisation means only members marked with JsonProperty are read or written.
      /// Fields marked Required.Always must be present in the JSON or deserialisation throws.
      /// </summary>
      [JsonProperty("access_token", Required = Required.Always)]
      public String AccessToken { get; set; }

      [JsonProperty("token_type", Required = Required.Always)]
      public String TokenType { get; set; }

      /// <summary>
      /// The lifetime arrives as a string; ExpiresInSeconds parses it into a number.
      /// </summary>
      [JsonProperty("expires_in", Required = Required.Always)]
      public String ExpiresIn { get; set; }

      [JsonProperty("userName", Required = Required.Always)]
      public String Email { get; set; }

      /// <summary>
      /// The JSON name starts with a dot, so it must match the incoming key exactly.
      /// </summary>
      [JsonProperty(".issued", Required = Required.Always)]
      public String IssuedAt { get; set; }

      /// <summary>
      /// Roles are one string joined by semicolons and are split apart by the Roles accessor.
      /// </summary>
      [JsonProperty("roles", Required = Required.Always)]
      public String RolesValue { get; set; }


      /// <summary>
      /// The refresh token is saved in the database, and may be related to a single access token, multiple - or in the case of asylum, full accounts.
      /// Use the refresh token to obtain a new access token when the time has expired.
      /// </summary>
      [JsonProperty("refresh_token")]
      public String RefreshToken { get; set; }

      /// <summary>
      /// The JSON key contains a colon, so it must match the incoming name exactly.
      /// </summary>
      [JsonProperty("as:client_id")]
      public String ClientApplicationId { get; set; }

      /// <summary>
      /// RefreshToken, ClientApplicationId and IsConfirmed are optional; when missing they keep
      /// null or false.
      /// </summary>
      [JsonProperty("is_confirmed")]
      public Boolean IsConfirmed { get; set; }

      #endregion

      #region Convenient Accessors

      /// <summary>
      /// Splits RolesValue on ';' and parses each part into a RoleType, so "A;B" yields two roles.
      /// An empty part or unknown name makes Enum.Parse throw. Parsing is deferred and repeats on
      /// every enumeration.
      /// </summary>
      public IEnumerable<RoleType> Roles
      {
         get
         {
            return RolesValue.Split(';').Select(x => (RoleType) Enum.Parse(typeof (RoleType), x));
         }
      }

      /// <summary>
      /// Parses ExpiresIn on every read; a non-numeric or out-of-range value throws.
      /// </summary>
      public Int32 ExpiresInSeconds
      {
         get
         {
            return Int32.Parse(ExpiresIn);
         }
      }

      #endregion
   }
}
