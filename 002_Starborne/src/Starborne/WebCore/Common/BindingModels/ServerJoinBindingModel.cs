/*
 * Names the server to join by its Guid and carries nothing else.
 */
namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

   using System;

   #endregion // Using Directives

   public class ServerJoinBindingModel
   {
      #region Public Properties

      public Guid ServerId { get; set; }

      #endregion
   }
}
