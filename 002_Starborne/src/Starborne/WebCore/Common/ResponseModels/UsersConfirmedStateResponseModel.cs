/*
 * Maps account Guids to a confirmed flag, with one dictionary entry per account.
 */
namespace Starborne.WebCore.Common.ResponseModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

   #endregion

   public class UsersConfirmedStateResponseModel
   {
      public Dictionary<Guid, Boolean> ConfirmedStateById { get; set; }
   }
}
