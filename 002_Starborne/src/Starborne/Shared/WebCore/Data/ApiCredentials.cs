namespace Starborne.Shared.WebCore.Data
{
   #region Using Directives

   using System;

   #endregion

   /// <summary>
   /// This class is for the client, we maintain a context using instances of the ApiCredentials class.
   /// </summary>
   public class ApiCredentials
   {
      #region Public Constructors

      /// <summary>
      /// Construct an instance of ApiCredentials, which we use to chekc expiry of our session.
      /// </summary>
      /// <param name="token">The token we received from the API</param>
      /// <param name="duration">What is the duration of the token? - This is be validated by the API in further requests.</param>
      /// <param name="refreshToken">If we have a refresh token, we can</param>
      /// <param name="timeReceived">When did we receive the token and refresh tokens? This can be overriden, if you copy a token from the database - but requires a custom constructor call.</param>
      public ApiCredentials(String token,TimeSpan duration, String refreshToken = null, DateTime timeReceived = new DateTime())
      {
         AccessToken = token;
         Duration = duration;
         // The parameter defaults to DateTime's zero value, which stands for "now", so an actual
         // received time of that exact value can never be passed in. Times are kept in UTC to
         // match HasExpired.
         TimeReceived = timeReceived == default(DateTime) ? DateTime.UtcNow : timeReceived;
         // A null refresh token makes CanRefresh false.
         RefreshToken = refreshToken;
      }

      #endregion //Public Constructors

      #region Public Properties

      /// <summary>
      /// A cached value of the token, sent to the API - this is what our API validates to allow or disallow requests.
      /// </summary>
      public String AccessToken { get; private set; }

      /// <summary>
      /// When did we receive the token, to be able to validate expiry.
      /// </summary>
      public DateTime TimeReceived { get; private set; }

      /// <summary>
      /// What is the life time of the token we received?
      /// </summary>
      public TimeSpan Duration { get; private set; }

      /// <summary>
      /// If we received a refresh token, when calling the renewal endpoint, we can obtain a new access token.
      /// </summary>
      public string RefreshToken { get; private set; }

      #endregion //Public Properties

      #region Extended Properties

      /// <summary>
      /// Check wether we expire soon (with a 10 second leniency to allow latency in requests comitted)
      /// </summary>
      public bool HasExpired
      {
         // Add lenience of ten seconds to account for travel time -custom defined by single magic number.
         get { return DateTime.UtcNow >= TimeReceived + Duration - TimeSpan.FromSeconds(10); }
      }

      /// <summary>
      /// Check wether we may refresh, this is bound to the server, and may in this context be interpreted as a capability.
      /// </summary>
      public bool CanRefresh
      {
         // An empty string still counts as able to refresh, because only null is ruled out.
         get { return RefreshToken != null; }
      }

      #endregion
   }
}
