namespace Starborne.WebCore.Common.BindingModels
{
   #region Using Directives

    using System;
    using System.ComponentModel.DataAnnotations;

   #endregion

   /// <summary>
   /// Sends the list of account ids whose confirmed state is wanted; the response maps each id to a
   /// flag.
   /// </summary>
   public class GetAccountsConfirmedStateBindingModel
   {
      #region Public Properties

      /// <summary>
      /// An collection of id's of the account to get the confirmed state for.
      /// </summary>
      public Guid[] Ids { get; set; }
      #endregion
   }
}
