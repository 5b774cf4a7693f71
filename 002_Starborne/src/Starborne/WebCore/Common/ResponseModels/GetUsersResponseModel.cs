namespace Starborne.WebCore.Common.ResponseModels
{
   #region Using Directives

   using System.Collections.Generic;

   #endregion

#region Clarifications

   /// <summary>
   ///    This response model is used with GetUers()
   /// </summary>
   public class GetUsersResponseModel
   {
      #region Public Properties

      /// <summary>
      /// Users may be null when no users are returned.
      /// </summary>
      public ICollection<UserResponseModel> Users { get; set; }

      #endregion
   }

#endregion

}
