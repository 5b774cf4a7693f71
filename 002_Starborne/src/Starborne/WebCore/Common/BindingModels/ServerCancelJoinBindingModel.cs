/*
 * Identifies only the server whose join is cancelled, and carries no validation attributes.
 */
namespace Starborne.WebCore.Common.BindingModels
{
    #region Using Directives

    using System;

    #endregion

   public class ServerCancelJoinBindingModel
   {
      #region Public Properties

      public Guid ServerId { get; set; }

      #endregion
   }
}
